/*
 * Medic specialization: human AI, gendered icons and models, shared astronaut and tracksuit
 * prefabs, flags 132, default ratio 0.1, the Colonist type, and colour and heads taken from the
 * Medic character definitions.
 */
namespace Planetbase
{
	// Medic colonist specialization.
	public class Medic : Specialization
	{
		public Medic()
		{
			mAi = HumanAi.getInstance();
			mIcon = loadIcon();
			mIconFemale = loadIconFemale();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			mFlags = 132;
			mDefaultRatio = 0.1f;
			mCharacterType = typeof(Colonist);
			mColor = CharacterDefinitions.getInstance().Medic.MainColor;

			addHeads(CharacterDefinitions.getInstance().Medic);
		}

	}
}
