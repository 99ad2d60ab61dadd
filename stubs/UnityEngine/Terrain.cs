// Stand-in for the engine: terrains keep their heights, textures and details and draw nothing; heights
// are sampled (bilinearly) for queries and for the terrain collider.
namespace UnityEngine
{
	/// <summary>
	/// The engine's enum also has GrassBillboard = 0, so a field of this type left at zero has no
	/// named value in this stub.
	/// </summary>
	public enum DetailRenderMode { VertexLit = 1, Grass }

	public sealed class SplatPrototype
	{
		public Texture2D texture, normalMap;
		public Vector2 tileSize = new Vector2(15f, 15f);
	}

	public sealed class DetailPrototype
	{
		public GameObject prototype;
		public DetailRenderMode renderMode = DetailRenderMode.Grass;
		public bool usePrototypeMesh;
		public Color dryColor = new Color(0.804f, 0.737f, 0.102f), healthyColor = new Color(0.263f, 0.976f, 0.165f);
		public float noiseSpread = 0.1f, minWidth = 1f, maxWidth = 2f, minHeight = 1f, maxHeight = 2f;
	}

	public sealed class TerrainData : Object
	{
		// Heights are kept as the engine does: [y, x], 0..1 of size.y.
		[SerializeField] float[,] mHeights = new float[33, 33];
		[SerializeField] Vector3 mSize = new Vector3(1000f, 600f, 1000f);
		[SerializeField] int mAlphamapResolution = 512;
		[SerializeField] int mBaseMapResolution = 1024;
		[SerializeField] SplatPrototype[] mSplatPrototypes = new SplatPrototype[0];
		[SerializeField] float[,,] mAlphamaps;
		[SerializeField] DetailPrototype[] mDetailPrototypes = new DetailPrototype[0];
		[SerializeField] int mDetailResolution = 1024;
		[SerializeField] int[][,] mDetailLayers = new int[0][,];

		public TerrainData() { }

