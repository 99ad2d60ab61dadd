/*
 * Sets up the mining robot role with its bot model, icon and name keys, the miner flag and the Bot
 * character type, plus speed and integrity below the 1.0 defaults.
 */
namespace Planetbase
{
	public class Driller : Specialization
	{
		public Driller()
		{
			mNamePrefix = "DR";
			mAi = DrillerAi.getInstance();
			mIcon = loadIconBot();
			mModel = loadModelBot();
			mFlags = FlagMiner;
			mCharacterType = typeof(Bot);
			mValue = 160;
			mRequiredTech = TypeList<Tech, TechList>.find<TechDrillerBot>();
			mColor = CharacterDefinitions.getInstance().Guest.MainColor;
			mSpeedFactor = 0.6f;
			mIntegrityFactor = 0.7f;
		}
	}
}
