/*
 * A top-bar notification with an icon, an optional target (a selectable, a fixed position or a
 * click callback), a lifetime and flags. init sets the lifetime from the flags and is rerun when a
 * condensed message is reused. update counts down, plays a sound once as the entrance ends, and
 * reports expiry. The render helpers derive slide and flash amounts from the remaining time.
 * Shared preset messages are built from localized strings when the class is first used and can be
 * rebuilt by initStrings.
 */
using UnityEngine;

namespace Planetbase
{
	// Message bulletin shown at the top of the screen, mostly event notifications.
	public class Message
	{
		public const float DefaultTime = 10.0f;
		public const float ImportantTime = 25.0f;
		public const float HintTime = 50.0f;
		
        /// <summary>
        /// Warning and PowerDown pick the sound played; Important and Hint pick the lifetime.
        /// </summary>
        public const int FlagWarning = 1;		
		public const int FlagPowerDown = 2;
		public const int FlagImportant = 4;
		public const int FlagHint = 8;

		public static Message StructuresBuilt;
		public static Message ComponentsBuilt;
		public static Message StructuresNoPower;
		public static Message StructuresNoWater;
		public static Message StructuresNoOxygen;
		
		public static Message Intruders;
		public static Message IntrudersKilled;
		
		public static Message DeathGeneric;
		public static Message DeathOxygen;
		public static Message DeathStarvation;
		public static Message DeathDehydration;
		public static Message DeathBot;

		private Texture2D mIcon;
		private Selectable mTargetSelectable;
		private Texture2D mTargetIcon;
		private Vector3 mTargetPosition = Vector3.zero;
		private string mDescription;
		private float mTimeLeft;
		private float mTotalTime;
		private int mFlags;
		/// <summary>
		/// How many occurrences this message stands for; from 2 up the description gets an "(xN)"
		/// suffix.
		/// </summary>
		private int mCondensationCount = 1;
		private GuiDefinitions.Callback mCallback;
		private object mParameter;
		/// <summary>
		/// Counterpart that replaces this message in MessageLog when another message with the same
		/// counterpart arrives.
		/// </summary>
		private Message mCondendensedMessage;

		public Message(string description, Texture2D icon, Selectable targetSelectable, int flags = 0)
		{
			mDescription = description;
			mTargetSelectable = targetSelectable;
			mIcon = icon;

			// Only this constructor falls back to the alert icon; targetSelectable must be
			// non-null because its icon and position are read.
			if (mIcon == null)
			{
				mIcon = ResourceList.StaticIcons.MessageAlert;
			}

			mTargetIcon = targetSelectable.getIcon();
			mTargetPosition = targetSelectable.getPosition();
			mFlags = flags;
			init();
		}

		public Message(string description, Texture2D icon, Texture2D targetIcon, Vector3 targetPosition, int flags = 0)
		{
			mDescription = description;
			mTargetSelectable = null;
			mIcon = icon;
			mTargetIcon = targetIcon;
			mTargetPosition = targetPosition;
			mFlags = flags;
			init();
		}

		public Message(string description, Texture2D icon, int flags)
		{
			mDescription = description;
			mTargetSelectable = null;
			mIcon = icon;
			mFlags = flags;
			init();
		}

		public Message(string description, Texture2D icon, GuiDefinitions.Callback callback, object parameter, int flags = 0)
		{
			mDescription = description;
			mTargetSelectable = null;
			mIcon = icon;
			mTargetIcon = null;
			mCallback = callback;
			mParameter = parameter;
			mFlags = flags;
			init();
		}

		public Message(string description, int flags = 0)
		{
			mDescription = description;
			mIcon = ResourceList.StaticIcons.MessageAlert;
			mFlags = flags;
			init();
		}

		static Message()
		{
			initStrings();
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public void init()
		{
			// Hint wins over Important: flags 12 give 50, flags 4 give 25, flags 0 give 10.
			if (hasFlag(FlagHint))
			{
				mTotalTime = HintTime;
			}
			else if (hasFlag(FlagImportant))
			{
				mTotalTime = ImportantTime;
			}
			else
			{
				mTotalTime = DefaultTime;
			}

			mTimeLeft = mTotalTime;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public Texture2D getTargetIcon()
		{
			return mTargetIcon;
		}

		public Vector3 getTargetPosition()
		{
			// Follows a live target; once it is destroyed, the last stored position is used.
			if (mTargetSelectable != null && !mTargetSelectable.isDestroyed())
			{
				return mTargetSelectable.getPosition();
			}

			return mTargetPosition;
		}

		public string getDescription()
		{
			if (mCondensationCount < 2)
			{
				return mDescription;
			}

			return mDescription + " (x" + mCondensationCount + ")";
		}

		public bool update(float timeStep)
		{
			float timeLeftPrev = mTimeLeft;
			mTimeLeft -= timeStep;

			// True only on the tick remaining time crosses total minus 0.5, so the sound plays
			// once, as the half-second entrance ends.
			if (timeLeftPrev > mTotalTime - 0.5f && mTimeLeft <= mTotalTime - 0.5f)
			{
				if (hasFlag(FlagWarning))
				{
					Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().MessageAlert);
				}
				else if (hasFlag(FlagPowerDown))
				{
					Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().MessagePowerDown);
				}
				else
				{
					Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().Message);
				}
			}

