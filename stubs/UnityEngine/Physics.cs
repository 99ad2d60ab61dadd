// Stand-in for the engine: plain physics. Queries test the enabled colliders on active objects: a
// terrain collider by its heights, the others by their boxes (a sphere collider as a sphere).
// Rigid bodies fly on their velocity under gravity; nothing collides or bounces.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> SphereCast(new Ray(origin, direction), 0f, out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		// The closest hit of a sphere swept along the ray (a ray is a sphere of radius 0).
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			foreach (RaycastHit hit in cast(ray, radius, maxDistance, layerMask, false))
			{
				if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
			}
			return found;
		}
		// As in the engine, colliders the sphere overlaps at the start are hit at distance 0, point zero.
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> cast(ray, radius, maxDistance, layerMask, true).ToArray();
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask);

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider collider in colliders(layerMask))
			{
				if (collider.overlapsSphere(position, radius)) return true;
			}
			return false;
		}

		static List<Collider> colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0)
				{
					list.Add(collider);
				}
			}
			return list;
		}

		static List<RaycastHit> cast(Ray ray, float radius, float maxDistance, int layerMask, bool withStartOverlaps)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 direction = ray.direction.normalized;
			if (direction == Vector3.zero) return hits;
			Ray unitRay = new Ray(ray.origin, direction);
			foreach (Collider collider in colliders(layerMask))
			{
				if (collider.cast(unitRay, radius, maxDistance, out RaycastHit hit, out bool startInside))
				{
					hit.collider = collider;
					hits.Add(hit);
				}
				else if (startInside && withStartOverlaps)
				{
					hits.Add(new RaycastHit { point = Vector3.zero, normal = -direction, distance = 0f, collider = collider });
				}
			}
			return hits;
		}

		// Ray against a box in the transform's local space; a sphere cast first against the box grown by
		// radius, then to where the sphere touches the box itself. The ray's direction has length 1.
		internal static bool castBox(Transform transform, Bounds box, Ray ray, float radius, float maxDistance, out RaycastHit hit, out bool startInside)
		{
			hit = default;
			startInside = false;
			Vector3 scale = transform.lossyScale;
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			Vector3 grow = new Vector3(growBy(radius, scale.x), growBy(radius, scale.y), growBy(radius, scale.z));
			Vector3 min = box.min - grow, max = box.max + grow;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; ++i)
			{
				if (Mathf.Abs(direction[i]) < 1e-12f)
				{
					if (origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				float t0 = (min[i] - origin[i]) / direction[i], t1 = (max[i] - origin[i]) / direction[i];
				if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
				if (t0 > tEnter) { tEnter = t0; axis = i; }
				if (t1 < tExit) tExit = t1;
			}
			if (tEnter > tExit || tExit < 0f) return false;
			if (radius > 0f) return sweepSphere(transform, box, ray, radius, tEnter, Mathf.Min(tExit, maxDistance), out hit, out startInside);
			if (tEnter < 0f) { startInside = true; return false; }
			if (tEnter > maxDistance || axis < 0) return false;
			Vector3 localNormal = Vector3.zero;
			localNormal[axis] = direction[axis] > 0f ? -1f : 1f;
			Vector3 normal = (transform.rotation * new Vector3(localNormal.x / nonZero(scale.x), localNormal.y / nonZero(scale.y), localNormal.z / nonZero(scale.z))).normalized;
			hit.distance = tEnter;
			hit.normal = normal;
			hit.point = ray.GetPoint(tEnter) - normal * radius;
			return true;
		}
		static float nonZero(float v) => Mathf.Abs(v) < 1e-12f ? 1e-12f : v;
		static float growBy(float radius, float scale) => radius / Mathf.Max(Mathf.Abs(scale), 1e-6f);

		// The grown box reaches further than the sphere at its edges and corners. Within the span the ray
		// spends in it, the sphere's distance to the box falls, then rises: find its lowest point, then the
		// first moment before it that the distance is down to the radius.
		static bool sweepSphere(Transform transform, Bounds box, Ray ray, float radius, float tEnter, float tEnd, out RaycastHit hit, out bool startInside)
		{
			hit = default;
			startInside = false;
			float from = Mathf.Max(tEnter, 0f);
			if (from > tEnd) return false;
			float t = from;
			if (distanceToBox(transform, box, ray.GetPoint(from)) > radius)
			{
				float a = from, b = tEnd;
				for (int i = 0; i < 40; ++i)
				{
					float m1 = a + (b - a) / 3f, m2 = b - (b - a) / 3f;
					if (distanceToBox(transform, box, ray.GetPoint(m1)) < distanceToBox(transform, box, ray.GetPoint(m2))) b = m2;
					else a = m1;
				}
				if (distanceToBox(transform, box, ray.GetPoint(a)) > radius) return false;
				b = a;
				a = from;
				for (int i = 0; i < 40; ++i)
				{
					float m = (a + b) * 0.5f;
					if (distanceToBox(transform, box, ray.GetPoint(m)) > radius) a = m;
					else b = m;
				}
				t = b;
			}
			else if (tEnter < 0f)
			{
				startInside = true;
				return false;
			}
			Vector3 centre = ray.GetPoint(t), closest = closestOnBox(transform, box, centre);
			hit.distance = t;
			hit.normal = (centre - closest).sqrMagnitude > 1e-12f ? (centre - closest).normalized : -ray.direction;
			hit.point = closest;
			return true;
		}

		static Vector3 closestOnBox(Transform transform, Bounds box, Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			return transform.TransformPoint(Vector3.Min(Vector3.Max(local, box.min), box.max));
		}
		static float distanceToBox(Transform transform, Bounds box, Vector3 position) => (closestOnBox(transform, box, position) - position).magnitude;

		// The world box around a local box taken through the transform.
		internal static Bounds toWorld(Transform transform, Bounds local)
		{
			Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; ++i)
			{
				Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1));
				world.Encapsulate(transform.TransformPoint(corner));
			}
			return world;
		}

		// Whether the point of the local box closest to the sphere's centre lies within its radius.
		internal static bool boxOverlapsSphere(Transform transform, Bounds box, Vector3 position, float radius)
			=> distanceToBox(transform, box, position) <= radius;
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] bool mIsTrigger;

		public bool enabled { get => mEnabled; set => mEnabled = value; }
		public bool isTrigger { get => mIsTrigger; set => mIsTrigger = value; }
		/// <summary>
		/// Unity gives an empty box when the collider is disabled or its object is inactive. This
		/// stub gives the transformed box regardless, and a collider with no shape gives an empty
		/// box at the object's position.
		/// </summary>
		public Bounds bounds => localBox().HasValue ? Physics.toWorld(transform, localBox().Value) : new Bounds(transform.position, Vector3.zero);

		// The collider's box in its transform's space (null when it has no shape).
		internal abstract Bounds? localBox();
		internal virtual bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit, out bool startInside)
		{
			hit = default;
			startInside = false;
			Bounds? box = localBox();
			return box.HasValue && Physics.castBox(transform, box.Value, ray, radius, maxDistance, out hit, out startInside);
		}
		internal virtual bool overlapsSphere(Vector3 position, float radius)
		{
			Bounds? box = localBox();
			return box.HasValue && Physics.boxOverlapsSphere(transform, box.Value, position, radius);
		}
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 mCenter;
		[SerializeField] Vector3 mSize = Vector3.one;
		public Vector3 center { get => mCenter; set => mCenter = value; }
		public Vector3 size { get => mSize; set => mSize = value; }
		internal override Bounds? localBox() => new Bounds(mCenter, new Vector3(Mathf.Abs(mSize.x), Mathf.Abs(mSize.y), Mathf.Abs(mSize.z)));
	}

	public sealed class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 mCenter;
		[SerializeField] float mRadius = 0.5f;
		[SerializeField] float mHeight = 2f;
		[SerializeField] int mDirection = 1;
		public Vector3 center { get => mCenter; set => mCenter = value; }
		public float radius { get => mRadius; set => mRadius = value; }
		public float height { get => mHeight; set => mHeight = value; }
		/// <summary>
		/// Queries test this capsule as the box around it, so a ray passing just by its rounded
		/// ends hits here. Unity tests the true capsule, so there it misses.
		/// </summary>
		internal override Bounds? localBox()
		{
			Vector3 size = Vector3.one * (2f * mRadius);
			size[mDirection] = Mathf.Max(mHeight, 2f * mRadius);
			return new Bounds(mCenter, size);
		}
	}

	public sealed class MeshCollider : Collider
	{
		[SerializeField] Mesh mSharedMesh;
		public Mesh sharedMesh { get => mSharedMesh; set => mSharedMesh = value; }
		/// <summary>
		/// Queries test only the mesh's bounding box here, unlike Unity, which tests the mesh's
		/// triangles. With no mesh on this collider or its MeshFilter, the collider has no shape
		/// and nothing hits it.
		/// </summary>
		internal override Bounds? localBox()
		{
			Mesh mesh = mSharedMesh;
			if (mesh == null)
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				mesh = filter != null ? filter.sharedMesh : null;
			}
			return mesh != null ? mesh.bounds : (Bounds?)null;
		}
	}

	public sealed class Rigidbody : Component
	{
		[SerializeField] Vector3 mVelocity;
		[SerializeField] Vector3 mAngularVelocity;
		[SerializeField] bool mIsKinematic;
		[SerializeField] bool mUseGravity = true;
		const float MaxAngularVelocity = 7f;

		public Vector3 velocity { get => mVelocity; set => mVelocity = value; }
		public Vector3 angularVelocity { get => mAngularVelocity; set => mAngularVelocity = value; }
		public bool isKinematic { get => mIsKinematic; set => mIsKinematic = value; }
		public Vector3 position { get => transform.position; set => transform.position = value; }

		/// <summary>
		/// No drag is applied, so a body's speed changes only by gravity and its spin never decays.
		/// Unity's default angular drag of 0.05 slows rotation.
		/// </summary>
		void FixedUpdate()
		{
			if (mIsKinematic) return;
			float dt = Time.fixedDeltaTime;
			if (mUseGravity) mVelocity += Physics.Gravity * dt;
			transform.position += mVelocity * dt;
			if (mAngularVelocity.magnitude > MaxAngularVelocity) mAngularVelocity = mAngularVelocity.normalized * MaxAngularVelocity;
			float angle = mAngularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, mAngularVelocity.normalized) * transform.rotation;
		}
	}
}
