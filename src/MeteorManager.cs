/*
 * Spawns meteors on a timer or on demand, and drives each one's prefab choice, size, position,
 * velocity, spin and interception roll from a queue of cached integer seeds. The queue holds
 * CachedSeeds entries: spawns consume it from the front and then refill it. It is the only state
 * serialized, so after a load the upcoming meteors come from the saved seeds. Spawned meteors are
 * tracked until remove deletes them or destroy tears them all down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Takes care of spawning meteors.
	public class MeteorManager : Singleton<MeteorManager>
	{
		const float	MeteorFrequency = 5f; // How often a meteor is spawned, in seconds.
		const float MeteorRadius = 700f; // Distance from planet's center within which a meteor is spawned
		const int	CachedSeeds = 30; // How many future seeds are cached, to be able to predict meteors.

		private List<int> mSeeds;
		private List<GameObject> mMeteors;
		private System.Random mSeedRandom;
		private float mTime;
		private int	mIndex;
		private float mMeteorFrequency; // Nominal frequency, adjusted to meteor risk.

		public MeteorManager()
		{
			mSeeds = new List<int>();
			mMeteors = new List<GameObject>();
			mSeedRandom = new System.Random();
			generateSeeds();

			// Half as often on a low risk planet
			mMeteorFrequency = MeteorFrequency;
			if( PlanetManager.getCurrentPlanet().getMeteorRisk() == DisasterRisk.Low )
			{
				mMeteorFrequency *= 2f;
			}
		}

		public void update( float timeStep )
		{
			// A risk of None only stops timed spawns; spawnMeteor can still be called directly.
			if( PlanetManager.getCurrentPlanet().getMeteorRisk() != DisasterRisk.None )
			{
				mTime += timeStep;
				// mTime is reset only inside spawnMeteor, which also covers targeted spawns.
				if( mTime > mMeteorFrequency )
				{
					spawnMeteor( default(Vector3) );
				}
			}
		}

		public void spawnMeteor( [Optional]Vector3 target )
		{
			// Every random draw below comes from the front seed, which is removed only after all
			// draws are done.
			System.Random random = new System.Random( mSeeds[0] );

			++mIndex;

			GameObject[] meteorPrefabs = ResourceList.getInstance().PrefabMeteors;
			// Next excludes its upper bound, so any index from 0 to Length-1 can be chosen.
			GameObject meteor = UnityEngine.Object.Instantiate<GameObject>( meteorPrefabs[random.Next( 0, meteorPrefabs.Length )] );
			Vector3 center = Singleton<TerrainGenerator>.getInstance().getCenter();

			meteor.setLayerRecursive( Constants.LayerMeteor );

			// Randomize size.
			float size = Util.range( random, 0.75f, 1.25f );
			meteor.transform.localScale = new Vector3( size, size, size );

			// Randomize starting position, velocity and angular velocity.
			meteor.name = "Meteor " + mIndex;
			Rigidbody rigidbody = meteor.GetComponent<Rigidbody>();
			// A zero vector means no target, so a target exactly at the origin is treated as
			// untargeted.
			if( target == default(Vector3) )
			{
				// Starts 200 above a random point within ±700 of the terrain center on x and z,
				// then falls at 80 to 100 with up to ±100 sideways drift.
				meteor.transform.position = center + new Vector3( Util.range( random, -MeteorRadius, MeteorRadius ), 200f, Util.range( random, -MeteorRadius, MeteorRadius ) );
				rigidbody.velocity = new Vector3( Util.range( random, -100f, 100f ), -Util.range( random, 80f, 100f ), Util.range( random, -100f, 100f ) );
			}
			else
			{
				// Starts within ±200 of the target on x and z, 200 above it, and flies straight at
				// the target at a speed of 80 to 100.
				meteor.transform.position = target + new Vector3( Util.range( random, -200f, 200f ), 200f, Util.range( random, -200f, 200f ) );
				rigidbody.velocity = ( target - rigidbody.position ).normalized * Util.range( random, 80f, 100f );
			}

			rigidbody.angularVelocity = new Vector3( Util.range( random, -10f, 10f ), Util.range( random, -10f, 10f ), Util.range( random, -10f, 10f ) );
			meteor.transform.localRotation = Quaternion.LookRotation( -rigidbody.velocity.normalized );

			// Targeting meteor
			if( Util.range( random, 0f, 1f ) <= Singleton<Colony>.getInstance().getDisasterInterceptionChance() || Singleton<DebugManager>.getInstance().is100PercentInterceptionChance() )
			{
				Module laser = Module.findLaser( meteor.transform.position );
				if( laser != null )
				{
					laser.setTargetMeteor( meteor );
				}
			}

			mTime = 0;
			mSeeds.RemoveAt( 0 );
			generateSeeds();
			mMeteors.Add( meteor );
		}

		public void remove( GameObject meteor )
		{
			mMeteors.Remove( meteor );
			UnityEngine.Object.Destroy( meteor );
		}

		public void serialize( XmlNode rootNode, string name )
		{
			XmlNode node = Serialization.createNode( rootNode, name );

			Serialization.serializeList<int>( node, "seeds", mSeeds );
		}

		public void deserialize( XmlNode node )
		{
			// Seeds are replaced only when both the node and its seeds child exist; otherwise the
			// generated seeds stay.
			if( node != null && node["seeds"] != null )
			{
				mSeeds = Serialization.deserializeList<int>( node["seeds"] );
			}
		}

		public override void destroy()
		{
			// Destroy all meteors
			foreach( GameObject meteor in mMeteors )
			{
				UnityEngine.Object.Destroy( meteor );
			}
		}
		
		/// <summary>
		/// Tops the queue up to CachedSeeds with new values from the unseeded generator.
		/// </summary>
		private void generateSeeds()
		{
			while( mSeeds.Count < CachedSeeds )
			{
				mSeeds.Add( mSeedRandom.Next() );
			}
		}
	}
}
