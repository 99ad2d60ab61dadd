/*
 * Central table of fixed numbers for simulation timing, needs, decay, events and limits, exposed
 * as compile-time constants. Many durations are written as a count times 60, so 10.0f * 60.0f
 * equals 600. Integer chances are on a 0 to 100 scale, as noted on their lines.
 */
namespace Planetbase
{
    /// <summary>
    /// Global constants
    /// </summary>
    public class GameplayConstants
    {
        public const float MaxWorkingTime = 65.0f; // how long a person can keep working without sleeping

        public const float MerchantShipPeriod = 540.0f;
        public const float ColonistShipPeriod = 240.0f;
        public const float VisitorShipPeriod = 300.0f;

        public const float MiningTime = 150.0f;

        /// <summary>
        /// These thresholds are fractions, not percentages: 0.5 for status and 0.075 for prestige.
        /// </summary>
        public const float MinStatusForColonistLanding = 0.5f;
        public const float MinPrestigeForVisitorLanding = 0.075f;

        public const float VegetableProductionTime = 540.0f;
        public const float MetalProductionTime = 120.0f;
        public const float BioplasticProductionTime = 100.0f;
        public const float BotProductionTime = 420.0f;
        public const float MedicalSuppliesProductionTime = 180.0f;
        public const float VitromeatProductionTime = 210.0f;
        public const float SparesProductionTime = 120.0f;
        public const float GunProductionTime = 300.0f;
        public const float SemiconductorProductionTime = 300.0f;

        public const float TreeGrowthTime = 120.0f;

        public const float RageDecisionTime = 30.0f;

        public const float FightRange = 1.5f;
        public const float MaxFightTime = 20.0f;
        public const float FightHealthDecayTime = 120.0f;

        /// <summary>
        /// Stored as a factor of 0.25, not as a duration like its neighbours.
        /// </summary>
        public const float SandstormSpeedFactor = 0.25f;
        public const float SandstormHealthDecayTime = 240.0f;
        public const float SolarFlareHealthDecayTime = 30.0f;

        /// <summary>
        /// Equals 600; the solar flare variant below equals 180.
        /// </summary>
        public const float SandstormConditionDecayTime = 10.0f * 60.0f;
        public const float SolarFlareConditionDecayTime = 3.0f * 60.0f;

        public const float MealFoodRecovery = 0.4f;
        public const float VariedMealMoraleRecovery = 0.025f;
        public const float MealConsumptionTime = 30.0f;
        public const float AlcoholicDrinkMoraleRecovery = 0.3f;
        public const float DrinkConsumptionTime = 90.0f;
        /// <summary>
        /// Nutrition and hydration decay times equal 1200, sleep decay equals 1800 and sleep
        /// restore equals 300.
        /// </summary>
        public const float NutritionDecayTime = 20.0f * 60.0f;
        public const float HydrationDecayTime = 20.0f * 60.0f;
        public const float SleepDecayTime = 30.0f * 60.0f;
        public const float SleepRestoreTime = 5.0f * 60.0f;

        public const float BuildableRepairTime = 60.0f;
        public const float FoodComponentRepairTime = 180.0f;
        public const float SolarPanelConditionDecayTime = 40.0f * 60.0f;
        public const float WindTurbineConditionDecayTime = 55.0f * 60.0f;
        public const float VegetablePadConditionDecayTime = 12.0f * 60.0f;
        public const float TissueSynthesizerConditionDecayTime = 12.0f * 60.0f;
        public const float HealthKoDecayTime = 20.0f;
        public const float BotConditionDecayTime = 8.0f * 60.0f;
        /// <summary>
        /// Equals 2400, the same value as SolarPanelConditionDecayTime.
        /// </summary>
        public const float ConditionDecayGracePeriod = 40.0f * 60.0f;

        public const float MiningTraumaGracePeriod = 30.0f * 60.0f;
        public const float MiningAccidentPeriod = 30.0f;
        /// <summary>
        /// Forty on a 0 to 100 scale.
        /// </summary>
        public const int MiningTraumaChance = 40; // percentage

