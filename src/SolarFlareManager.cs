/*
 * Schedules and runs solar flares as a timed cycle: a random countdown leads to a flare of random
 * length whose intensity ramps up, holds and ramps down, after which a new countdown is chosen.
 * update() drives everything and does nothing on a planet whose solar flare risk is None. Only
 * timer state is saved, so a flare restored mid-run replays its messages and sound through the
 * first-update path.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class SolarFlareManager : Singleton<SolarFlareManager>
	{
		private const float FlareTime = 120f;

		private float mIntensity;
		/// <summary>
		/// Set by the constructor and cleared after the first update, so a flare restored by
		/// deserialize() gets onStart() once.
		/// </summary>
		private bool mFirstUpdate;
		private bool mSolarFlareInProgress;
		private float mTimeToNextSolarFlare;
		private float mTime;
		private float mSolarFlareTime;

		public SolarFlareManager()
		{
			mFirstUpdate = true;
			// Reads the current planet, so a planet must already be selected when this singleton
			// is created.
			decideNextSolarFlare();
		}

		public override void destroy()
		{
			base.destroy();
		}

		private void decideNextSolarFlare()
		{
			// Gives 180 to 360 seconds, or 360 to 720 on a low risk planet.
			mTimeToNextSolarFlare = Random.Range( FlareTime*1.5f, FlareTime*3f );

			// Doubles the time to the next flare on a low risk planet
			Planet planet = PlanetManager.getCurrentPlanet();
			if( planet.getSolarFlareRisk() == Planet.Quantity.Low )
			{
				mTimeToNextSolarFlare *= 2f;
			}
		}

		public void update( float timeStep )
		{
			Planet planet = PlanetManager.getCurrentPlanet();
			if( planet.getSolarFlareRisk() != Planet.Quantity.None )
			{
				if( mSolarFlareInProgress )
				{
					MusicManager.getInstance().onTension();
					if( mFirstUpdate )
					{
						onStart();
					}

					mTime += timeStep;
					// For a 120 second flare: at 15 seconds the fraction is 0.125 and intensity
					// 0.5, at 60 it is 1, at 105 it is 0.875 and intensity is back to 0.5. On the
					// ending step mTime exceeds the length, so the clamp leaves intensity at 0.
					float fractionOfSolarFlare = mTime / mSolarFlareTime;
					if( fractionOfSolarFlare < 0.25f )
					{
						mIntensity = Mathf.Clamp01( fractionOfSolarFlare * 4f );
					}
					else if( fractionOfSolarFlare > 0.75f )
					{
						mIntensity = Mathf.Clamp01( ( 1f - fractionOfSolarFlare ) * 4f );
					}
					else
					{
						mIntensity = 1f;
					}

					if( mTime > mSolarFlareTime )
					{
						mSolarFlareInProgress = false;
						onEnd();
					}
				}
				else
				{
					updateDetection( mTimeToNextSolarFlare, timeStep );
					// A countdown that reaches zero while the conditions below fail stays negative
					// and keeps falling, so the flare starts on the first later update where they
					// all hold.
					mTimeToNextSolarFlare -= timeStep;

					// Only triggers while the time of day is below a quarter and no sandstorm is in progress
					if( mTimeToNextSolarFlare < 0f
					    && ( EnvironmentManager.getInstance().getTimeOfDay() < 0.25f )
					    && !SandstormManager.getInstance().isSandstormInprogress() )
					{
						triggerSolarFlare();
						decideNextSolarFlare();
					}
				}
			}

			mFirstUpdate = false;
		}

		/// <summary>
		/// Each warning fires only on the single step whose countdown crosses its threshold, after
		/// one roll against the colony's interception chance; a failed roll is not retried.
		/// </summary>
		private void updateDetection( float timeLeft, float timeStep )
		{
			if( timeLeft > GameplayConstants.DisasterWarningTime1
			    && timeLeft - timeStep <= GameplayConstants.DisasterWarningTime1
			    && Random.value <= Colony.getInstance().getDisasterInterceptionChance() )
			{
				MessageLog.getInstance().addMessage( new Message( StringList.get( "message_solar_flare_detected" ), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant ) );
			}

			if( timeLeft > GameplayConstants.DisasterWarningTime2
			    && timeLeft - timeStep <= GameplayConstants.DisasterWarningTime2
			    && Random.value <= Colony.getInstance().getDisasterInterceptionChance() )
			{
				MessageLog.getInstance().addMessage( new Message( StringList.get( "message_solar_flare_soon" ), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant ) );
			}
		}

		public bool isSolarFlareInprogress()
		{
			return mSolarFlareInProgress;
		}

		public float getIntensity()
		{
			return mIntensity;
		}

		private void onStart()
		{
			// Drops the game back to normal speed whenever a flare starts, including one resumed
			// from a save.
			TimeManager.getInstance().setNormalSpeed();
			MessageLog.getInstance().addMessage( new Message( StringList.get( "message_solar_flare_now" ), ResourceList.StaticIcons.MessageAlert, Message.FlagWarning ) );
			EnvironmentManager.getInstance().refreshAmbientSound();
		}

		private void onEnd()
		{
			EnvironmentManager.getInstance().refreshAmbientSound();
		}

		public void triggerSolarFlare()
		{
			mTime = 0f;
			mSolarFlareTime = Random.Range( FlareTime*0.75f, FlareTime*1.5f );
			mSolarFlareInProgress = true;

			onStart();
		}

		public void serialize( XmlNode rootNode, string name )
		{
			XmlNode node = Serialization.createNode( rootNode, name );
			Serialization.serializeBool( node, "solar-flare-in-progress", mSolarFlareInProgress );
			Serialization.serializeFloat( node, "time-to-next-solar-flare", mTimeToNextSolarFlare );
			Serialization.serializeFloat( node, "time", mTime );
			Serialization.serializeFloat( node, "solar-flare-time", mSolarFlareTime );
		}

		public void deserialize( XmlNode node )
		{
			// When skipped, the countdown chosen by the constructor stays; intensity is not saved
			// and is recomputed on the next update.
			if( PlanetManager.getCurrentPlanet().getSolarFlareRisk() != Planet.Quantity.None && node != null )
			{
				mSolarFlareInProgress = Serialization.deserializeBool( node["solar-flare-in-progress"] );
				mTimeToNextSolarFlare = Serialization.deserializeFloat( node["time-to-next-solar-flare"] );
				mTime = Serialization.deserializeFloat( node["time"] );
				mSolarFlareTime = Serialization.deserializeFloat( node["solar-flare-time"] );
			}
		}
	}
}
