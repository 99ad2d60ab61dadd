/*
 * Describes one character role, human or robot, and builds its Unity models. A subclass
 * constructor fills the protected fields, usually through the load helpers that derive prefab
 * paths, icon paths and string keys from its own class name. createModel and its variants
 * instantiate a prefab, add human animation clips, swap in a chosen head with skin, hair and hat
 * tints, and tint guest clothing. The first model built for each gender or location also fills the
 * cached animation-name tables that getAnimationNames later reads, and addHeads builds the head
 * tables from shared and role-specific heads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Planetbase
{
	public abstract class Specialization : Localizable
	{
		/// <summary>
		/// Bit flags are combined into mFlags and tested with hasFlag; for example FlagMiner |
		/// FlagHuman is 129, and hasFlag(FlagHuman) gives 129 &amp; 128 = 128, which is non-zero.
		/// </summary>
		public const int FlagMiner = 1 << 0;
		public const int FlagBuilder = 1 << 1;
		public const int FlagRestorer = 1 << 2;
		public const int FlagCarrier = 1 << 4;
		public const int FlagSecurity = 1 << 5;
		public const int FlagAggressive = 1 << 6;
		public const int FlagHuman = 1 << 7;
		public const int FlagGuest = 1 << 8;
		public const int FlagFoodMaintainer = 1 << 9;

		protected BaseAi mAi;
		protected Texture2D mIcon;
		protected Texture2D mIconFemale;
		protected string mNamePrefix;
		protected GameObject mModel;
		protected GameObject mModelFemale;
		protected GameObject mModelExterior;
		protected GameObject mModelTracksuit;
		protected GameObject mModelTracksuitFemale;
		/// <summary>
		/// Head prefabs are indexed by headIndex, and the uncovered arrays serve models that ask
		/// for a bare head; addHeads fills all four.
		/// </summary>
		protected GameObject[] mHeads;
		protected GameObject[] mFemaleHeads;
		protected GameObject[] mUncoveredHeads;
		protected GameObject[] mUncoveredFemaleHeads;
		protected string mName;
		protected string mNameFemale;
		protected string mNamePlural;
		protected int mFlags;
		protected float mDefaultRatio;
		protected Type mCharacterType;
		protected Color mColor;
		protected int mValue;
		protected Tech mRequiredTech;
		protected float mSpeedFactor;
		protected float mIntegrityFactor;
		/// <summary>
		/// Per-slot lists of clip names, with 42 slots indexed by CharacterAnimationType. They are
		/// filled lazily by the first model built for each gender or by the exterior model, and
		/// then shared by every later character of this role; a slot is null when no clip was
		/// found.
		/// </summary>
		protected List<string>[] mAnimationNames;
		protected List<string>[] mFemaleAnimationNames;
		protected List<string>[] mExteriorAnimationNames;

		public Specialization()
		{
			mColor = Color.white;
			mSpeedFactor = 1.0f;
			mIntegrityFactor = 1.0f;

			// Initialize strings since some specializations are instantiated separately
			// from the type list and so they must initialize their own ones.
			initStrings();
		}

		/// <summary>
		/// Runs from the base constructor, where GetType already returns the subclass, so keys like
		/// "specialization_driller" resolve before the subclass constructor body runs.
		/// </summary>
		public void initStrings()
		{
			mName = loadName();
			mNameFemale = loadNameFemale();
			mNamePlural = loadNamePlural();
		}

		public BaseAi getAi()
		{
			return mAi;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		/// <summary>
		/// Falls back to the shared icon when the role has no female icon.
		/// </summary>
		public Texture2D getIconFemale()
		{
			if(mIconFemale != null)
			{
				return mIconFemale;
			}

			return mIcon;
		}

		public string getNamePrefix()
		{
			return mNamePrefix;
		}

		/// <summary>
		/// The three public builders differ only in prefab pair and head set: the normal model uses
		/// covered heads, the uncovered one uses bare heads, and the tracksuit one puts bare heads
		/// on the tracksuit prefabs.
		/// </summary>
		public GameObject createModel(Human.Gender gender = Human.Gender.Unknown, int headIndex = 0, int skinColorIndex = 0, int hairColorIndex = 0)
		{
			return createModel(gender, headIndex, skinColorIndex, hairColorIndex, mModel, mModelFemale, false);
		}

		public GameObject createUncoveredModel(Human.Gender gender = Human.Gender.Unknown, int headIndex = 0, int skinColorIndex = 0, int hairColorIndex = 0)
		{
			return createModel(gender, headIndex, skinColorIndex, hairColorIndex, mModel, mModelFemale, true);
		}

		public GameObject createTracksuitModel(Human.Gender gender = Human.Gender.Unknown, int headIndex = 0, int skinColorIndex = 0, int hairColorIndex = 0)
		{
			var model = createModel(gender, headIndex, skinColorIndex, hairColorIndex, mModelTracksuit, mModelTracksuitFemale, true);

			// Chance primary color to the specialization color
			var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(var renderer in renderers)
			{
				// Each renderer gets its own material copy so that the role colour does not tint
				// the shared asset used by other characters; the copy is assigned only when its
				// shader has the primary tint property.
				var material = Object.Instantiate(renderer.material);
				if(material.HasProperty(ShaderProperty.PrimaryTint))
				{
					renderer.material = material;
					material.SetColor(ShaderProperty.PrimaryTint, mColor);
				}
			}

			return model;
		}

		private GameObject createModel(Human.Gender gender, int headIndex, int skinColorIndex, int hairColorIndex, GameObject maleModel, GameObject femaleModel, bool uncovered)
		{
			// Male default
			var prefab = gender == Human.Gender.Female && femaleModel != null ? femaleModel : maleModel;
			// A female prefab is used only when gender is Female and the role has one; Male and
			// Unknown always get the male prefab.
			var model = Object.Instantiate(prefab);

			// Add human animations for human specializations only
			if(hasFlag(FlagHuman))
			{
				addHumanAnimations(model, gender, Location.Interior);
			}

			// Swap head, if specialization supports it
			if(getHeadCount(gender) > 0)
			{
				// Swap is done by getting the head object (located in head bone in the model) and
				// copying the mesh and material from the selected head model.
				var head = model.transform.FindChild("head").gameObject;
				var headRenderer = head.GetComponent<SkinnedMeshRenderer>();
				// headIndex is not wrapped, so it must stay below getHeadCount(gender); the prefab
				// must have a direct child named "head" carrying a SkinnedMeshRenderer.
				var modelHead = getHead(gender, headIndex, uncovered);
				var modelHeadRenderer = modelHead.GetComponent<SkinnedMeshRenderer>();

				// Swap mesh
				headRenderer.sharedMesh = modelHeadRenderer.sharedMesh;

				// Swap material and set skin/hair tints from ethnic colors
				headRenderer.sharedMaterial = modelHeadRenderer.sharedMaterial;
				var parameters = getEthnicParameters(gender, headIndex);
				if(parameters != null)
				{
					var material = Object.Instantiate(headRenderer.material);
					headRenderer.material = material;
					// Colour indexes wrap with modulo, so skinColorIndex 7 with three skin colours
					// selects colour 1; the hat always takes the role colour.
					material.SetColor(ShaderProperty.SkinTint, parameters.SkinColors[skinColorIndex % parameters.SkinColors.Length]);
					material.SetColor(ShaderProperty.HairTint, parameters.HairColors[hairColorIndex % parameters.HairColors.Length]);
					material.SetColor(ShaderProperty.HatTint, mColor);
				}
				else
				{
					Debug.LogWarning("Could not find ethnics parameters for " + getName() + ", " + gender + ", " + modelHead.name);
				}
			}

			// Load some global default animations, if specialization has no specific animations defined.
			// The loaded animations are indexed by the specialization and not the animation name itself
			// which means different specializations will load different animations to their specific
			// (internal) animation slot, if one is not defined.
			// NOTE: In a sense, this performs the same operation as all the other animations, but since we
			// do this for every specialization, none of the default animations would get loaded otherwise.
			if(gender != Human.Gender.Female && mAnimationNames == null)
			{
				// The table is built once per role from this first model and then reused by every
				// later model; Unknown gender fills the male table and is scanned with
				// "human_male_" prefixes.
				mAnimationNames = new List<string>[42];
				initAnimationNames(model, mAnimationNames, Human.Gender.Male);
			}
			if(gender == Human.Gender.Female && mFemaleAnimationNames == null && femaleModel != null)
			{
				// Female names get their own table only when a female prefab exists; otherwise
				// female characters read the male table through getAnimationNames.
				mFemaleAnimationNames = new List<string>[42];
				initAnimationNames(model, mFemaleAnimationNames, Human.Gender.Female);
			}

			// Set guest colors for primary and secondary colors
			if(hasFlag(FlagGuest))
			{
				var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(var renderer in renderers)
				{
					if(renderer.material.HasProperty(ShaderProperty.PrimaryTint))
					{
						var material = Object.Instantiate(renderer.material);
						renderer.material = material;
						// The guest colour index sums the three appearance indexes and wraps per
						// palette: head 2, skin 1 and hair 4 give 7, which picks primary colour 2
						// from five colours.
						var colorIndex = headIndex + skinColorIndex + hairColorIndex;
						var primaryColors = CharacterDefinitions.getInstance().GuestPrimaryColors;
						var secondaryColors = CharacterDefinitions.getInstance().GuestSecondaryColors;
						material.SetColor(ShaderProperty.PrimaryTint, primaryColors[colorIndex % primaryColors.Length]);
						material.SetColor(ShaderProperty.SecondaryTint, secondaryColors[colorIndex % secondaryColors.Length]);
					}
				}
			}

			model.disablePhysics();

			return model;
		}

		private void addHumanAnimations(GameObject model, Human.Gender gender, Location location)
		{
			// It should be possible to do this at init phase, but that breaks compatibility to Unity 4.3 where
			// cloned game objects cannot by a result of prefab cloning share animations.
			var animation = model.AddComponent<Animation>();
			animation.playAutomatically = false; // NOTE: This avoids a Unity warning when you add a new animation clip in the loop below.
			animation.cullingType = AnimationCullingType.BasedOnRenderers;

			// Clips come from one shared prefab's AnimationList; null entries are skipped, and a
			// name already on the component only logs a warning before filtering.
			var humanAnimations = ResourceList.getInstance().PrefabHumanAnimations.GetComponent<AnimationList>().Animations;
			foreach(var animationClip in humanAnimations)
			{
				if(animationClip != null)
				{
					var animationName = animationClip.name;
					if(animation[animationName] != null)
					{
						Debug.LogWarning("Duplicated animation: " + animationName);
					}

					var addAnimation = false;
					// Clips are filtered by name prefix: exterior takes "human_astronaut" and
					// gender-neutral "human_" clips, while male and female interior models take
					// their own gender prefix plus the neutral ones. For example, a clip named
					// "human_male_walk" goes only to male interior models, while one named
					// "human_walk" goes to all three.
					if(location == Location.Exterior)
					{
						addAnimation = animationName.StartsWith("human_astronaut") || (animationName.StartsWith("human_") && !animationName.StartsWith("human_male") && !animationName.StartsWith("human_female"));
					}
					else if(gender == Human.Gender.Male)
					{
						addAnimation = animationName.StartsWith("human_male") || (animationName.StartsWith("human_") && !animationName.StartsWith("human_astronaut") && !animationName.StartsWith("human_female"));
					}
					else if(gender == Human.Gender.Female)
					{
						addAnimation = animationName.StartsWith("human_female") || (animationName.StartsWith("human_") && !animationName.StartsWith("human_astronaut") && !animationName.StartsWith("human_male"));
					}

					if(addAnimation)
					{
						animation.AddClip(animationClip, animationClip.name);
					}
				}
			}
		}

		/// <summary>
		/// Fills all 42 slots by casting each index to CharacterAnimationType, so slot i holds the
		/// names for enum value i, read from the Animation component on the model.
		/// </summary>
		protected void initAnimationNames(GameObject model, List<string>[] animationNames, Human.Gender gender)
		{
			var schematicAnimation = model.GetComponent<Animation>();
			for(var i = 0; i < 42; i++)
			{
				animationNames[i] = findAnimations(schematicAnimation, (CharacterAnimationType) i, gender);
			}
		}

		private List<string> findAnimations(Animation animation, CharacterAnimationType animationType, Human.Gender gender)
		{
			var animationTypeString = Util.camelCaseToLowercase(animationType.ToString());
			// Every prefix is paired with every suffix, giving 24 candidates tried in order. For a
			// male model and a type string s, the second prefix is "human_male_", so names such as
			// "human_male_" + s + "_02" are checked, and every candidate present on the component
			// is kept.
			var prefixes = new[] {"human_", "human_" + gender.ToString().ToLower() + "_", "human_astronaut_", "bot_carrier_", "bot_constructor_", "bot_driller_"};
			var suffixes = new[] {string.Empty, "_01", "_02", "_03"};
			List<string> animationNames = null;

			// Build list of animations to look for. This list is used for searching
			// both specialization specific animations and human animations.
			for(var j = 0; j < prefixes.Length; j++)
			{
				for(var k = 0; k < suffixes.Length; k++)
				{
					var fullAnimationName = prefixes[j] + animationTypeString + suffixes[k];

					if(animation[fullAnimationName] != null)
					{
						if(animationNames == null)
						{
							animationNames = new List<string>();
						}
						animationNames.Add(fullAnimationName);
					}
				}
			}

			// Some args only missing really important animations that would use the generic or walk animation otherwise
			if(animationNames == null)
			{
				if(animationType == CharacterAnimationType.Generic || animationType == CharacterAnimationType.Walk)
				{
					Debug.LogWarning("Could not find animation for specialization: " + GetType().Name + " :" + animationType);
				}
			}
			// Returns null, not an empty list, when nothing matches, so callers must check for
			// null.
			return animationNames;
		}

		/// <summary>
		/// Uncovered heads win only when they are requested and the male uncovered array is
		/// non-empty; otherwise covered heads are used, and null means the role has no heads.
		/// </summary>
		private GameObject getHead(Human.Gender gender, int index, bool uncovered = false)
		{
			if(uncovered && mUncoveredHeads != null && mUncoveredHeads.Length > 0)
			{
				return gender == Human.Gender.Female ? mUncoveredFemaleHeads[index] : mUncoveredHeads[index];
			}

			if(mHeads != null && mHeads.Length > 0)
			{
				return gender == Human.Gender.Female ? mFemaleHeads[index] : mHeads[index];
			}

			return null;
		}

		public GameObject createModelExterior()
		{
			GameObject model = null;

			// With a custom exterior prefab, emission takes the role colour and a separate
			// exterior name table is built. Without one, the interior prefab is reused with
			// exterior clips and fills the shared interior table if it is still empty.
			if(mModelExterior != null)
			{
				// Custom exterior model exists
				model = Object.Instantiate(mModelExterior);

				// Add human animations for human specializations only
				if(hasFlag(FlagHuman))
				{
					addHumanAnimations(model, Human.Gender.Unknown, Location.Exterior);
				}

				// Chance primary color to the specialization color
				var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach(var renderer in renderers)
				{
					var material = Object.Instantiate(renderer.material);
					renderer.material = material;
					material.SetColor(ShaderProperty.EmissionColor, mColor);
				}

				model.disablePhysics();

				if(mExteriorAnimationNames == null)
				{
					mExteriorAnimationNames = new List<string>[42];
					// Built once per role with Unknown-gender prefixes; getAnimationNames prefers
					// this table for every exterior request.
					initAnimationNames(model, mExteriorAnimationNames, Human.Gender.Unknown);
				}
			}
			else
			{
				// Use the interior model for now
				model = Object.Instantiate(mModel);
				// Add human animations for human specializations only
				if(hasFlag(FlagHuman))
				{
					addHumanAnimations(model, Human.Gender.Unknown, Location.Exterior);
				}
				if(mAnimationNames == null)
				{
					mAnimationNames = new List<string>[42];
					initAnimationNames(model, mAnimationNames, Human.Gender.Unknown);
				}
			}

			return model;
		}

		public bool isFearless()
		{
			return hasFlag(FlagSecurity) || hasFlag(FlagAggressive);
		}

		public string getName(Human.Gender gender = Human.Gender.Unknown)
		{
			return gender == Human.Gender.Female ? mNameFemale : mName;
		}

		public string getNamePlural()
		{
			return mNamePlural;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public float getDefaultRatio()
		{
			return mDefaultRatio;
		}

		public Type getCharacterType()
		{
			return mCharacterType;
		}

		public Color getColor()
		{
			return mColor;
		}

		public int getValue()
		{
			return mValue;
		}

		public Tech getRequiredTech()
		{
			return mRequiredTech;
		}

		/// <summary>
		/// Prefab paths append the class name, so Driller's bot model loads
		/// "Prefabs/Characters/PrefabBotDriller".
		/// </summary>
		protected GameObject loadModel()
		{
			return ResourceUtil.loadPrefab("Prefabs/Characters/PrefabHuman" + GetType().Name);
		}

		protected GameObject loadMaleModel()
		{
			return ResourceUtil.loadPrefab("Prefabs/Characters/PrefabHumanMale" + GetType().Name);
		}

		protected GameObject loadFemaleModel()
		{
			return ResourceUtil.loadPrefab("Prefabs/Characters/PrefabHumanFemale" + GetType().Name);
		}

		protected GameObject loadModelBot()
		{
			return ResourceUtil.loadPrefab("Prefabs/Characters/PrefabBot" + GetType().Name);
		}

		/// <summary>
		/// Icon paths pass the class name through Util.camelCaseToLowercase; the bot variant adds
		/// "bot_" and the female variant adds a "_female" suffix.
		/// </summary>
		protected Texture2D loadIcon()
		{
			return ResourceUtil.loadIconColor("Specializations/icon_" + Util.camelCaseToLowercase(GetType().Name));
		}

		protected Texture2D loadIconBot()
		{
			return ResourceUtil.loadIconColor("Specializations/icon_bot_" + Util.camelCaseToLowercase(GetType().Name));
		}

		protected Texture2D loadIconFemale()
		{
			return ResourceUtil.loadIconColor("Specializations/icon_" + Util.camelCaseToLowercase(GetType().Name) + "_female");
		}

		/// <summary>
		/// Tries "specialization_" plus the lowercased class name and then the
		/// "specialization_bot_" key, so Driller falls back to "specialization_bot_driller".
		/// </summary>
		protected string loadName()
		{
			var nameKey = "specialization_" + GetType().Name.ToLower();
			if(StringList.exists(nameKey))
			{
				return StringList.get(nameKey);
			}

			return StringList.get("specialization_bot_" + GetType().Name.ToLower());
		}

		protected string loadNameFemale()
		{
			return StringList.get("specialization_" + GetType().Name.ToLower() + "_female");
		}

		protected string loadNamePlural()
		{
			var nameKey = "specialization_" + GetType().Name.ToLower() + "_plural";
			if(StringList.exists(nameKey))
			{
				return StringList.get(nameKey);
			}

			return StringList.get("specialization_bot_" + GetType().Name.ToLower() + "_plural");
		}

		public int getHeadCount(Human.Gender gender)
		{
			if(gender == Human.Gender.Female)
			{
				return mFemaleHeads != null ? mFemaleHeads.Length : 0;
			}

			return mHeads != null ? mHeads.Length : 0;
		}

		public float getSpeedFactor()
		{
			return mSpeedFactor;
		}

		/// <summary>
		/// The tables are filled lazily by model creation, so a model of this role must be built
		/// before this is called, or mAnimationNames may still be null. Exterior requests take the
		/// exterior table when it exists; otherwise female characters use the female table if it
		/// was built, and everyone else uses the male one.
		/// </summary>
		public List<string> getAnimationNames(CharacterAnimationType animationType, Location location, Human.Gender gender)
		{
			if(location == Location.Exterior && mExteriorAnimationNames != null)
			{
				return mExteriorAnimationNames[(int) animationType];
			}

			// NOTE: First check Exterior animations and only if that is missing, get the actual gender specific animations
			if(gender == Human.Gender.Female && mFemaleAnimationNames != null)
			{
				return mFemaleAnimationNames[(int) animationType];
			}

			return mAnimationNames[(int) animationType];
		}

		/// <summary>
		/// Reads the covered head at headIndex and maps its HeadWhite, HeadBlack or HeadAsian tag
		/// to the matching gender's entry in CharacterDefinitions; an untagged head or a role
		/// without heads yields null.
		/// </summary>
		public EthnicParameters getEthnicParameters(Human.Gender gender, int headIndex)
		{
			var head = getHead(gender, headIndex);
			if(head != null)
			{
				var definitions = CharacterDefinitions.getInstance();

				if(gender == Human.Gender.Female)
				{
					if(head.CompareTag("HeadWhite"))
					{
						return definitions.WhiteFemale;
					}

					if(head.CompareTag("HeadBlack"))
					{
						return definitions.BlackFemale;
					}

					if(head.CompareTag("HeadAsian"))
					{
						return definitions.AsianFemale;
					}
				}
				else
				{
					if(head.CompareTag("HeadWhite"))
					{
						return definitions.WhiteMale;
					}

					if(head.CompareTag("HeadBlack"))
					{
						return definitions.BlackMale;
					}

					if(head.CompareTag("HeadAsian"))
					{
						return definitions.AsianMale;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Puts common heads first and role-specific ones after, so four common and two specific
		/// heads give six, with indexes 4 and 5 role-specific; common must not be null, but
		/// specific may be.
		/// </summary>
		private GameObject[] getHeadsArray(GameObject[] common, GameObject[] specific)
		{
			var specificCount = specific == null ? 0 : specific.Length;
			var heads = new GameObject[common.Length + specificCount];

			for(var i = 0; i < common.Length; i++)
			{
				heads[i] = common[i];
			}

			if(specific != null)
			{
				for(var i = 0; i < specific.Length; i++)
				{
					heads[i + common.Length] = specific[i];
				}
			}

			return heads;
		}

		/// <summary>
		/// Both uncovered arrays start from the same common heads as the covered ones, so only the
		/// appended role heads differ.
		/// </summary>
		protected void addHeads(SpecializationParameters specializationParameters)
		{
			var definitions = CharacterDefinitions.getInstance();

			mHeads = getHeadsArray(definitions.MaleHeads, specializationParameters.MaleHeads);
			mFemaleHeads = getHeadsArray(definitions.FemaleHeads, specializationParameters.FemaleHeads);
			mUncoveredHeads = getHeadsArray(definitions.MaleHeads, specializationParameters.UncoveredMaleHeads);
			mUncoveredFemaleHeads = getHeadsArray(definitions.FemaleHeads, specializationParameters.UncoveredFemaleHeads);
		}

		public float getIntegrityFactor()
		{
			return mIntegrityFactor;
		}
	}
}
