using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	/*! Construction task specified by a BuildPlan. */
	public class BuildTask
	{
		public BuildTask(GameObject gameObject)
		{
			mGameObject = gameObject;

			// Calculate certain cached values, such as extents and position.
			MeshFilter[] meshFilters = gameObject.GetComponentsInChildren<MeshFilter>(true);
			if(meshFilters == null || meshFilters.Length == 0)
			{
				Debug.LogError("Object has no mesh filter: " + gameObject.name);
			}
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			if(renderers == null || renderers.Length == 0)
			{
				Debug.LogError("Object has no renderer filter: " + gameObject.name);
			}
			// Take the largest extents of all meshes.
			for(int i = 0; i < meshFilters.Length; ++i)
			{
				mExtents = Vector3.Max(mExtents, meshFilters[i].mesh.bounds.extents);
			}
			mPosition = renderers[0].bounds.center;
			mPosition.y = 0;
		}

		//! Add a secondary object to this task.
		public void addSecondaryObject(GameObject gameObject)
		{
			mSecondaryObjects.Add(gameObject);
		}

		//! Get the number of extra secondary objects.
		public int getSecondaryObjectCount()
		{
			return mSecondaryObjects.Count;
		}

		//! Get a specified secondary object.
		public GameObject getSecondaryObject(int i)
		{
			return mSecondaryObjects[i];
		}

		//! Get the main GameObject instance.
		public GameObject getGameObject()
		{
			return mGameObject;
		}

		//! Get extents of this object.
		public Vector3 getExtents()
		{
			return mExtents;
		}

		//! Get position of this object.
		public Vector3 getPosition()
		{
			return mPosition;
		}

		//! Determine build direction of this task, keeping the first one suggested.
		public Vector3 getBuildDirection(Vector3 suggestedDirection)
		{
			if(mBuildDirection == Vector3.zero)
			{
				mBuildDirection = suggestedDirection;
			}
			return mBuildDirection;
		}

		//! Additional secondary objects.
		List<GameObject> mSecondaryObjects = new List<GameObject>();
		//! Main GameObject instance.
		GameObject mGameObject;
		//! Largest extents of all meshes.
		Vector3 mExtents;
		//! Position of the object.
		Vector3 mPosition;
		//! Direction from which we're building this task.
		Vector3 mBuildDirection = Vector3.zero;
	}
}
