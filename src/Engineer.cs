/*
 * Engineer specialization: human AI, male and female icons and models, shared astronaut and
 * tracksuit prefabs, flags 134, a default ratio of 0.2, the Colonist character type, and colour
 * and heads from the Engineer character definitions.
 */
namespace Planetbase
{
	// Engineer colonist specialization.
	public class Engineer : Specialization
	{
		public Engineer()
		{
			mAi = HumanAi.getInstance();
			mIcon = loadIcon();
			mIconFemale = loadIconFemale();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			mFlags = 134;
			mDefaultRatio = 0.2f;
			mCharacterType = typeof(Colonist);
			mColor = CharacterDefinitions.getInstance().Engineer.MainColor;

			addHeads(CharacterDefinitions.getInstance().Engineer);
		}
	}
}
