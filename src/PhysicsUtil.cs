/*
 * Finds the ground under a point by casting a ray straight down from 75 units above it for 200
 * units, so it finds surfaces from 75 above the point to 125 below it.
 */
using UnityEngine;

namespace Planetbase
{
	public class PhysicsUtil
	{
		private const float FloorCastHeight = 75.0f;
		private const float FloorCastDistance = 200.0f;

		public static bool findFloor(Vector3 position, out Vector3 terrainPosition, out Vector3 normal, int layerMask = Constants.LayerMaskTerrain)
		{
			RaycastHit hitInfo;

			bool found = false;
			if (Physics.Raycast(position + Vector3.up * FloorCastHeight, Vector3.down, out hitInfo, FloorCastDistance, layerMask))
			{
				terrainPosition = hitInfo.point;
				normal = hitInfo.normal;
				found = true;
			}
			else
			{
				// On a miss, the input point and an up normal are returned, so callers still get
				// usable values when the result is false.
				terrainPosition = position;
				normal = Vector3.up;
			}

			return found;
		}
		public static bool findFloor(Vector3 position, out Vector3 terrainPosition, int layerMask = Constants.LayerMaskTerrain)
		{
			Vector3 normal;
			return findFloor(position, out terrainPosition, out normal, layerMask);
		}
	}
}