		// Made 2^n + 1 (33..4097) as in the engine; the heights start over flat.
		public int heightmapResolution
		{
			get => mHeights.GetLength(0);
			set
			{
				int cells = 32;
				while (cells + 1 < value && cells < 4096) cells *= 2;
				mHeights = new float[cells + 1, cells + 1];
			}
		}
		public Vector3 size { get => mSize; set => mSize = value; }
		public int baseMapResolution { get => mBaseMapResolution; set => mBaseMapResolution = value; }

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] heights = new float[height, width];
			for (int y = 0; y < height; ++y)
				for (int x = 0; x < width; ++x) heights[y, x] = mHeights[yBase + y, xBase + x];
			return heights;
		}
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			for (int y = 0; y < heights.GetLength(0); ++y)
				for (int x = 0; x < heights.GetLength(1); ++x) mHeights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
		}

		// u along x and v along z, 0..1 across the terrain; heights in world units.
		internal float GetInterpolatedHeight(float u, float v)
		{
			int last = mHeights.GetLength(0) - 1;
			float x = Mathf.Clamp01(u) * last, y = Mathf.Clamp01(v) * last;
			int x0 = Mathf.Min((int)x, last - 1), y0 = Mathf.Min((int)y, last - 1);
			float fx = x - x0, fy = y - y0;
			float h0 = Mathf.Lerp(mHeights[y0, x0], mHeights[y0, x0 + 1], fx);
			float h1 = Mathf.Lerp(mHeights[y0 + 1, x0], mHeights[y0 + 1, x0 + 1], fx);
			return Mathf.Lerp(h0, h1, fy) * mSize.y;
		}
		internal Vector3 GetInterpolatedNormal(float u, float v)
		{
			float du = 1f / (mHeights.GetLength(0) - 1);
			float dx = (GetInterpolatedHeight(u + du, v) - GetInterpolatedHeight(u - du, v)) / (2f * du * mSize.x);
			float dz = (GetInterpolatedHeight(u, v + du) - GetInterpolatedHeight(u, v - du)) / (2f * du * mSize.z);
			return new Vector3(-dx, 1f, -dz).normalized;
		}

		public int alphamapResolution { get => mAlphamapResolution; set { mAlphamapResolution = Mathf.Clamp(value, 16, 2048); mAlphamaps = null; } }
		public int alphamapLayers => mSplatPrototypes.Length;
		public SplatPrototype[] splatPrototypes { get => (SplatPrototype[])mSplatPrototypes.Clone(); set { mSplatPrototypes = (SplatPrototype[])value.Clone(); mAlphamaps = null; } }

		// The maps start fully on the first layer.
		float[,,] alphamaps
		{
			get
			{
				if (mAlphamaps == null)
				{
					mAlphamaps = new float[mAlphamapResolution, mAlphamapResolution, alphamapLayers];
					if (alphamapLayers > 0)
						for (int y = 0; y < mAlphamapResolution; ++y)
							for (int x = 0; x < mAlphamapResolution; ++x) mAlphamaps[y, x, 0] = 1f;
				}
				return mAlphamaps;
			}
		}
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] maps = alphamaps, result = new float[height, width, alphamapLayers];
			for (int j = 0; j < height; ++j)
				for (int i = 0; i < width; ++i)
					for (int layer = 0; layer < alphamapLayers; ++layer) result[j, i, layer] = maps[y + j, x + i, layer];
			return result;
		}
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			float[,,] maps = alphamaps;
			int layers = Mathf.Min(map.GetLength(2), alphamapLayers);
			for (int j = 0; j < map.GetLength(0); ++j)
				for (int i = 0; i < map.GetLength(1); ++i)
					for (int layer = 0; layer < layers; ++layer) maps[y + j, x + i, layer] = map[j, i, layer];
		}

		public DetailPrototype[] detailPrototypes { get => (DetailPrototype[])mDetailPrototypes.Clone(); set { mDetailPrototypes = (DetailPrototype[])value.Clone(); mDetailLayers = new int[0][,]; } }
		/// <summary>
		/// The resolutionPerPatch argument is ignored here, while the engine keeps it as the detail
		/// resolution per patch.
		/// </summary>
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			mDetailResolution = Mathf.Clamp(detailResolution, 0, 4048);
			mDetailLayers = new int[0][,];
		}
		int[,] detailLayer(int layer)
		{
			if (mDetailLayers.Length != mDetailPrototypes.Length)
			{
				mDetailLayers = new int[mDetailPrototypes.Length][,];
				for (int i = 0; i < mDetailLayers.Length; ++i) mDetailLayers[i] = new int[mDetailResolution, mDetailResolution];
			}
			return mDetailLayers[layer];
		}
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			int[,] details = detailLayer(layer), result = new int[height, width];
			for (int y = 0; y < height; ++y)
				for (int x = 0; x < width; ++x) result[y, x] = details[yBase + y, xBase + x];
			return result;
		}
		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			int[,] target = detailLayer(layer);
			for (int y = 0; y < details.GetLength(0); ++y)
				for (int x = 0; x < details.GetLength(1); ++x) target[yBase + y, xBase + x] = details[y, x];
		}
	}

	public sealed class Terrain : Behaviour
	{
		/// <summary>
		/// The engine's enum also has BuiltInLegacyDiffuse (1) and BuiltInLegacySpecular (2), which
		/// this stub leaves out.
		/// </summary>
		public enum MaterialType { BuiltInStandard, Custom = 3 }

		[SerializeField] TerrainData mTerrainData;
		[SerializeField] Material mMaterialTemplate;
		[SerializeField] MaterialType mMaterialType = MaterialType.BuiltInStandard;
		[SerializeField] float mHeightmapPixelError = 5f;
		[SerializeField] float mBasemapDistance = 1000f;
		[SerializeField] bool mCastShadows = true;
		[SerializeField] float mDetailObjectDistance = 80f;
		[SerializeField] float mDetailObjectDensity = 1f;

		public TerrainData terrainData { get => mTerrainData; set => mTerrainData = value; }
		public Material materialTemplate { get => mMaterialTemplate; set => mMaterialTemplate = value; }
		public MaterialType materialType { get => mMaterialType; set => mMaterialType = value; }
		public float heightmapPixelError { get => mHeightmapPixelError; set => mHeightmapPixelError = value; }
		public float basemapDistance { get => mBasemapDistance; set => mBasemapDistance = value; }
		public bool castShadows { get => mCastShadows; set => mCastShadows = value; }
		public float detailObjectDistance { get => mDetailObjectDistance; set => mDetailObjectDistance = value; }
		public float detailObjectDensity { get => mDetailObjectDensity; set => mDetailObjectDensity = value; }

		// Neighbours only join the seams of what the engine draws; nothing is drawn here.
		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { }

		public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
		{
			GameObject gameObject = new GameObject("Terrain");
			gameObject.AddComponent<Terrain>().terrainData = assignTerrain;
			gameObject.AddComponent<TerrainCollider>().terrainData = assignTerrain;
			return gameObject;
		}
	}

	public sealed class TerrainCollider : Collider
	{
		[SerializeField] TerrainData mTerrainData;
		public TerrainData terrainData { get => mTerrainData; set => mTerrainData = value; }

		internal override Bounds? localBox() => mTerrainData != null ? new Bounds(mTerrainData.size * 0.5f, mTerrainData.size) : (Bounds?)null;

		/// <summary>
		/// The surface here is bilinear over each cell. The engine's heightfield splits each cell
		/// into two triangles, so heights between samples, and the hit points and normals that
		/// depend on them, can differ slightly from the engine's.
		/// </summary>
		float heightAt(Vector3 local) => mTerrainData.GetInterpolatedHeight(local.x / mTerrainData.size.x, local.z / mTerrainData.size.z);

		// The ray is marched in half-cell steps over the terrain's box; the first step that goes from
		// above the surface to under it is refined by bisection (the box reaches a little under height 0, so
		// a surface at 0 is found). Like the engine's, the surface is one-sided.
		internal override bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit, out bool startInside)
		{
			hit = default;
			startInside = false;
			if (mTerrainData == null) return false;
			Vector3 size = mTerrainData.size, origin = ray.origin - transform.position, direction = ray.direction;
			float tEnter = 0f, tExit = maxDistance;
			for (int i = 0; i < 3; ++i)
			{
				float min = i == 1 ? -radius - 0.01f : 0f, max = i == 1 ? size.y + radius : size[i];
				if (Mathf.Abs(direction[i]) < 1e-12f)
				{
					if (origin[i] < min || origin[i] > max) return false;
					continue;
				}
				float t0 = (min - origin[i]) / direction[i], t1 = (max - origin[i]) / direction[i];
				if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
				tEnter = Mathf.Max(tEnter, t0);
				tExit = Mathf.Min(tExit, t1);
			}
			if (tEnter > tExit) return false;
			float step = Mathf.Max(0.5f * Mathf.Min(size.x, size.z) / (mTerrainData.heightmapResolution - 1), 1e-3f);
			// A sphere cast is treated as the ray against the surface raised by radius straight
			// up. The engine sweeps a real sphere, so on a steep slope the engine's cast touches
			// sooner than this one.
			System.Func<float, float> above = t => (origin + direction * t).y - heightAt(origin + direction * t) - radius;
			float previousT = tEnter, previous = above(tEnter);
			startInside = previous <= 0f && tEnter == 0f;
			for (float t = tEnter; previousT < tExit; )
			{
				t = Mathf.Min(t + step, tExit);
				float current = above(t);
				if (previous > 0f && current <= 0f)
				{
					float lo = previousT, hi = t;
					for (int i = 0; i < 20; ++i)
					{
						float mid = 0.5f * (lo + hi);
						if (above(mid) > 0f) lo = mid; else hi = mid;
					}
					Vector3 local = origin + direction * hi;
					hit.distance = hi;
					hit.normal = mTerrainData.GetInterpolatedNormal(local.x / size.x, local.z / size.z);
					hit.point = transform.position + new Vector3(local.x, heightAt(local), local.z);
					return true;
				}
				previousT = t;
				previous = current;
			}
			return false;
		}

		internal override bool overlapsSphere(Vector3 position, float radius)
		{
			if (mTerrainData == null) return false;
			Vector3 local = position - transform.position, size = mTerrainData.size;
			if (local.x < -radius || local.z < -radius || local.x > size.x + radius || local.z > size.z + radius) return false;
			return local.y - radius <= heightAt(local);
		}
	}
}
