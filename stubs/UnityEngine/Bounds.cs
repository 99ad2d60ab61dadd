// Stand-in for the engine: Bounds, an axis-aligned box given by its center and half size.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 mCenter;
		Vector3 mExtents;

		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } }
		public Vector3 max { get { return mCenter + mExtents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			mExtents = (max - min) * 0.5f;
			mCenter = min + mExtents;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
				new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
		}

		// Grows each side of the box by amount / 2.
		public void Expand(float amount) { mExtents += Vector3.one * (amount * 0.5f); }

		// Slab test. distance is where the ray enters the box: negative when its origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; ++axis)
			{
				float o = ray.origin[axis], d = ray.direction[axis], c = mCenter[axis], e = Math.Abs(mExtents[axis]);
				if (Math.Abs(d) < 1E-06f)
				{
					if (o < c - e || o > c + e)
					{
						return false;
					}
					continue;
				}
				float t0 = (c - e - o) / d, t1 = (c + e - o) / d;
				if (t0 > t1)
				{
					float swap = t0;
					t0 = t1;
					t1 = swap;
				}
				tMin = Math.Max(tMin, t0);
				tMax = Math.Min(tMax, t1);
				if (tMin > tMax)
				{
					return false;
				}
			}
			if (tMax < 0f)
			{
				return false;
			}
			distance = tMin;
			return true;
		}

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", mCenter, mExtents); }
	}
}
