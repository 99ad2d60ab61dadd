/*
 * Abstract base for a visitor mission type. It holds the ship type, icons, rewards and a localized
 * visitor description, and each subclass supplies setStatus for a guest.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// Describes the requirements of a visitor mission.
	/// </summary>
	public abstract class VisitorEventType : Localizable
	{
		protected VisitorShipType mShipType;
		private string mVisitorDescription;
		protected Texture2D mHumanIcon;
		protected Texture2D[] mConditionIcons;
		protected int mPrestigeReward;
		protected int mCoinsReward;
		public abstract void setStatus (Guest visitor);
		public VisitorEventType ()
		{
			// The ship type starts at VisitorShipType.Count and stays there unless a subclass sets
			// mShipType.
			this.mShipType = VisitorShipType.Count;
			this.mHumanIcon = ResourceList.getInstance ().Icons.Visitor;
			this.initStrings ();
		}
		public void initStrings ()
		{
			// GetType gives the runtime subclass, so the string key is "visitor_" plus that class
			// name with "VisitorEvent" removed, passed through Util.camelCaseToLowercase.
			this.mVisitorDescription = StringList.get ("visitor_" + Util.camelCaseToLowercase (base.GetType ().Name.Replace ("VisitorEvent", string.Empty)));
		}
		public string getVisitorDescription ()
		{
			return this.mVisitorDescription;
		}
		public VisitorShipType getShipType ()
		{
			return this.mShipType;
		}
		public Texture2D getHumanIcon ()
		{
			return this.mHumanIcon;
		}
		public Texture2D[] getConditionIcons ()
		{
			return this.mConditionIcons;
		}
		public int getCoinsReward ()
		{
			return this.mCoinsReward;
		}
		public int getPrestigeReward ()
		{
			return this.mPrestigeReward;
		}
	}
}