			// A destroyed target cuts remaining time to 1 so the message leaves shortly after.
			if (mTargetSelectable != null && mTargetSelectable.isDestroyed() && mTimeLeft > 1.0f)
			{
				mTimeLeft = 1.0f;
			}

			return mTimeLeft <= 0.0f;
		}

		public float getRenderOffset()
		{
			// 0 while fully shown, rising to 1 in the first and last half second: with 10 total,
			// 9.75 left gives 0.5 and 0.25 left gives 0.5.
			if (mTimeLeft < 0.5f)
			{
				return 1.0f - mTimeLeft * 2.0f;
			}

			if (mTimeLeft > mTotalTime - 0.5f)
			{
				return 2.0f * (mTimeLeft - mTotalTime + 0.5f);
			}

			return 0.0f;
		}

		public float getTimeElapsed()
		{
			return mTotalTime - mTimeLeft;
		}

		public float getFlashing()
		{
			float flashingStarted = mTotalTime - 0.5f;
			float flashingEnded = mTotalTime - 0.75f;

			// A single flash peaking at 1 midway: with 10 total, 9.375 left gives scalar 0.5 and
			// full brightness.
			if (mTimeLeft < flashingStarted && mTimeLeft > flashingEnded)
			{
				float scalar = (mTimeLeft - flashingEnded) / (flashingStarted - flashingEnded);

				return 1.0f - Mathf.Abs(scalar - 0.5f) * 2.0f;
			}
			else if(hasFlag(FlagImportant))
			{
				// Important messages keep flashing every other second
				if ((Mathf.RoundToInt(mTimeLeft) % 2) == 0)
				{
					return 1.0f;
				}
			}

			return 0.0f;
		}

		public Selectable getTargetSelectable()
		{
			return mTargetSelectable;
		}

		public float getTimeLeft()
		{
			return mTimeLeft;
		}

		public void dismiss()
		{
			// Cuts the life to the final half second so the exit slide still plays; shorter
			// remaining times are left as they are.
			if (mTimeLeft > 0.5f)
			{
				mTimeLeft = 0.5f;
			}
		}

		public void onClick(int button)
		{
			if (button == 0)
			{
				if (mCallback != null)
				{
					mCallback(mParameter);
				}
				else if (mTargetPosition != Vector3.zero)
				{
					CameraManager.getInstance().scrollToPosition(getTargetPosition());
				}
			}

			// Every click dismisses, whatever the button.
			dismiss();
		}

		public void setTargetIcon(Texture2D targetIcon)
		{
			mTargetIcon = targetIcon;
		}

		public void setCondensedMessage(Message condendensedMessage)
		{
			mCondendensedMessage = condendensedMessage;
		}
		
		public Message getCondensedMessage()
		{
			return mCondendensedMessage;
		}
		
		public void setTargetPosition(Vector3 targetPosition)
		{
			mTargetPosition = targetPosition;
		}

		public void setCondensationCount(int condensationCount)
		{
			mCondensationCount = condensationCount;
		}

		public int getCondensationCount()
		{
			return mCondensationCount;
		}

		public static void initStrings()
		{
			// Flags 0 here selects the three-argument constructor with no target; IntrudersKilled
			// and DeathGeneric store a zero position, so they do not scroll unless a position is
			// set later.
			StructuresBuilt = new Message(StringList.get("message_structures_completed"), ResourceList.StaticIcons.BuildInterior, 0);
			ComponentsBuilt = new Message(StringList.get("message_components_completed"), ResourceList.StaticIcons.BuildInterior, 0);
			StructuresNoPower = new Message(StringList.get("message_structures_no_power"), ResourceList.StaticIcons.PowerConsumption, Message.FlagPowerDown);
			StructuresNoWater = new Message(StringList.get("message_structures_no_water"), ResourceList.StaticIcons.WaterConsumption, Message.FlagWarning);
			StructuresNoOxygen = new Message(StringList.get("message_structures_no_oxygen"), ResourceList.StaticIcons.OxygenConsumption, Message.FlagWarning);
			Intruders = new Message(StringList.get("message_intruders"), ResourceList.StaticIcons.Intruder, 0);
			IntrudersKilled = new Message(StringList.get("message_intruders_killed"), ResourceList.StaticIcons.Death, ResourceList.StaticIcons.Intruder, Vector3.zero);
			DeathGeneric = new Message(StringList.get("message_colonists_died"), ResourceList.StaticIcons.Death, ResourceList.StaticIcons.Male, Vector3.zero);
			DeathOxygen = new Message(StringList.get("message_colonists_died_oxygen"), ResourceList.StaticIcons.Death, 0);
			DeathStarvation = new Message(StringList.get("message_colonists_died_starvation"), ResourceList.StaticIcons.Death, 0);
			DeathDehydration = new Message(StringList.get("message_colonists_died_dehydration"), ResourceList.StaticIcons.Death, 0);
			DeathBot = new Message(StringList.get("message_bots_died"), ResourceList.StaticIcons.Condition, 0);
		}
	}
}
