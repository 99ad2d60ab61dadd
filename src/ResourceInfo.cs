using UnityEngine;

namespace Planetbase
{
	// One entry of the resource panel: a type and the content showing its amount.
	public class ResourceInfo
	{
		private ResourceType mResourceType;
		private GUIContent mContent = new GUIContent();

		public ResourceInfo(ResourceType resourceType, int amount)
		{
			setAmount(resourceType, amount);
		}

		public void setAmount(ResourceType resourceType, int amount)
		{
			mResourceType = resourceType;
			mContent.text = amount.ToString();
			mContent.image = resourceType.getIcon();
			mContent.tooltip = resourceType.getNamePlural();
		}

		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public GUIContent getContent()
		{
			return mContent;
		}
	}
}
