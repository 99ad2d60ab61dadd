/*
 * Stores one material reference on a game object; the selection code uses it to keep a renderer's
 * original material while the outline copy is shown.
 */
using UnityEngine;

namespace Planetbase
{
	// Custom component class that can be used to store meta data about a material.
	public class MaterialComponent : MonoBehaviour
	{
		public void setMaterial( Material material )
		{
			mMaterial = material;
		}

		public Material getMaterial()
		{
			return mMaterial;
		}

		private Material mMaterial;
	}
}
