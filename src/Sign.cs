/*
 * Wraps one warning sprite attached to a game object and tinted by a severity level. The
 * constructor creates the sprite through SpriteManager, setSeverity recolours it, setActive shows
 * or hides it, and destroy removes it; after destroy, the calls that check the sprite do nothing.
 * isMoreImportantThan ranks signs first by severity, then by sign type.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace Planetbase
{
	// Simple sprite added to some Selectable object.
	public class Sign
	{
		public enum Severity
		{
			Low,
			High,
			Critical
		}

		/// <summary>
		/// Indexed by the Severity value cast to int, so this colour order must match the enum
		/// order Low, High, Critical.
		/// </summary>
		public static readonly Color[] SeverityColors = new Color[]
		{
			new Color32( 255, 195, 0, 255 ),
			new Color32( 255, 127, 0, 255 ),
			new Color32( 235, 27, 36, 255 )
		};


		// Constructor
		// ===========

		public Sign( Selectable parentSelectable, GameObject parentObject, SignType signId, Severity severity,
			Texture2D texture = null )
		{
			if( texture == null )
			{
				texture = Singleton<SignManager>.getInstance().getTexture( signId );
			}

			mSignType = signId;
			mSeverity = severity;

			float positionY = parentSelectable == null ? 0f : parentSelectable.getSignYOffset();
			float size = parentSelectable == null ? 1.0f : parentSelectable.getSignSize();

			mSprite = SpriteManager.add( texture, size, positionY, SeverityColors[(int)severity], parentObject );
		}

		public Severity getSeverity()
		{
			return mSeverity;
		}

		public GameObject getSprite()
		{
			return mSprite;
		}

		public void setSeverity( Severity severity )
		{
			// Recolours only when the severity actually changes; once the sprite is destroyed the
			// stored severity is no longer updated either.
			if( mSprite != null &&
			    severity != mSeverity )
			{
				mSeverity = severity;

				mSprite.setColor( SeverityColors[(int)severity] );
			}
		}

		public void destroy()
		{
			SpriteManager.remove( mSprite );
			mSprite = null;
		}


		// setActive()
		// ===========

		public void setActive( bool active )
		{
			if( mSprite != null &&
			    active != mSprite.activeSelf )
			{
				mSprite.SetActive( active );
			}
		}


		// getSignType()
		// =============

		public SignType getSignType()
		{
			return mSignType;
		}


		// isMoreImportantThan()
		// =====================

		public bool isMoreImportantThan( Sign sign )
		{
			// Example: a High sign beats any Low sign; two Critical signs are ordered by their
			// SignType enum values, and two equal signs each return false against the other.
			return mSeverity > sign.mSeverity ||
					( mSeverity == sign.getSeverity() &&
					mSignType > sign.mSignType );
		}


		private GameObject mSprite;
		private Severity mSeverity;
		private SignType mSignType;
	}
}
