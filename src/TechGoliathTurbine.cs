/*
 * Tech loaded on construction, valued 300, in the industrial merchant category.
 */
namespace Planetbase
{
    public class TechGoliathTurbine : Tech
    {
        public TechGoliathTurbine()
        {
            load();
            mValue = 300;
            mMerchantCategory = MerchantCategory.Industrial;
        }
    }
}
