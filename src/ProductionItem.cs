/*
 * Describes one thing a building can make: either a resource type with an optional subtype, or a
 * bot specialization. It caches the item's icon and display name.
 */
using UnityEngine;

namespace Planetbase
{
	public class ProductionItem
	{
		private string mName;
		private Texture2D mIcon;
		private Specialization mBotType;
		private ResourceType mResourceType;
		private ResourceSubtype mSubtype;
		
		public ProductionItem(ResourceType resourceType, ResourceSubtype subtype = ResourceSubtype.None)
		{
			mResourceType = resourceType;
			mSubtype = subtype;
			// A subtype uses its own icon, tinted by Util.applyColor, when
			// Resources/Subtypes/icon_ plus its converted name exists. Otherwise, and when there
			// is no subtype, the resource type's icon is used.
			if(subtype != ResourceSubtype.None)
			{
				string subtypeName = Util.camelCaseToLowercase(subtype.ToString());
				if(ResourceUtil.iconExists("Resources/Subtypes/icon_" + subtypeName))
				{
					mIcon = Util.applyColor(ResourceUtil.loadIcon("Resources/Subtypes/icon_" + subtypeName));
				}
				else
				{
					mIcon = mResourceType.getIcon();
				}
			}
			else
			{
				mIcon = mResourceType.getIcon();
			}
			
			initStrings();
		}
		
		public ProductionItem(Specialization specialization)
		{
			mBotType = specialization;
			mIcon = specialization.getIcon();
			
			initStrings();
		}
		
		public void initStrings()
		{
			// The bot constructor leaves mResourceType null, which selects the bot branch. For
			// example, Vegetables with Tomatoes gives the vegetables name followed by the Tomatoes
			// subtype string in parentheses.
			if(mResourceType != null)
			{
				mName = mResourceType.getName();
				if(mSubtype != ResourceSubtype.None)
				{
					string subtypeName = Util.camelCaseToLowercase(mSubtype.ToString());
					mName += " (" + StringList.get("resource_subtype_" + subtypeName) + ")";
				}
			}
			else
			{
				mName = mBotType.getName(Human.Gender.Unknown);
			}
		}
		
		public ResourceType getResourceType()
		{
			return mResourceType;
		}
		
		public ResourceSubtype getSubtype()
		{
			return mSubtype;
		}
		
		public string getName()
		{
			return mName;
		}
		
		public Specialization getBotType()
		{
			return mBotType;
		}
		
		public Texture2D getIcon()
		{
			return mIcon;
		}
	}
}
