using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// A Singleton used to manage particle effects
	public class ParticleManager : Singleton<ParticleManager>
	{
		// The particle systems that are currently active
		private HashSet<ParticleSystemData> mParticleSystems = new HashSet<ParticleSystemData>();
		
		// Particle systems that were stopped and are destroyed once they have finished
		private IList<ParticleSystemData> mStoppedSystems = new List<ParticleSystemData>();

		public ParticleSystemData create( GameObject prefab )
		{
			// Creates a new particle system from the prefab and keeps track of it
			GameObject gameObject = Object.Instantiate( prefab );
			ParticleSystemData particleSystem = new ParticleSystemData( gameObject );
			mParticleSystems.Add( particleSystem );

			return particleSystem;
		}
		
		// Updates the particle effect
		public void update( float timeStep )
		{
			// Loops through all particle systems that have completed and ends thier effect when they stop functioning
			for( int i = 0, iCount = mStoppedSystems.Count; i < iCount; ++i )
			{
				var particleSystem = mStoppedSystems[i];
				if( particleSystem.isFinished() )
				{
					particleSystem.destroy();
					mStoppedSystems.RemoveAt( i );

					break;
				}
			}
		}
		
		// Changes a particle system's effect, very useful for when the game is paused so particle effects don't continue on during a pause
		public void onTimeScaleChanged( float timeScale, bool paused )
		{
			foreach( var particleSystem in mParticleSystems )
			{
				particleSystem.onTimeScaleChanged( timeScale, paused );
			}
		}
		
		// Destroys a particle system when calling them isn't necessary
		public void destroy( ParticleSystemData particleSystemData )
		{
			mParticleSystems.Remove( particleSystemData );
			particleSystemData.destroy();
		}

		// Destroys each of the given particle systems
		public void destroy( IEnumerable<ParticleSystemData> particleSystems )
		{
			foreach( var particleSystem in particleSystems )
			{
				destroy( particleSystem );
			}
		}
		
		// Stops a particle system and queues it to be destroyed once it has finished
		public void stop( ParticleSystemData particleSystemData )
		{
			GameObject gameObject = particleSystemData.getGameObject();
			if( gameObject != null )
			{
				gameObject.transform.parent = null;
				mStoppedSystems.Add( particleSystemData );
				particleSystemData.stop();
			}
			mParticleSystems.Remove( particleSystemData );
		}

		// Disables stopped and no-long needed particle effects
		public void stop( IEnumerable<ParticleSystemData> particleSystems )
		{
			foreach( var particleSystem in particleSystems )
			{
				stop( particleSystem );
			}
		}
		
		// Clears the manager
		public void clear()
		{
			if( mParticleSystems.Count > 0 )
			{
				string particleSystemList = string.Empty;
				foreach( var particleSystem in mParticleSystems )
				{
					particleSystemList += particleSystem.getGameObject().name + " ";
				}
				Debug.LogError( "Particle manager should be empty, and we still have: " + particleSystemList );
			}

			for( int i = 0, iCount = mStoppedSystems.Count; i < iCount; ++i )
			{
				mStoppedSystems[i].destroy();
			}

			mStoppedSystems.Clear();
		}
	}
}
