/*
 * Guest-type character driven by IntruderAi. It wears the visitor prefabs and takes its color and
 * heads from the Guest entry of CharacterDefinitions.
 */
using UnityEngine;

namespace Planetbase
{
	public class Intruder : Specialization
	{
		public Intruder(): base()
		{
			mAi = IntruderAi.getInstance();
			mIcon = loadIcon();
			mModel = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabHumanMaleVisitor");
			mModelFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabHumanFemaleVisitor");
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
		
			mCharacterType = typeof(Guest);
			// A human guest like the visitors (the base constructor sets no flags), with head cover,
			// eyewear and face wear.
			mFlags |= (FlagHuman | FlagGuest | FlagHeadCover | FlagEyewear | FlagFacewear);
			mColor = CharacterDefinitions.getInstance().Guest.MainColor;
			
			addHeads(CharacterDefinitions.getInstance().Guest);
		}
	}
}
