/*
 * Creates camera-facing textured quads parented to a game object and tracks them in a static set
 * so each can later be removed and destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Handles creation of billboards (sprites) on quads.
	public class SpriteManager
	{
		private static HashSet<GameObject> mSprites = new HashSet<GameObject>();

		public static GameObject add(Texture2D texture, float size, float yOffset, Color color, GameObject parentObject)
		{
			GameObject sprite = GameObject.CreatePrimitive(PrimitiveType.Quad);
			// Removing the quad's default collider keeps sprites out of physics and raycasts.
			Object.Destroy(sprite.GetComponent<Collider>());
			sprite.name = "Sprite";
			sprite.tag = "Sprite";
			sprite.transform.forward = CameraManager.getInstance().getDirection();
			// With false the local transform is kept, so the camera-facing rotation set above
			// becomes relative to the parent.
			sprite.transform.SetParent(parentObject.transform, false);
			
			var renderer = sprite.GetComponent<Renderer>();
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.receiveShadows = false;

			renderer.material = ResourceList.getInstance().Materials.Sprite;
			renderer.material.SetColor(ShaderProperty.MainColor, color);
			renderer.material.SetTexture(ShaderProperty.MainTex, texture);
			renderer.material.SetFloat(ShaderProperty.Scale, size);
			renderer.material.SetFloat(ShaderProperty.YOffset, yOffset);
			mSprites.Add(sprite);

			return sprite;
		}

		public static void remove(GameObject sprite)
		{
			mSprites.Remove(sprite);
			Object.Destroy(sprite);
		}

		public static void destroyAll()
		{
			// Only forgets the tracked sprites; the game objects are not destroyed here.
			mSprites.Clear();
		}
	}
}
