/*
 * Configures the meal resource type: four unpacked model variants, small size and value 5.
 * Nutrition is its recovery indicator with amount 0.4, and its consumption time is 30. It is sold
 * in the Food category, and Decays and Tradeable are added to the existing flags.
 */
using UnityEngine;

namespace Planetbase
{
	public class Meal : ResourceType
	{
		public Meal()
		{
			mStatsColor = new Color32(252, 165, 122, 255);
			mModel = loadModel();
			mUnpackedModels = new GameObject[4];
			mUnpackedModels[0] = loadModelUnpacked("Basic");
			mUnpackedModels[1] = loadModelUnpacked("Salad");
			mUnpackedModels[2] = loadModelUnpacked("Pasta");
			mUnpackedModels[3] = loadModelUnpacked("Burger");
			mIcon = loadIcon();
			mSize = SmallResourceSize;
			mValue = 5;
			mStatusRecovery = CharacterIndicator.Nutrition;
			mStatusRecoveryAmount = GameplayConstants.MealFoodRecovery;
			mConsumptionTime = GameplayConstants.MealConsumptionTime;
			mMerchantCategory = MerchantCategory.Food;
			mFlags |= Flags.Decays | Flags.Tradeable;
		}
	}
}
