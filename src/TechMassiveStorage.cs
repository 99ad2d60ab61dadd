/*
 * Tech loaded on construction, valued 400, in the industrial merchant category.
 */
namespace Planetbase
{
    public class TechMassiveStorage : Tech
    {
        public TechMassiveStorage()
        {
            load();
            mValue = 400;
            mMerchantCategory = MerchantCategory.Industrial;
        }
    }
}
