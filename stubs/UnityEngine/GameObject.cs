// Stand-in for the engine: a scene object with its Transform, components, tag, layer and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Cube and Quad exist in this stub, while Unity's PrimitiveType also has Sphere, Capsule,
	/// Cylinder and Plane (0, 1, 2 and 4).
	/// </summary>
	public enum PrimitiveType { Cube = 3, Quad = 5 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		// False for the templates Resources keeps: never found, updated or awoken.
		internal bool mInScene;
		readonly Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (inScene) EngineLoop.addToScene(this);
		}

		public Transform transform => mTransform;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool CompareTag(string tag) => this.tag == tag;

		public bool activeSelf => mActive;
		public bool activeInHierarchy => mInScene && activeChain;
		// Active itself and all its parents: what GetComponentsInChildren(false) looks at.
		internal bool activeChain => mActive && (mTransform.mParent == null || mTransform.mParent.gameObject.activeChain);

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			if (value && activeInHierarchy) EngineLoop.awakeHierarchy(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (mInScene) EngineLoop.addComponent(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			if (!includeInactive && !activeChain) return null;
			Component c = GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform child in mTransform.mChildren)
			{
				c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if ((object)c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			collect(typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
			return result;
		}

		void collect(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !activeChain) return;
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c)) result.Add(c);
			foreach (Transform child in mTransform.mChildren) child.gameObject.collect(type, includeInactive, result);
		}

		// Live, active scene objects only, as in the engine. A name with '/' is a path from a root.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.sObjects)
			{
				if (go.mDestroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.mTransform;
				int i = parts.Length - 1;
				while (i > 0 && t.mParent != null && t.mParent.name == parts[i - 1]) { t = t.mParent; i--; }
				if (i == 0 && (!name.StartsWith("/") || t.mParent == null)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineLoop.sObjects)
				if (!go.mDestroyed && go.tag == tag && go.activeInHierarchy) result.Add(go);
			return result.ToArray();
		}

		// A unit cube or quad with a mesh, a renderer with the default material and a collider.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			Mesh mesh = new Mesh();
			mesh.name = type.ToString();
			if (type == PrimitiveType.Quad)
			{
				mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
				mesh.triangles = new[] { 0, 3, 1, 3, 0, 2 };
				Vector3 back = -Vector3.forward;
				mesh.normals = new[] { back, back, back, back };
			}
			else
			{
				// Unity's cube has 24 vertices with flat face normals and UVs. This one has 8
				// shared corners whose normals point along the diagonals: corner 0 is (-0.5, -0.5,
				// -0.5) with normal about (-0.577, -0.577, -0.577). Each call also makes a new
				// mesh, where Unity's primitives share one built-in mesh.
				Vector3[] v = new Vector3[8];
				for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
				mesh.vertices = v;
				Vector3[] n = new Vector3[8];
				for (int i = 0; i < 8; i++) n[i] = v[i].normalized;
				mesh.normals = n;
				mesh.triangles = new[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 };
			}
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			Material material = new Material();
			material.name = "Default-Material";
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
			else go.AddComponent<MeshCollider>().sharedMesh = mesh;
			return go;
		}
	}
}
