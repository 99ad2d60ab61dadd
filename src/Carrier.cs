/*
 * Bot with name prefix CR, using bot AI, icon and model, the male flag only, value 80 and the
 * Worker color.
 */
using UnityEngine;

namespace Planetbase
{
	// Carrier bot specialization.
	public class Carrier : Specialization
	{
		public Carrier() : base()
		{
			mNamePrefix = "CR";
			mAi = BotAi.getInstance();
			mIcon = loadIconBot();
			mModel = loadModelBot();
			mFlags = FlagMale;
			mCharacterType = typeof(Bot);
			mValue = 80;
			mColor = CharacterDefinitions.getInstance().Worker.MainColor;
		}
	}
}
