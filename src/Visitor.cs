namespace Planetbase
{
	// Visitor specialization: guests that come in visitor ships and go back to them, driven by VisitorAi.
	public class Visitor : Specialization
	{
		public Visitor()
		{
			mAi = VisitorAi.getInstance();
			mIcon = loadIcon();
			mModel = loadMaleModel();
			mModelFemale = loadFemaleModel();
			mModelExterior = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabAstronaut");
			mModelTracksuit = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabMaleTracksuit");
			mModelTracksuitFemale = ResourceUtil.loadPrefab("Prefabs/Characters/PrefabFemaleTracksuit");
			mFlags = FlagHuman | FlagGuest;
			mCharacterType = typeof(Guest);
			mColor = CharacterDefinitions.getInstance().Guest.MainColor;

			addHeads(CharacterDefinitions.getInstance().Guest);
		}
	}
}
