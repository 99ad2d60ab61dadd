/*
 * Worker specialization: human AI, gendered icons and models, shared astronaut and tracksuit
 * prefabs, flags 129, default ratio 0.4, the Colonist type, and colour and heads taken from the
 * Worker character definitions.
 */
namespace Planetbase
{
	// Worker colonist specialization.
	public class Worker : Specialization
	{
		public Worker()
		{
			mAi = HumanAi.getInstance();
			mIcon = loadIcon();
			mIconFemale = loadIconFemale();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			mFlags = 129;
			mDefaultRatio = 0.4f;
			mCharacterType = typeof(Colonist);
			mColor = CharacterDefinitions.getInstance().Worker.MainColor;

			addHeads(CharacterDefinitions.getInstance().Worker);
		}
	}
}
