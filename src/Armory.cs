using System.Collections.Generic;

namespace Planetbase
{
	//! Armory used for storing guns.
	public class Armory : ComponentType
	{
		public Armory()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Guns are stored in this module.
			this.mEmbeddedResourceCount = 10;
			this.mStoredResources = new List<ResourceType>();
			this.mStoredResources.Add(ResourceTypeList.find<Gun>());

			// Other properties.
			this.mFlags = FlagWallComponent;
			this.initStrings();
		}
	}
}
