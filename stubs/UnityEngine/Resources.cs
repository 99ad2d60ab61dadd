// Stand-in for the engine: Resources.Load. Text comes from the Resources folder beside the program;
// art is a blank placeholder of the right kind (prefabs as Placeholders builds them).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string mText;

		public TextAsset(string text) { mText = text; }

		public string text => mText;
	}

	public static class Resources
	{
		internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
		// Loaded once, as in the engine: repeated loads give the same object.
		internal static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (sLoaded.TryGetValue(path, out Object loaded) && loaded != null) return loaded;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			foreach (string extension in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(Folder, path + extension);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset(File.ReadAllText(file));
					asset.name = name;
					return sLoaded[path] = asset;
				}
			}
			if (Placeholders.has(path)) return Placeholders.prefab(path, name);
			// Text folders (Strings, Xml, Text) have no blanks: a missing file is null, as in the engine.
			switch (path.Substring(0, Math.Max(0, path.IndexOf('/'))))
			{
				case "Prefabs": return Placeholders.prefab(path, name);
				case "Textures": return sLoaded[path] = Placeholders.blank(typeof(Texture2D), name, 0);
				case "Materials": return sLoaded[path] = Placeholders.blank(typeof(Material), name, 0);
				case "Shaders": return sLoaded[path] = Placeholders.blank(typeof(Shader), name, 0);
				case "Audio": case "Sounds": case "Music": return sLoaded[path] = Placeholders.blank(typeof(AudioClip), name, 0);
				case "Fonts": return sLoaded[path] = Placeholders.blank(typeof(Font), name, 0);
				case "Meshes": case "Models": return sLoaded[path] = Placeholders.blank(typeof(Mesh), name, 0);
				case "Animations": return sLoaded[path] = Placeholders.blank(typeof(AnimationClip), name, 0);
				default: return null;
			}
		}
	}
}
