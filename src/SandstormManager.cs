using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Class that handles Sandstorms
	public class SandstormManager : Singleton<SandstormManager>
	{
		private const float SandstormTime = 120f;

		// Gets the game object used during the sandstorm effect
		private GameObject mParticles;
		
		// Used to play a particle effect during the storm
		private ParticleSystem mParticleSystem;
		
		// Resets the particle effect if it is changed
		private float mOriginalEmissionRate;
		
		// Sets an initial intensity for the storm
		private float mIntensity;
		
		// Handles the first update instance of the particles / storm
		private bool mFirstUpdate;
		
		// Is the sandstorm active or not
		private bool mSandstormInProgress;
		
		// Time that it takes for the next sandstorm to start
		private float mTimeToNextSandstorm;
		
		// Handles the timing of the storm
		private float mTime;
		
		// This separate variable is so that the timing of the sandstorm is randomly decided, rather than it just being 2 minutes always
		private float mSandstormTime;

		public SandstormManager()
		{
			// A storm in progress in a loaded game starts its effects on the first update
			mFirstUpdate = true;
			decideNextSandstorm();
		}

		public override void destroy()
		{
			base.destroy();

			destroyParticles();
		}

		private void decideNextSandstorm()
		{
			mTimeToNextSandstorm = Random.Range( SandstormTime, 240f );

			// Doubles the time to the next storm on a low risk planet
			Planet planet = PlanetManager.getCurrentPlanet();
			if( planet.getSandstormRisk() == Planet.Quantity.Low )
			{
				mTimeToNextSandstorm *= 2f;
			}
		}
		
		// Changes the playback speed of the storm particles when the time scale changes, otherwise it would play too quickly or too slowly
		public void onTimeScaleChanged( float timeScale, bool paused )
		{
			if( mSandstormInProgress && mParticleSystem != null )
			{
				mParticleSystem.playbackSpeed = TimeManager.getInstance().getReducedTimeScale();
			}
		}
		
		// Handles updates to the storm
		public void update( float timeStep )
		{
			// Gets the planet instance, and only handles storms if the planet has any sandstorm risk
			Planet planet = PlanetManager.getCurrentPlanet();
			if( planet.getSandstormRisk() != Planet.Quantity.None )
			{
				if( mSandstormInProgress )
				{
					MusicManager.getInstance().onTension();
					
					// For the first starting update, this sets the default particles
					if( mFirstUpdate )
					{
						onStart();
					}
					
					// Changes the position of the sandstorm to move along with the camera
					updatePositon();
					
					// Times the sandstorm, so it gets stonger then winds back down to its original emission rate
					mTime += timeStep;
					float fractionOfSandStorm = mTime / mSandstormTime;
					if( fractionOfSandStorm < 0.25f )
					{
						mIntensity = Mathf.Clamp01( fractionOfSandStorm * 4f );
					}
					else if( fractionOfSandStorm > 0.75f )
					{
						mIntensity = Mathf.Clamp01( ( 1f - fractionOfSandStorm ) * 4f );
					}
					else
					{
						mIntensity = 1f;
					}
					
					// Modifies the emission rate to make the sandstorm more dynamic
					mParticleSystem.emissionRate = mOriginalEmissionRate * mIntensity;
					
					// When a sandstorm is over, this triggers the start of it ending
					if( mTime > mSandstormTime )
					{
						mSandstormInProgress = false;
						onEnd();
					}
				}
				else
				{
					updateDetection( mTimeToNextSandstorm, timeStep );
					
					// Counts down the time until the next storm triggers
					mTimeToNextSandstorm -= timeStep;
					if( mTimeToNextSandstorm < 0f )
					{
						// Starts the storm
						triggerSandstorm();
						
						// Decides when the next sandstorm will come
						decideNextSandstorm();
					}
				}
			}
			
			mFirstUpdate = false;
		}

		private void updateDetection( float timeLeft, float timeStep )
		{
			// Early detection of the storm, reported with the telescope icon if the colony's disaster interception chance allows it
			if( timeLeft > GameplayConstants.DisasterWarningTime1
			    && timeLeft - timeStep <= GameplayConstants.DisasterWarningTime1
			    && Random.value <= Colony.getInstance().getDisasterInterceptionChance() )
			{
				MessageLog.getInstance().addMessage( new Message( StringList.get( "message_sandstorm_detected" ), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant ) );
			}
			
			// Sandstorm detection closer to the storm
			if( timeLeft > SandstormTime
			    && timeLeft - timeStep <= SandstormTime
			    && Random.value <= Colony.getInstance().getDisasterInterceptionChance() )
			{
				MessageLog.getInstance().addMessage( new Message( StringList.get( "message_sandstorm_soon" ), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant ) );
			}
		}

		public bool isSandstormInprogress()
		{
			return mSandstormInProgress;
		}

		public float getIntensity()
		{
			return mIntensity;
		}

		private void onStart()
		{
			// When there is a sandstorm, the time will be normal (1X)
			TimeManager.getInstance().setNormalSpeed();

			mParticles = Object.Instantiate( ResourceList.getInstance().Particles.Sandstorm );
			mParticleSystem = mParticles.GetComponent<ParticleSystem>();
			mParticleSystem.playbackSpeed = TimeManager.getInstance().getReducedTimeScale();
			mOriginalEmissionRate = mParticleSystem.emissionRate;
			updatePositon();

			// Message for alert that the sandstorm is occuring
			MessageLog.getInstance().addMessage( new Message( StringList.get( "message_sandstorm_now" ), ResourceList.StaticIcons.MessageAlert, Message.FlagWarning ) );
			EnvironmentManager.getInstance().refreshAmbientSound();
		}

		// Changes the ambient sound when the storm is finished
		private void onEnd()
		{
			EnvironmentManager.getInstance().refreshAmbientSound();

			destroyParticles();
		}
		
		// After the storm, this destroys the game objects
		private void destroyParticles()
		{
			if( mParticles != null )
			{
				Object.Destroy( mParticles );
				mParticles = null;
				mParticleSystem = null;
			}
		}
		
		// Keeps the storm particles moving with the Camera
		private void updatePositon()
		{
			var transform = CameraManager.getInstance().getTransform();
			var position = transform.position + transform.forward * 30f;
			position.y = 10f;
			mParticles.transform.position = position;
			mParticles.transform.position -= mParticles.transform.forward * 100f;
		}

		// Start the storm
		public void triggerSandstorm()
		{
			mTime = 0f;
			mSandstormTime = Random.Range( SandstormTime * 0.75f, SandstormTime * 1.5f );
			mSandstormInProgress = true;

			onStart();
		}

		// Serializes the storm
		public void serialize( XmlNode rootNode, string name )
		{
			XmlNode node = Serialization.createNode( rootNode, name );
			Serialization.serializeBool( node, "sandstorm-in-progress", mSandstormInProgress );
			Serialization.serializeFloat( node, "time-to-next-sandstorm", mTimeToNextSandstorm );
			Serialization.serializeFloat( node, "time", mTime );
			Serialization.serializeFloat( node, "sandstorm-time", mSandstormTime );
		}

		// Deserializes the storm, which means bringing it back to life if it was in a sandstorm
		public void deserialize( XmlNode node )
		{
			if( node != null )
			{
				mSandstormInProgress = Serialization.deserializeBool( node["sandstorm-in-progress"] );
				mTimeToNextSandstorm = Serialization.deserializeFloat( node["time-to-next-sandstorm"] );
				mTime = Serialization.deserializeFloat( node["time"] );
				mSandstormTime = Serialization.deserializeFloat( node["sandstorm-time"] );
			}
		}
	}
}
