// Stand-in for the engine: meshes keep their geometry and bounds; nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		// Arrays are replaced, never changed in place (the getters hand out copies, as the engine does).
		[SerializeField] Vector3[] mVertices = new Vector3[0];
		[SerializeField] Vector3[] mNormals = new Vector3[0];
		[SerializeField] int[] mTriangles = new int[0];
		[SerializeField] Bounds mBounds;
		internal MeshFilter mInstanceOf;

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			name = source.name;
			mVertices = source.mVertices;
			mNormals = source.mNormals;
			mTriangles = source.mTriangles;
			mBounds = source.mBounds;
		}

		public Vector3[] vertices { get => (Vector3[])mVertices.Clone(); set { mVertices = (Vector3[])value.Clone(); recalculateBounds(); } }
		public Vector3[] normals { get => (Vector3[])mNormals.Clone(); set => mNormals = (Vector3[])value.Clone(); }
		public int[] triangles { get => (int[])mTriangles.Clone(); set { mTriangles = (int[])value.Clone(); recalculateBounds(); } }
		public Bounds bounds => mBounds;

		void recalculateBounds()
		{
			if (mVertices.Length == 0) { mBounds = new Bounds(); return; }
			Vector3 min = mVertices[0], max = mVertices[0];
			foreach (Vector3 v in mVertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			mBounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// One sub-mesh: the parts' vertices (through their matrices) and triangles are appended in order.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			int vertexCount = 0, indexCount = 0;
			bool withNormals = true;
			foreach (CombineInstance part in combine)
			{
				if (part.mesh == null) continue;
				vertexCount += part.mesh.mVertices.Length;
				indexCount += part.mesh.mTriangles.Length;
				withNormals &= part.mesh.mNormals.Length == part.mesh.mVertices.Length;
			}
			Vector3[] vertices = new Vector3[vertexCount];
			Vector3[] normals = new Vector3[withNormals ? vertexCount : 0];
			int[] triangles = new int[indexCount];
			int v0 = 0, i0 = 0;
			foreach (CombineInstance part in combine)
			{
				Mesh mesh = part.mesh;
				if (mesh == null) continue;
				for (int i = 0; i < mesh.mVertices.Length; ++i)
				{
					vertices[v0 + i] = useMatrices ? part.transform.MultiplyPoint3x4(mesh.mVertices[i]) : mesh.mVertices[i];
					if (withNormals) normals[v0 + i] = useMatrices ? part.transform.MultiplyVector(mesh.mNormals[i]).normalized : mesh.mNormals[i];
				}
				for (int i = 0; i < mesh.mTriangles.Length; ++i) triangles[i0 + i] = mesh.mTriangles[i] + v0;
				v0 += mesh.mVertices.Length;
				i0 += mesh.mTriangles.Length;
			}
			mVertices = vertices;
			mNormals = normals;
			mTriangles = triangles;
			recalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh mMesh;

		public Mesh sharedMesh { get => mMesh; set => mMesh = value; }

		// As in the engine: the first read makes a copy of the shared mesh (or a new one) that only this filter uses.
		public Mesh mesh
		{
			get
			{
				if (mMesh == null) mMesh = new Mesh { mInstanceOf = this };
				else if (mMesh.mInstanceOf != this)
				{
					Mesh source = mMesh;
					mMesh = new Mesh(source);
					mMesh.name = source.name + " Instance";
					mMesh.mInstanceOf = this;
				}
				return mMesh;
			}
			set => mMesh = value;
		}
	}
}
