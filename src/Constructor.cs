/*
 * Sets up the constructor bot specialization: a bot named with the CN prefix, driven by the
 * constructor AI, needing a tech, colored as engineers, moving at 0.8 speed.
 */
namespace Planetbase
{
	// Constructor bot specialization: builds and repairs structures.
	public class Constructor : Specialization
	{
		public Constructor()
		{
			mNamePrefix = "CN";
			mAi = ConstructorAi.getInstance();
			mIcon = loadIconBot();
			mModel = loadModelBot();
			mFlags = FlagBuilder;
			mCharacterType = typeof(Bot);
			mValue = 120;
			mRequiredTech = TypeList<Tech, TechList>.find<TechConstructorBot>();
			mColor = CharacterDefinitions.getInstance().Engineer.MainColor;
			mSpeedFactor = 0.8f;
		}
	}
}
