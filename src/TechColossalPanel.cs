/*
 * Tech loaded on construction, valued 400, in the industrial merchant category.
 */
namespace Planetbase
{
    public class TechColossalPanel : Tech
    {
        public TechColossalPanel()
        {
            load();
            mValue = 400;
            mMerchantCategory = MerchantCategory.Industrial;
        }
    }
}
