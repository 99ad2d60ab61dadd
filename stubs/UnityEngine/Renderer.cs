// Stand-in for the engine: renderers keep their materials and settings and draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Off and On keep the engine's values 0 and 1, but the engine's enum also has TwoSided and
	/// ShadowsOnly, which this stub leaves out.
	/// </summary>
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] Material mMaterial;
		[SerializeField] ShadowCastingMode mShadowCastingMode = ShadowCastingMode.On;
		[SerializeField] bool mReceiveShadows = true;
		ShaderValues mBlock = new ShaderValues();

		public bool enabled { get => mEnabled; set => mEnabled = value; }
		public ShadowCastingMode shadowCastingMode { get => mShadowCastingMode; set => mShadowCastingMode = value; }
		public bool receiveShadows { get => mReceiveShadows; set => mReceiveShadows = value; }

		public Material sharedMaterial { get => mMaterial; set => mMaterial = value; }

		// As in the engine: the first read makes a copy of the shared material that only this renderer uses.
		public Material material
		{
			get
			{
				if (mMaterial != null && mMaterial.mInstanceOf != this)
				{
					Material source = mMaterial;
					mMaterial = new Material(source);
					mMaterial.name = source.name + " (Instance)";
					mMaterial.mInstanceOf = this;
				}
				return mMaterial;
			}
			set => mMaterial = value;
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.mValues.copyFrom(mBlock); }
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			mBlock = new ShaderValues();
			if (properties != null) mBlock.copyFrom(properties.mValues);
		}

		// World-space box: the mesh's box through the transform, or a unit box at the transform.
		internal virtual Bounds? localBounds()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : (Bounds?)null;
		}
		internal virtual Bounds worldBounds()
		{
			Bounds? local = localBounds();
			return local.HasValue ? Physics.toWorld(transform, local.Value) : new Bounds(transform.position, Vector3.one);
		}
		public Bounds bounds => worldBounds();

		// Seen by some enabled camera: a corner or the centre of its box lies inside the camera's view.
		public bool isVisible
		{
			get
			{
				// The test runs on every read against the camera views, while the engine's flag
				// reflects culling during the last rendered frame. A box that fills the view with
				// no corner and no centre inside it reads as not visible here.
				if (!mEnabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (!camera.enabled || !camera.gameObject.activeInHierarchy || (camera.cullingMask & (1 << gameObject.layer)) == 0) continue;
					for (int i = 0; i < 9; ++i)
					{
						Vector3 p = i == 8 ? b.center : b.center + Vector3.Scale(b.extents, new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1));
						Vector3 v = camera.WorldToViewportPoint(p);
						if (v.z >= camera.nearClipPlane && v.z <= camera.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
					}
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh mSharedMesh;
		public Mesh sharedMesh { get => mSharedMesh; set => mSharedMesh = value; }
		internal override Bounds? localBounds() => mSharedMesh != null ? mSharedMesh.bounds : (Bounds?)null;
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] mPositions = new Vector3[2];
		[SerializeField] float mStartWidth = 1f, mEndWidth = 1f;
		[SerializeField] Color mStartColor = Color.white, mEndColor = Color.white;
		[SerializeField] bool mUseWorldSpace = true;

		public bool useWorldSpace { get => mUseWorldSpace; set => mUseWorldSpace = value; }
		public void SetWidth(float start, float end) { mStartWidth = start; mEndWidth = end; }
		public void SetColors(Color start, Color end) { mStartColor = start; mEndColor = end; }
		public void SetVertexCount(int count)
		{
			Vector3[] positions = new Vector3[count];
			System.Array.Copy(mPositions, positions, System.Math.Min(count, mPositions.Length));
			mPositions = positions;
		}
		// Arrays are replaced, never changed in place, so a copied renderer keeps its own points.
		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] positions = (Vector3[])mPositions.Clone();
			positions[index] = position;
			mPositions = positions;
		}

		internal override Bounds? localBounds()
		{
			if (mPositions.Length == 0) return null;
			Bounds b = new Bounds(mPositions[0], Vector3.zero);
			foreach (Vector3 p in mPositions) b.Encapsulate(p);
			b.Expand(Mathf.Max(mStartWidth, mEndWidth));
			return b;
		}
		internal override Bounds worldBounds() => mUseWorldSpace && mPositions.Length > 0 ? localBounds().Value : base.worldBounds();
	}

	public class TextMesh : Component
	{
		[SerializeField] string mText = "";
		[SerializeField] int mFontSize;
		public string text { get => mText; set => mText = value; }
		public int fontSize { get => mFontSize; set => mFontSize = value; }
	}

	/// <summary>
	/// Only ExponentialSquared is defined here, with the engine's number 3. The engine also has
	/// Linear (1) and Exponential (2).
	/// </summary>
	public enum FogMode { ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static Color fogColor { get; set; } = Color.gray;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class GL
	{
		// Nothing is drawn, so there is no buffer to clear.
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
	}
}
