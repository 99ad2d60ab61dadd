/*
 * Defines one kind of buildable component: a bitmask of behaviour flags plus production,
 * consumption, recipes, costs, animations and tuning values, which subclasses fill in from their
 * constructors. Subclasses set fields and call the add helpers, then call initStrings last,
 * because the tooltip it builds reads the flags and the production list. Lists stay null until
 * their first add, so getters can return null, and consumesResource and isTransformer treat null
 * as none. Models load lazily: the first createModel call loads an inactive template under a
 * shared ComponentTypes object, and every call clones that template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase {
  public abstract class ComponentType : Localizable {
    /// <summary>
    /// Each flag is a distinct power of two, so flags combine with | into mFlags and hasFlag tests
    /// them one at a time. A new flag must use a bit no other flag uses.
    /// </summary>
    public const int FlagExtractProduction = 1;
    public const int FlagSleeper = 2;
    public const int FlagRepair = 4;
    public const int FlagRequiresOperator = 8;
    public const int FlagRelaxing = 16;
    public const int FlagCanBeDisabled = 32;
    public const int FlagHeal = 64;
    public const int FlagNoPowerNeeded = 128;
    public const int FlagWallComponent = 256;
    public const int FlagProducedOnFloor = 512;
    public const int FlagSlowProduction = 1024;
    public const int FlagFastProduction = 2048;
    public const int FlagHydrating = 4096;
    public const int FlagSolarPower = 8192;
    public const int FlagPrivate = 16384;
    public const int FlagTree = 32768;
    public const int FlagHangingComponent = 65536;
    public const int FlagAlternativeProduction = 131072;
    public const int FlagAlternativeConsumption = 262144;
    public const int FlagKeepAnchorPointAwayFromCorridor = 524288;
    public const int FlagStoreProduction = 1048576;

    public const int FlagQuadrantAutoRotation = 2097152;
    public const int FlagAutoAnchor = 4194304;
    public const int FlagSparks = 8388608;
    public const int FlagFaceCorridor = 16777216;

    public const int FlagRequiresTracksuit = 33554432;
    public const int FlagRequiresUncoveredHead = 67108864;

    /// <summary>
    /// Stays null until addResourceProduction or addBotProduction runs; isProducer and
    /// isTransformer test for that null.
    /// </summary>
    protected List<ProductionItem> mProduction;
    protected List<ResourceType> mResourceConsumption;
    protected List<Recipe> mRecipes;
    protected List<ResourceType> mStoredResources;

    protected ResourceAmounts mConstructionCosts;

    protected int mFlags;

    protected Specialization mOperatorSpecialization;

    protected GameObject mModel;
    protected Texture2D mIcon;
    protected string mName;
    protected string mTooltip;

    /// <summary>
    /// Indexed by the integer value of a CharacterIndicator in getStatusRecoveryTime. While this is
    /// null, every indicator reads as 0.
    /// </summary>
    protected float[] mStatusRecoveryTimes;
    protected List<CharacterAnimation> mUsageAnimations;
    protected CharacterAnimation[] mTransitionInAnimations;
    protected CharacterAnimation[] mTransitionOutAnimations;

    protected int mPowerGeneration;
    protected int mOxygenGeneration;
    protected int mWaterGeneration;

    protected string mOperatedModuleType;
    protected int mSurveyedConstructionCount;

    protected Tech mRequiredTech;
    protected string mPrefabName;

    protected ResourceType mConsumedResource;

    protected float mRadius = 1f;
    protected float mWallSeparation = 1f;

    protected float mResourceProductionPeriod = 60f;
    /// <summary>
    /// -1 is the marker isTransformer tests, so a subclass must set another value before a producer
    /// that also consumes counts as a transformer.
    /// </summary>
    protected int mEmbeddedResourceCount = -1;
    protected CharacterIndicator mPrimaryStatusRecovery = CharacterIndicator.Count;

    protected int mMaxUsers = 1;

    /// <summary>
    /// -1 means no wear. requiresMaintenance compares this raw field with -1, while
    /// getConditionDecayTime returns it scaled by the speed flags.
    /// </summary>
    protected float mConditionDecayTime = -1f;
    protected float mMaxUsageTime = -1f;
    protected float mUsageCooldown = -1f;
    protected float mHeight = 2f;
    protected int mHoldResourceCount = 1;
    protected float mRepairTime = GameplayConstants.BuildableRepairTime;

    public ComponentType() {
    }

    /// <summary>
    /// Must run after flags and production are set, since loadTooltip reads both. It also passes
    /// the call on to each production item.
    /// </summary>
    public void initStrings() {
      mName = loadName();
      mTooltip = loadTooltip();

      if (mProduction != null) {
        for (int i = 0; i < mProduction.Count; ++i) {
          mProduction[i].initStrings();
        }
      }
    }

    public string getName() {
      return mName;
    }

    public string getTooltip() {
      return mTooltip;
    }

    public Texture2D getIcon() {
      return mIcon;
    }

    /// <summary>
    /// The template is loaded once and cached in mModel. An explicit mPrefabName wins over the path
    /// built from the class name, and a missing prefab only logs a warning.
    /// </summary>
    public GameObject createModel() {
      if (mModel == null) {
        if (mPrefabName == null) {
          mModel = loadPrefab();
        } else {
          mModel = loadPrefab(mPrefabName);
        }
        if (mModel == null) {
          Debug.LogWarning("Model is null: " + getName());
        }
      }

      // loadPrefabPath deactivated the cached template, and Instantiate copies that inactive
      // state, so the clone is switched on here. Each call returns a new object.
      GameObject instance = UnityEngine.Object.Instantiate(mModel);
      instance.SetActive(true);

      return instance;
    }

    public List<ProductionItem> getProduction() {
      return mProduction;
    }

    public List<ResourceType> getStoredResources() {
      return mStoredResources;
    }

    public List<Recipe> getRecipes() {
      return mRecipes;
    }

    public List<ResourceType> getResourceConsumption() {
      return mResourceConsumption;
    }

    public bool consumesResource(ResourceType resourceType) {
      return mResourceConsumption != null && mResourceConsumption.Contains(resourceType);
    }

    /// <summary>
    /// Scales the base period by the speed flags. With the default 60, fast gives 45, slow gives
    /// 75, and both give 60 * 0.75 * 1.25 = 56.25.
    /// </summary>
    public float getResourceProductionPeriod() {
      float resourceProductionPeriod = mResourceProductionPeriod;

      if (hasFlag(FlagFastProduction)) {
        resourceProductionPeriod *= 0.75f;
      }
      if (hasFlag(FlagSlowProduction)) {
        resourceProductionPeriod *= 1.25f;
      }

      return resourceProductionPeriod;
    }

    public int getEmbeddedResourceCount() {
      return mEmbeddedResourceCount;
    }

    public float getStatusRecoveryTime(CharacterIndicator status) {
      if (mStatusRecoveryTimes != null) {
        // The indicator's integer value must be a valid index into the array a subclass assigned.
        return mStatusRecoveryTimes[(int)status];
      }
      else {
        return 0f;
      }
    }

    public CharacterIndicator getPrimaryStatusRecovery() {
      return mPrimaryStatusRecovery;
    }

    public List<CharacterAnimation> getUsageAnimations() {
      return mUsageAnimations;
    }

    public virtual string getUsageDescription() {
      return StringList.get("using", getName());
    }

    public virtual string getPassiveUsageDescription(string user) {
      return StringList.get("being_used", user);
    }

    public CharacterAnimation[] getTransitionInAnimations() {
      return mTransitionInAnimations;
    }

    public CharacterAnimation[] getTransitionOutAnimations() {
      return mTransitionOutAnimations;
    }

    public bool hasFlag(int flag) {
      return (mFlags & flag) != 0;
    }

    public bool isTransformer() {
      // A transformer needs a production list, a consumption list and an embedded resource count
      // other than the -1 default.
      return mProduction != null && mResourceConsumption != null && mEmbeddedResourceCount != -1;
    }

    public bool isProducer() {
      return mProduction != null;
    }

    public ResourceAmounts getConstructionCosts() {
      return mConstructionCosts;
    }

    public float getConditionDecayTime() {
      // Uses the same 0.75 and 1.25 factors as getResourceProductionPeriod, so a decay time of 200
      // with FlagSlowProduction becomes 250.
      float conditionDecayTime = mConditionDecayTime;

      if (hasFlag(FlagFastProduction)) {
        conditionDecayTime *= 0.75f;
      }
      if (hasFlag(FlagSlowProduction)) {
        conditionDecayTime *= 1.25f;
      }

      return conditionDecayTime;
    }

    public bool requiresMaintenance() {
      return mConditionDecayTime != -1f;
    }

    public int getPowerGeneration() {
      return mPowerGeneration;
    }

    public int getWaterGeneration() {
      return mWaterGeneration;
    }

    public int getMaxUsers() {
      return mMaxUsers;
    }

    public int getOxygenGeneration() {
      return mOxygenGeneration;
    }

    public Specialization getOperatorSpecialization() {
      return mOperatorSpecialization;
    }

    public float getMaxUsageTime() {
      return mMaxUsageTime;
    }

    public float getUsageCooldown() {
      return mUsageCooldown;
    }

    public float getRadius() {
      return mRadius;
    }

    public float getWallSeparation() {
      return mWallSeparation;
    }

    protected Texture2D loadIcon(Color color) {
      // The path comes from the runtime class name passed through Util.camelCaseToLowercase, so
      // renaming a subclass changes which icon, name, tooltip and prefab it loads.
      return ResourceUtil.loadIconColor("Components/icon_" + Util.camelCaseToLowercase(GetType().Name), color);
    }

    protected Texture2D loadIcon() {
      return ResourceUtil.loadIconColor("Components/icon_" + Util.camelCaseToLowercase(GetType().Name));
    }

    protected string loadName() {
      string key = "component_" + Util.camelCaseToLowercase(GetType().Name);
      // A missing key only logs a warning; the name is still whatever StringList.get returns for
      // that key.
      if (StringList.exists(key) == false) {
        Debug.LogWarning("component string not found: " + key);
      }
      return StringList.get(key);
    }

    protected string loadTooltip() {
      // Builds one line per applicable part: the class's own tooltip if present, then notes for
      // vegetable pads, speed flags and starch output.
      string key = "tooltip_" + Util.camelCaseToLowercase(GetType().Name);
      string tooltip = string.Empty;

      if (StringList.exists(key)) {
        tooltip += StringList.get(key) + "\n";
      }

      if (this is VegetablePad || this is VegetablePadStarchy) {
        tooltip += StringList.get("tooltip_vegetable_pad") + "\n";
      }

      if (hasFlag(FlagFastProduction)) {
        tooltip += StringList.get("tooltip_fast_production") + ".\n";
      }
      if (hasFlag(FlagSlowProduction)) {
        tooltip += StringList.get("tooltip_slow_production") + ".\n";
      }

      if (mProduction != null) {
        for (int i = 0; i < mProduction.Count; ++i) {
          // Adds the starchy line once for each production item whose resource is the starch type.
          if (mProduction[i].getResourceType() == ResourceTypeList.StarchInstance) {
            tooltip += StringList.get("tooltip_starchy") + ".\n";
          }
        }
      }

      // Trim drops the trailing newline left by the last line, and the result is empty when no
      // part applied.
      return tooltip.Trim();
    }

    protected GameObject loadPrefab() {
      // Unlike the icon and string keys, this path uses the class name unchanged, prefixed with
      // Prefab.
      return loadPrefabPath("Prefabs/Components/Prefab" + GetType().Name);
    }

    protected static GameObject loadPrefab(string name) {
      return loadPrefabPath("Prefabs/Components/" + name);
    }

    protected static GameObject loadPrefabPath(string path) {
      GameObject prefab = ResourceUtil.loadPrefab(path);
      // The smoothing and deactivation below apply to this copy, not to the loaded prefab asset.
      GameObject instance = UnityEngine.Object.Instantiate(prefab);
      instance.calculateSmoothMeshRecursive();
      instance.SetActive(false);

      // All templates share one parent named ComponentTypes, created on first need;
      // ComponentTypeList destroys it when a new list is built.
      GameObject parent = GameObject.Find("ComponentTypes");
      if (parent == null) {
        parent = new GameObject();
        parent.name = "ComponentTypes";
      }

      // Passing false keeps the template's local transform values instead of adjusting them to
      // preserve its world position.
      instance.transform.SetParent(parent.transform, false);

      return instance;
    }

    public float getHeight() {
      return mHeight;
    }

    public void addResourceConsumption<T>() {
      if (mResourceConsumption == null) {
        mResourceConsumption = new List<ResourceType>();
      }
      // Appends the shared ResourceType found for T, so adding the same T twice lists it twice.
      mResourceConsumption.Add(ResourceTypeList.find<T>());
    }

    public void addResourceProduction<T>(ResourceSubtype subtype = ResourceSubtype.None) {
      if (mProduction == null) {
        mProduction = new List<ProductionItem>();
      }
      // The subtype defaults to None when the caller gives none.
      mProduction.Add(new ProductionItem(ResourceTypeList.find<T>(), subtype));
    }

    public void addBotProduction<T>() {
      if (mProduction == null) {
        mProduction = new List<ProductionItem>();
      }
      mProduction.Add(new ProductionItem(SpecializationList.find<T>()));
    }

    /// <summary>
    /// Three overloads take one, two or three ingredients, and each lazily creates the recipe list
    /// like the other add helpers.
    /// </summary>
    public void addRecipe(ResourceSubtype ingredient1, ResourceSubtype meal) {
      if (mRecipes == null) {
        mRecipes = new List<Recipe>();
      }
      mRecipes.Add(new Recipe(ingredient1, meal));
    }

    public void addRecipe(ResourceSubtype ingredient1, ResourceSubtype ingredient2, ResourceSubtype meal) {
      if (mRecipes == null) {
        mRecipes = new List<Recipe>();
      }
      mRecipes.Add(new Recipe(ingredient1, ingredient2, meal));
    }

    public void addRecipe(ResourceSubtype ingredient1, ResourceSubtype ingredient2, ResourceSubtype ingredient3, ResourceSubtype meal) {
      if (mRecipes == null) {
        mRecipes = new List<Recipe>();
      }
      mRecipes.Add(new Recipe(ingredient1, ingredient2, ingredient3, meal));
    }

    public int getHoldResourceCount() {
      return mHoldResourceCount;
    }

    public ModuleType getOperatedModuleType() {
      // Resolves the stored type name through ModuleTypeList on every call and returns null when
      // no operated module was set.
      if (mOperatedModuleType != null) {
        return ModuleTypeList.find(mOperatedModuleType);
      }
      else {
        return null;
      }
    }

    public int getSurveyedConstructionCount() {
      return mSurveyedConstructionCount;
    }

    public Tech getRequiredTech() {
      return mRequiredTech;
    }

    public ResourceType getConsumedResource() {
      return mConsumedResource;
    }

    protected void addUsageAnimation(CharacterAnimationType animationType, CharacterProp prop1 = CharacterProp.Count, CharacterProp prop2 = CharacterProp.Count) {
      if (mUsageAnimations == null) {
        mUsageAnimations = new List<CharacterAnimation>();
      }
      mUsageAnimations.Add(new CharacterAnimation(animationType, prop1, prop2));
    }

    public float getRepairTime() {
      return mRepairTime;
    }

    /// <summary>
    /// mRecipes must be non-null here. Recipes are grouped by meal, starting from Basic: a newline
    /// is added whenever a recipe's meal differs from the previous one. For meals A, A, B the text
    /// is a newline, A's line, A's line, a newline, then B's line. Recipes whose meal is Basic add
    /// no line.
    /// </summary>
    public string getRecipeDescription() {
      string description = string.Empty;
      var lastMeal = ResourceSubtype.Basic;

      for (int i = 0; i < mRecipes.Count; i++) {
        Recipe recipe = mRecipes[i];

        if (lastMeal != recipe.getMeal()) {
          description += "\n";
        }
        if (recipe.getMeal() != ResourceSubtype.Basic) {
          description += recipe.getDescription() + "\n";
        }
        lastMeal = recipe.getMeal();
      }

      return description;
    }
  }

}
