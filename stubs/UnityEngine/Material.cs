// Stand-in for the engine: shaders and materials keep the values they are given and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	// Property values by id. A copy shares the other's values until either of them writes.
	internal sealed class ShaderValues
	{
		Dictionary<int, object> mValues = new Dictionary<int, object>();
		object mOwner;

		internal void copyFrom(ShaderValues other) { mValues = other.mValues; mOwner = other.mOwner = null; }
		internal void clear() { mValues = new Dictionary<int, object>(); mOwner = this; }
		internal bool has(int id) => mValues.ContainsKey(id);
		internal object get(int id) => mValues.TryGetValue(id, out object value) ? value : null;
		internal void set(int id, object value)
		{
			if (mOwner != this) { mValues = new Dictionary<int, object>(mValues); mOwner = this; }
			mValues[id] = value;
		}

		internal Color getColor(int id)
		{
			object v = get(id);
			if (v is Vector4 w) return new Color(w.x, w.y, w.z, w.w);
			return v is Color c ? c : new Color(0f, 0f, 0f, 0f);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> sIds = new Dictionary<string, int>();
		static readonly ShaderValues sGlobals = new ShaderValues();

		public Shader() { }

		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		// Ids are handed out in order of first use, so they stay stable for the whole run.
		public static int PropertyToID(string name)
		{
			lock (sIds)
			{
				if (!sIds.TryGetValue(name, out int id))
				{
					id = sIds.Count + 1;
					sIds[name] = id;
				}
				return id;
			}
		}

		public static void SetGlobalColor(int nameID, Color value) { sGlobals.set(nameID, value); }
		public static void SetGlobalVector(int nameID, Vector4 value) { sGlobals.set(nameID, value); }
		public static void SetGlobalTexture(int nameID, Texture value) { sGlobals.set(nameID, value); }
	}

	public class Material : Object
	{
		ShaderValues mValues = new ShaderValues();
		// The renderer whose .material made this copy: that renderer hands it out again as its own.
		internal Renderer mInstanceOf;

		public Material() { }
		internal Material(Material source)
		{
			name = source.name;
			mValues.copyFrom(source.mValues);
		}

		// A material has the properties that were given to it (its shader's defaults are unknown here).
		public bool HasProperty(int nameID) => mValues.has(nameID);

		public void SetColor(int nameID, Color value) { mValues.set(nameID, value); }
		public Color GetColor(int nameID) => mValues.getColor(nameID);

		public void SetVector(int nameID, Vector4 value) { mValues.set(nameID, value); }

		public void SetFloat(int nameID, float value) { mValues.set(nameID, value); }

		public void SetTexture(int nameID, Texture value) { mValues.set(nameID, value); }
		public Texture GetTexture(int nameID) => mValues.get(nameID) as Texture;

		// Scale and offset of a texture are kept as the engine's "<name>_ST" vector (scale xy, offset zw).
		static int stId(int nameID) => -nameID;
		Vector4 getST(int nameID) => mValues.get(stId(nameID)) is Vector4 v ? v : new Vector4(1f, 1f, 0f, 0f);
		void SetTextureScale(int nameID, Vector2 value) { Vector4 st = getST(nameID); mValues.set(stId(nameID), new Vector4(value.x, value.y, st.z, st.w)); }
		public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
		Vector2 GetTextureScale(int nameID) { Vector4 st = getST(nameID); return new Vector2(st.x, st.y); }
		void SetTextureOffset(int nameID, Vector2 value) { Vector4 st = getST(nameID); mValues.set(stId(nameID), new Vector4(st.x, st.y, value.x, value.y)); }
		Vector2 GetTextureOffset(int nameID) { Vector4 st = getST(nameID); return new Vector2(st.z, st.w); }

		static int MainTex => Shader.PropertyToID("_MainTex");
		public Color color { get => GetColor(Shader.PropertyToID("_Color")); set => SetColor(Shader.PropertyToID("_Color"), value); }
		public Texture mainTexture { get => GetTexture(MainTex); set => SetTexture(MainTex, value); }
		public Vector2 mainTextureScale { get => GetTextureScale(MainTex); set => SetTextureScale(MainTex, value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset(MainTex); set => SetTextureOffset(MainTex, value); }
	}

	public sealed class MaterialPropertyBlock
	{
		internal ShaderValues mValues = new ShaderValues();

		public void Clear() { mValues.clear(); }
		public void SetColor(int nameID, Color value) { mValues.set(nameID, value); }
		public void SetFloat(int nameID, float value) { mValues.set(nameID, value); }
		public void SetVector(int nameID, Vector4 value) { mValues.set(nameID, value); }
	}
}
