/*
 * A movement goal made of a position and a location, optionally tied to a selectable and an exact
 * facing. Characters test arrival with isReached, which compares distance on the ground plane
 * against the radius plus a displacement allowance. When a rotation is set, it also requires
 * facing within 5 degrees.
 */
using UnityEngine;

namespace Planetbase
{
	public class Target
	{
		public const int FlagIgnoreLocks = 1 << 0;
		public const float DefaultRadius = 0.25f;

		/// <summary>
		/// Copies the selectable's position at construction; later moves are not tracked, except
		/// that a Character target is also tested against its live position in isReached.
		/// </summary>
		public Target(Selectable selectable)
		{
			mPosition = selectable.getPosition();
			mLocation = selectable.getLocation();
			mSelectable = selectable;
		}
		
		public Target(Vector3 position, Location location)
		{
			mPosition = position;
			mLocation = location;
			mSelectable = null;
		}
		
		public Target(Selectable selectable, Vector3 position, Quaternion rotation)
		{
			mPosition = position;
			mLocation = selectable.getLocation();
			mRotation = rotation;
			mSelectable = selectable;
		}
		
		public Target(Selectable selectable, Vector3 position)
		{
			mPosition = position;
			mLocation = selectable.getLocation();
			mSelectable = selectable;
		}
		
		public Target(Selectable selectable, float radius)
		{
			mPosition = selectable.getPosition();
			mLocation = selectable.getLocation();
			mSelectable = selectable;
			mRadius = radius;
		}
		
		public Location getLocation()
		{
			return mLocation;
		}
		
		public Vector3 getPosition()
		{
			return mPosition;
		}
		
		/// <summary>
		/// Null unless the constructor that takes a rotation was used.
		/// </summary>
		public Quaternion? getRotation()
		{
			return mRotation;
		}
		
		public Selectable getSelectable()
		{
			return mSelectable;
		}
		
		public void setPosition(Vector3 position)
		{
			mPosition = position;
		}
		
		public void setRadius(float radius)
		{
			mRadius = radius;
		}
		
		public float getRadius()
		{
			return mRadius;
		}
		
		public bool isReached(Vector3 position, Quaternion rotation, float displacement)
		{
			// E.g. radius 0.25 and displacement 0.1 accept any point within 0.35 units.
			float reachedRadius = mRadius + displacement;
			Character character = mSelectable as Character;
			// A character target counts as reached near its current position, before any rotation
			// check.
			if(character != null)
			{
				Vector3 characterPosition = character.getPosition();
				if(isReached(position, characterPosition, reachedRadius))
				{
					return true;
				}
			}
			// A set rotation more than 5 degrees off blocks arrival even inside the radius.
			if(mRotation != null && Quaternion.Angle(((Quaternion)mRotation), rotation) > 5.0f)
			{
				return false;
			}
			return isReached(mPosition, position, reachedRadius);
		}
		
		private static bool isReached(Vector3 positionA, Vector3 positionB, float radius)
		{
			// Different elevation is ignored
			positionA.y = 0.0f;
			positionB.y = 0.0f;
			// Compares squared values to avoid a square root; offsets of 3 and 4 give 25, which
			// radius 5 accepts.
			return (positionB - positionA).sqrMagnitude <= radius * radius;
		}
		
		public string getDescription()
		{
			string description = string.Empty;
			if(mSelectable != null)
			{
				description = "(" + mSelectable.getName() + " - " + mPosition + ")";
			}
			else
			{
				description = "(" + mPosition + ")";
			}
			// FlagIgnoreLocks appears in the description as "ExcludeSelectableNodes".
			if(hasFlag(FlagIgnoreLocks))
			{
				description += " ExcludeSelectableNodes";
			}
			return description;
		}
		
		public override string ToString()
		{
			return getDescription();
		}
		
		public void setFlag(int flag)
		{
			mFlags |= flag;
		}
		
		public bool hasFlag(int flag)
		{
			return ((mFlags & flag) != 0);
		}

		private int mFlags;
		private Location mLocation;
		private Vector3 mPosition;
		private Quaternion? mRotation;
		private Selectable mSelectable;
		/// <summary>
		/// Constructors that take no radius keep 0.25.
		/// </summary>
		private float mRadius = DefaultRadius;
	}
}
