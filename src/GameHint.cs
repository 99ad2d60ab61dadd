using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A game hint is connected to a help item.
	/// 
	/// Via flags or other criteria, it is possible to set conditions for when certain hints are displayed.
	/// </summary>
	public class GameHint
	{
		public const int FlagNoConnections = 1;
		public const int FlagColonyShip = 2;
		public const int FlagOnDisaster = 4;
		private HelpItem mHelpItem;
		private ModuleType[] mRequiredModuletypes;
		private int mFlags;
		private float mGameTime;
		private float mPrestige = -1f;
		public GameHint (string helpItem, int flags, float minGameTime, ModuleType[] requiredModuleTypes = null)
		{
			this.init (helpItem, flags, minGameTime, requiredModuleTypes);
		}
		public GameHint (string helpItem, ModuleType[] requiredModuleTypes)
		{
			this.init (helpItem, 0, 0f, requiredModuleTypes);
		}
		public string getId ()
		{
			return this.mHelpItem.getId () + (int)this.mGameTime;
		}
		private void init (string helpItem, int flags, float minGameTime, ModuleType[] requiredModuleTypes)
		{
			this.mHelpItem = Singleton<HelpManager>.getInstance ().findItem (helpItem);
			if (this.mHelpItem == null) {
				Debug.LogWarning ("Could not find help item: " + helpItem);
			}
			this.mFlags = flags;
			this.mGameTime = minGameTime;
			this.mRequiredModuletypes = requiredModuleTypes;
		}
		/// <summary>
		/// Checks if the conditions for this hint are met and it should be shown to the player.
		/// </summary>
		/// <returns>
		/// True if the hint should be displayed to the player
		/// </returns>
		public bool isRelevant ()
		{
			if (Singleton<Colony>.getInstance ().getGameTime () < this.mGameTime) {
				return false;
			}
			if ((this.mFlags & GameHint.FlagNoConnections) != 0 && (Connection.any () || Construction.getCount () < 2)) {
				return false;
			}
			if ((this.mFlags & GameHint.FlagOnDisaster) != 0 && !Singleton<SolarFlareManager>.getInstance ().isSolarFlareInprogress () && !Singleton<SandstormManager>.getInstance ().isSandstormInprogress ()) {
				return false;
			}
			if ((this.mFlags & GameHint.FlagColonyShip) != 0 && Ship.getFirstOfType<ColonyShip> () == null) {
				return false;
			}
			if (this.mRequiredModuletypes != null) {
				for (int i = 0; i < this.mRequiredModuletypes.Length; i++) {
					if (!Module.isModuleTypeBuilt (this.mRequiredModuletypes [i])) {
						return false;
					}
				}
			}
			if (this.mPrestige > 0f && Singleton<Colony>.getInstance ().getPrestigeIndicator ().getRatio () < this.mPrestige) {
				return false;
			}
			return true;
		}
		public HelpItem getHelpItem ()
		{
			return this.mHelpItem;
		}
		public void setPrestige (float prestige)
		{
			this.mPrestige = prestige;
		}
	}
}
