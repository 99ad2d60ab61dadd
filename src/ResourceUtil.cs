/*
 * Static helpers that load assets from Unity Resources by path and log an error naming the type
 * and path when loading yields null. The icon helpers prefix Textures/Icons/ and tint through
 * Util.applyColor.
 */
using UnityEngine;

namespace Planetbase
{
	// Utility class for loading resources from the sub-folders of Resources folder.
	public class ResourceUtil
	{
		public static T load<T>(string path)
		{
			// An asset of another type makes this cast throw rather than return null.
			T item = (T)(object)Resources.Load(path);

			if ((object)item == null)
			{
				Debug.LogError("Could not load " + typeof(T).Name + ": " + path);
			}

			return item;
		}

		public static GameObject loadPrefab(string path)
		{
			GameObject gameObject = load<GameObject>(path);
			if (gameObject == null)
			{
				Debug.LogWarning("Could not load prefab: " + path);
			}

			return gameObject;
		}

		public static Texture2D loadIcon(string path)
		{
			return load<Texture2D>("Textures/Icons/" + path);
		}

		public static bool iconExists(string path)
		{
			// Tests existence without the error log that load writes on a miss.
			return Resources.Load("Textures/Icons/" + path) != null;
		}

		public static Texture2D loadIconColor(string path)
		{
			string iconPath = "Textures/Icons/" + path;
			Texture2D texture = load<Texture2D>(iconPath);
			if (texture == null)
			{
				Debug.LogWarning("Could not load icon: " + iconPath);
			}

			texture = Util.applyColor(texture);

			return texture;
		}

		public static Texture2D loadIconColor(string path, Color color)
		{
			Texture2D texture = load<Texture2D>("Textures/Icons/" + path);
			texture = Util.applyColor(texture, color);

			return texture;
		}
	}
}
