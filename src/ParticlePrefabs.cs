using UnityEngine;

namespace Planetbase
{
	/*! Particle prefab collection. */
	[System.Serializable]
	public class ParticlePrefabs
	{
		//! Sand and dust flying through air.
		public GameObject Sandstorm;
		//! Sparks.
		public GameObject Sparks;
		//! Smaller sparks.
		public GameObject SparksSmall;
		//! Gun effect.
		public GameObject Gun;
		//! Ship engine thrust.
		public GameObject Engine;
		//! Colony ship engine thrust.
		public GameObject ColonyEngine;
		//! Smaller colony ship engine thrust.
		public GameObject ColonyEngineSmall;
		//! Meteor flame trail.
		public GameObject MeteorFlame;
		//! Meteor smoke trail.
		public GameObject MeteorSmoke;
	}
}
