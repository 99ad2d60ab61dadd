/*
 * Tech loaded on construction, valued 400, industrial merchant category.
 */
namespace Planetbase
{
    public class TechFarmDome : Tech
    {
        public TechFarmDome()
        {
            load();
            mValue = 400;
            mMerchantCategory = MerchantCategory.Industrial;
        }
    }
}
