/*
 * Resource type for an alcoholic drink. It restores the Morale indicator by
 * GameplayConstants.AlcoholicDrinkMoraleRecovery over the shared drink consumption time, uses the
 * drink resource size and is traded under the Food merchant category.
 */
using UnityEngine;

namespace Planetbase
{
    public class AlcoholicDrink : ResourceType
    {
        public AlcoholicDrink()
        {
            mStatsColor = new Color32(255, 155, 106, 255);
            mModel = loadModel();
            mUnpackedModels = new GameObject[1];
            mUnpackedModels[0] = loadModelUnpacked("");
            mIcon = loadIcon();
            mSize = DrinkResourceSize;
            mValue = 5;
            mStatusRecovery = CharacterIndicator.Morale;
            mStatusRecoveryAmount = GameplayConstants.AlcoholicDrinkMoraleRecovery;
            mConsumptionTime = GameplayConstants.DrinkConsumptionTime;
            mMerchantCategory = MerchantCategory.Food;
            // Combined with OR, so any flags the base class already set are kept.
            mFlags |= 28;
        }
    }
}
