/*
 * Maps keys to callbacks and runs the matching callback when its key is released during GUI event
 * handling. After a shortcut fires, a 0.1 second cooldown, counted down by update, blocks further
 * shortcuts, and limited mode lets only function keys and left Alt through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class ShortcutManager : Singleton<ShortcutManager>
	{
		private const float Cooldown = 0.1f;

		private float mCooldown = 0;

		private Dictionary<KeyCode, GuiDefinitions.Callback> mShortcuts = new Dictionary<KeyCode, GuiDefinitions.Callback>();

		public ShortcutManager()
		{
		}

		public bool onGuiEvent(UnityEngine.Event currentEvent, bool limited)
		{
			if (mCooldown <= 0 &&
				currentEvent.type == EventType.KeyUp)
			{
				if (!limited ||
					isFunctionKey(currentEvent.keyCode) ||
					currentEvent.keyCode == KeyCode.LeftAlt)
				{
					if (isShortcut(currentEvent.keyCode))
					{
						executeShortcut(currentEvent.keyCode);
						// Use marks the event as consumed, and the cooldown then blocks shortcuts
						// until update has counted off 0.1 seconds.
						currentEvent.Use();
						mCooldown = Cooldown;
						return true;
					}
				}
			}
			return false;
		}

		private bool isFunctionKey(KeyCode keyCode)
		{
			string keyCodeString = keyCode.ToString();
			// Matches key names such as F1 or F12 while excluding the plain F key, whose name is a
			// single letter.
			return keyCodeString.StartsWith("F") && keyCodeString.Length >= 2;
		}

		public void update(float timeStep)
		{
			if (mCooldown > 0)
			{
				mCooldown -= timeStep;
			}
		}

		public void addShortcut(KeyCode key, GuiDefinitions.Callback callback)
		{
			// Registering the same key again replaces the earlier callback.
			if (!mShortcuts.ContainsKey(key))
			{
				mShortcuts.Add(key, callback);
			}
			else
			{
				mShortcuts[key] = callback;
			}
		}

		private bool isShortcut(KeyCode key)
		{
			return mShortcuts.ContainsKey(key);
		}

		private void executeShortcut(KeyCode key)
		{
			mShortcuts[key](null);
		}
	}
}
