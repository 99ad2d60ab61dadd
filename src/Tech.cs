/*
 * Base for technologies. A type id, the subclass name with "Tech" removed, keys the localized name
 * and description and a cyan-tinted icon. The protected load fills both, while initStrings alone
 * refreshes the text; value and merchant category stay at defaults unless a subclass sets them.
 */
using UnityEngine;

namespace Planetbase
{
	// Technology definition with name, description, icon and value.
	public class Tech : Localizable
	{
		protected int mValue;
		protected Texture2D mIcon;
		protected string mName;
		protected string mDescription;
		protected MerchantCategory mMerchantCategory;

		public Tech()
		{
		}

		protected void load()
		{
			initStrings();
			mIcon = ResourceUtil.loadIconColor("Techs/icon_" + Util.camelCaseToLowercase(getTypeId()), Color.cyan);
		}

		public void initStrings()
		{
			mName = StringList.get("tech_" + Util.camelCaseToLowercase(getTypeId()));
			mDescription = StringList.get("tech_" + Util.camelCaseToLowercase(getTypeId()) + "_description");
		}

		private string getTypeId()
		{
			return GetType().Name.Replace("Tech", string.Empty);
		}

		public string getName()
		{
			return mName;
		}

		public string getDescription()
		{
			return mDescription;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public int getValue()
		{
			return mValue;
		}

		public MerchantCategory getMerchantCategory()
		{
			return mMerchantCategory;
		}
	}
}
