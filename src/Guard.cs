/*
 * Sets up the guard colonist specialization: male and female icons and models, astronaut and
 * tracksuit prefabs, guard color and heads from the guard character definitions.
 */
namespace Planetbase
{
	// Guard colonist specialization: security staff that fight intruders and operate the security consoles.
	public class Guard : Specialization
	{
		public Guard()
		{
			mAi = GuardAi.getInstance();
			mIcon = loadIcon();
			mIconFemale = loadIconFemale();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			// Both bits are set, so the specialization is checked as human and as security.
			mFlags = FlagHuman | FlagSecurity;
			mDefaultRatio = 0.0f;
			mCharacterType = typeof(Colonist);
			mColor = CharacterDefinitions.getInstance().Guard.MainColor;

			addHeads(CharacterDefinitions.getInstance().Guard);
		}
	}
}
