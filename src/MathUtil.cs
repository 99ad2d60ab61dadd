/*
 * Float constants and Vector3 helpers. Every helper except randFlatVector is an extension method
 * that works on each component separately and returns a new vector.
 */
using UnityEngine;

public static class MathUtil
{
	public const float Pi = 3.1415927f;
	public const float HalfPi = 1.5707964f;
	public const float TwoPi = 6.2831855f;

	/// <summary>
	/// These are cosines of the angle in degrees given in each name, for example Cos45 ≈ 0.7071.
	/// </summary>
	public const float Cos1 = 0.9998476f;
	public const float Cos5 = 0.9961946f;
	public const float Cos10 = 0.9848077f;
	public const float Cos20 = 0.9396926f;
	public const float Cos30 = 0.8660254f;
	public const float Cos40 = 0.76604444f;
	public const float Cos45 = 0.70710677f;

	public const float Sqrt2 = 1.4142135f;

	public static Vector3 randFlatVector( float range )
	{
		// The float overload of Random.Range includes both ends, and y is always 0.
		return new Vector3( Random.Range( -range, range ), 0.0f, Random.Range( -range, range ) );
	}

	public static Vector3 flatDirection( this Vector3 direction )
	{
		var flatVec = new Vector3( direction.x, 0.0f, direction.z );
		// If x and z are both zero, Unity's normalized returns the zero vector.
		return flatVec.normalized;
	}

	public static Vector3 Rounded( this Vector3 v )
	{
		// Mathf.Round sends a value ending in .5 to the even neighbour, so 2.5 becomes 2.
		return new Vector3( Mathf.Round( v.x ), Mathf.Round( v.y ), Mathf.Round( v.z ) );
	}

	public static Vector3 Sign( this Vector3 v )
	{
		// Mathf.Sign returns 1 for zero, so a zero component becomes 1, not 0.
		return new Vector3( Mathf.Sign( v.x ), Mathf.Sign( v.y ), Mathf.Sign( v.z ) );
	}

	public static Vector3 Floor( this Vector3 v )
	{
		return new Vector3( Mathf.Floor( v.x ), Mathf.Floor( v.y ), Mathf.Floor( v.z ) );
	}
}
