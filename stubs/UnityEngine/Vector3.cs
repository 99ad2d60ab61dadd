// Stand-in for the engine: Vector3 (left-handed: x right, y up, z forward).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3
	{
		const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > kEpsilon ? this / m : zero;
			}
		}

		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
		}

		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Angle in degrees between two directions.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < 1E-15f)
			{
				return 0f;
			}
			return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f)) * Mathf.Rad2Deg;
		}

		// Spherical interpolation of direction, linear of length.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float lenA = a.magnitude, lenB = b.magnitude;
			if (lenA < kEpsilon || lenB < kEpsilon)
			{
				return Lerp(a, b, t);
			}
			Vector3 na = a / lenA, nb = b / lenB;
			float dot = Dot(na, nb);
			if (dot > 1f - kEpsilon)
			{
				return Lerp(a, b, t);
			}
			float angle = (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f));
			Vector3 axis = dot < -1f + kEpsilon ? orthoNormal(na) : Cross(na, nb).normalized;
			return rotate(na, axis, angle * t) * (lenA + (lenB - lenA) * t);
		}

		// Rotates current towards target by at most maxRadiansDelta, changing its length by at most maxMagnitudeDelta.
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float lenA = current.magnitude, lenB = target.magnitude;
			if (lenA > kEpsilon && lenB > kEpsilon)
			{
				Vector3 na = current / lenA, nb = target / lenB;
				float dot = Dot(na, nb);
				if (dot <= 1f - kEpsilon)
				{
					float angle = (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f));
					Vector3 axis = dot < -1f + kEpsilon ? orthoNormal(na) : Cross(na, nb).normalized;
					return rotate(na, axis, Mathf.Min(maxRadiansDelta, angle)) * clampedMove(lenA, lenB, maxMagnitudeDelta);
				}
			}
			Vector3 delta = target - current;
			float distance = delta.magnitude;
			return distance <= maxMagnitudeDelta || distance == 0f ? target : current + delta / distance * maxMagnitudeDelta;
		}

		static float clampedMove(float from, float to, float maxDelta)
		{
			float delta = to - from;
			return delta > 0f ? from + Mathf.Min(delta, maxDelta) : from - Mathf.Min(-delta, maxDelta);
		}

		// Rodrigues' rotation of v about a unit axis.
		static Vector3 rotate(Vector3 v, Vector3 axis, float radians)
		{
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			return v * c + Cross(axis, v) * s + axis * (Dot(axis, v) * (1f - c));
		}

		static Vector3 orthoNormal(Vector3 n)
		{
			if (Math.Abs(n.z) > 0.70710678f)
			{
				float inverseLengthYZ = 1f / Mathf.Sqrt(n.y * n.y + n.z * n.z);
				return new Vector3(0f, -n.z * inverseLengthYZ, n.y * inverseLengthYZ);
			}
			float inverseLengthXY = 1f / Mathf.Sqrt(n.x * n.x + n.y * n.y);
			return new Vector3(-n.y * inverseLengthXY, n.x * inverseLengthXY, 0f);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
