/*
 * Base for condition types, keyed by the subclass name with "Condition" removed and passed through
 * Util.camelCaseToLowercase. That key loads a red-tinted icon, a warning sign texture, and the
 * localized name and tooltip. Subclass constructors run after this one and overwrite the flag and
 * timing fields, which the getters then expose. Unset subclasses get no flags, zero times, a
 * health cap of 1 and high severity.
 */
using UnityEngine;

namespace Planetbase
{
	// Condition (mostly illnesses) identifiers.
	public class ConditionType : Localizable
	{
		/// <summary>
		/// Distinct powers of two, combined in mFlags and tested with hasFlag.
		/// </summary>
		public const int FlagContagious = 1;
		public const int FlagRequiresTratment = 2;
		public const int FlagRecoverWhenHealthy = 4;

		protected Sign.Severity mSeverity = Sign.Severity.High;
		protected DescriptionItem mDescriptionItem;
		protected Texture2D mIcon;
		protected Texture2D mWarningSign;
		protected string mName;
		protected int mFlags = 0;
		protected float mHealthDecayTime = 0.0f;
		protected float mMinTime = 0.0f;
		protected float mMaxTime = 0.0f;
		protected float mHealthCap = 1.0f;

		public ConditionType()
		{
			string snakeCase = Util.camelCaseToLowercase(GetType().Name.Replace("Condition", string.Empty));

			mIcon = ResourceUtil.loadIconColor("Conditions/icon_" + snakeCase, Color.red);
			mWarningSign = ResourceList.loadTexture("Textures/WarningSigns/warning_" + snakeCase);
			initStrings();
		}

		/// <summary>
		/// Can be called again to refresh the name and description item, reusing the icon loaded
		/// earlier.
		/// </summary>
		public void initStrings()
		{
			string snakeCase = Util.camelCaseToLowercase(GetType().Name.Replace("Condition", string.Empty));
			mName = StringList.get("condition_" + snakeCase);

			string tooltip = mName;
			string tooltipId = "tooltip_condition_" + snakeCase;
			// Without a localized tooltip entry the tooltip is just the name; with one it reads
			// "name: tooltip".
			if (StringList.exists(tooltipId))
			{
				tooltip += ": " + StringList.get(tooltipId);
			}

			mDescriptionItem = new DescriptionItem(string.Empty, mIcon, tooltip);
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public string getName()
		{
			return mName;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public Texture2D getWarningSign()
		{
			return mWarningSign;
		}

		public DescriptionItem getDescriptionItem()
		{
			return mDescriptionItem;
		}

		public float getMinTime()
		{
			return mMinTime;
		}

		public float getMaxTime()
		{
			return mMaxTime;
		}

		public float getHealthDecayTime()
		{
			return mHealthDecayTime;
		}

		public float getHealthCap()
		{
			return mHealthCap;
		}

		public Sign.Severity getSeverity()
		{
			return mSeverity;
		}
	}
}