        public const float ContagionPeriod = 30.0f;
        public const int ContagionChance = 3; // percentage
        public const float ContagionDistance = 10.0f;
        /// <summary>
        /// Equals 100, the square of ContagionDistance; because it is derived from that constant,
        /// it stays consistent if the distance changes, and it can be compared with squared
        /// distances.
        /// </summary>
        public const float SqrContagionDistance = ContagionDistance * ContagionDistance;
        public const int BasicMealMalnutritionCount = 15;

        public const float HealthRecoverTime = 300.0f;
        public const float DrinkingFountainWaterRecoveryTime = 20.0f;

        public const float RestoreTime = 50.0f;

        public const float WorkMoraleDecayTime = 12.0f * 60.0f;
        public const float CarryMoraleDecayTime = 12.0f * 60.0f;

        public const float DeathDecayMoraleRadius = 10.0f;
        public const float DeathDecayMoraleAmount = 0.2f;

        public const float BedMoraleRestoreTime = 8.0f * 60.0f;
        public const float DefaultMoraleRestoreTime = 6.0f * 60.0f;

        public const float HumanOxygenExteriorDecayTime = 8.0f * 60.0f;
        public const float HumanOxygenInteriorRestoreTime = 20.0f;
        public const float HumanOxygenInteriorDecayTime = 20.0f;
        /// <summary>
        /// An integer amount, unlike the float times around it.
        /// </summary>
        public const int HumanOxygenConsumption = 1;

        public const float HumanWalkingSpeed = 4.0f;
        public const float BotWalkingSpeed = 6.0f;

        public const float TerrainSize = 2000.0f;
        public const float GameAreaSize = 750.0f;

        /// <summary>
        /// A base of 4200 with a variance of 1800.
        /// </summary>
        public const float IntruderPeriod = 70.0f * 60.0f;
        public const float IntruderPeriodVariance = 30.0f * 60.0f;
        public const float IntruderAggressionTime = 60.0f;
        public const float IntruderLeaveTime = 120.0f;

        /// <summary>
        /// Lifetime bounds of 9600 and 19200, so the maximum is twice the minimum.
        /// </summary>
        public const float BotLifetimeMin = 160.0f * 60.0f;
        public const float BotLifetimeMax = 320.0f * 60.0f;

        public const float ResourceDecayTime = 60.0f * 60.0f;

        /// <summary>
        /// The soft limit of 300 sits below the hard limit of 500.
        /// </summary>
        public const int PopulationSoftLimit = 300;
        public const int PopulationHardLimit = 500;
        public const int ModuleLimit = 200;

        public const int VisitorBaseFee = 5;

        public const int MaxAirlockInteractions = 5;

        public const float GunRange = 10.0f;

        public const float EventPeriod = 900.0f;
        /// <summary>
        /// Two warning times, 300 and 120, with the first being the larger.
        /// </summary>
        public const float DisasterWarningTime1 = 5.0f * 60.0f;
        public const float DisasterWarningTime2 = 2.0f * 60.0f;
        /// <summary>
        /// Event visitor counts span 5 to 15.
        /// </summary>
        public const int MinEventVisitorCount = 5;
        public const int MaxEventVisitorCount = 15;
        public const float WanderTime = 10.0f;
        public const float HighPriorityDistanceOffset = 100.0f;

        /// <summary>
        /// A ratio of 0.8 rather than a percentage.
        /// </summary>
        public const float ConstructionRecycleRatio = 0.8f;

        /// <summary>
        /// Equals 900, the same value as EventPeriod.
        /// </summary>
        public const float AutoSaveFrequency = 15.0f * 60.0f;

        public const float LaserRadius = 500.0f;
        public const float LaserDepletionTime = 4.0f;
        public const float LaserRechargeTime = 120.0f;
    }
}
