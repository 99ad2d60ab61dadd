/*
 * Colonist specialization that uses the shared human AI, gendered icons and models, tracksuit and
 * astronaut prefabs, and a 0.3 default ratio. Its color and heads come from the Biologist entry of
 * CharacterDefinitions, and the first getInstance call instantiates that prefab.
 */
using UnityEngine;

namespace Planetbase
{
	public class Biologist : Specialization
	{
		public Biologist(): base()
		{
			mAi = HumanAi.getInstance();
			mIcon = loadIcon();
			mIconFemale = loadIconFemale();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			mDefaultRatio = 0.3f;
			mCharacterType = typeof(Colonist);
			mColor = CharacterDefinitions.getInstance().Biologist.MainColor;
			addHeads(CharacterDefinitions.getInstance().Biologist);
			mFlags = 640;
		}
	}
}
