/*
 * Loads one warning-sign texture per SignType when constructed, storing each in an array indexed
 * by the enum's integer value, and returns them by type. A texture that fails to load is logged
 * and stored as null, so getTexture can return null.
 */
using UnityEngine;

namespace Planetbase
{
	public class SignManager : Singleton<SignManager>
	{
		public SignManager()
		{
			// Every SignType value must be below 14 or the indexing in add and getTexture throws;
			// slots that no add call fills stay null.
			mSignTypes = new Texture2D[14];

			add(SignType.Power, "warning_power");
			add(SignType.Oxygen, "warning_oxygen");
			add(SignType.Food, "warning_food");
			add(SignType.Water, "warning_water");
			add(SignType.Sleep, "warning_sleep");
			add(SignType.Condition, "warning_condition");
			add(SignType.Morale, "warning_morale");
			add(SignType.Health, "warning_health");
			add(SignType.Disabled, "warning_disabled");
			add(SignType.Locked, "warning_locked");
			add(SignType.Unoperated, "warning_unoperated");
			add(SignType.HighPriority, "warning_high_priority");
		}

		private void add(SignType signType, string texturePath)
		{
			Texture2D texture = ResourceList.loadTexture("Textures/WarningSigns/" + texturePath);
			if(texture == null)
			{
				Debug.LogWarning("Could not load indicator texture: " + texturePath);
			}

			mSignTypes[(int)signType] = texture;
		}

		public Texture2D getTexture(SignType type)
		{
			return mSignTypes[(int)type];
		}

		private Texture2D[] mSignTypes;
	};
}
