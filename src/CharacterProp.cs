namespace Planetbase
{
	// Props held by characters; the values index CharacterPropManager's prefabs
	// (Prefabs/Characters/Props/PrefabProp + name). Count means no prop.
	public enum CharacterProp
	{
		Pad,
		Fork,
		Knife,
		Welder,
		Gun,
		Count
	}
}
