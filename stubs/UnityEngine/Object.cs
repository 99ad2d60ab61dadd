// Stand-in for the engine: the base of every engine object. A destroyed object compares equal to null;
// Instantiate deep-copies a hierarchy (or an asset) by reflection, as the engine's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = "";
		internal bool mDestroyed;

		public virtual string name { get => mName; set => mName = value; }

		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool isNull(Object o) => (object)o == null || o.mDestroyed;
		public static bool operator ==(Object x, Object y) => isNull(x) ? isNull(y) : !isNull(y) && ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !isNull(o);

		// Destroyed at the end of the frame; a component is removed from its object.
		public static void Destroy(Object obj)
		{
			if ((object)obj != null) EngineLoop.sPendingDestroy.Add(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (Object o in find(typeof(T))) result.Add((T)o);
			return result.ToArray();
		}

		// Live, active objects of the scene (never the templates Resources keeps).
		static List<Object> find(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineLoop.sObjects)
			{
				if (go.mDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.mComponents)
					if (type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)clone(original);

		static Object clone(Object original)
		{
			if (isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (original is GameObject || original is Component)
			{
				GameObject root = original as GameObject ?? ((Component)original).gameObject;
				GameObject copy = cloneHierarchy(root, map);
				Transform from = root.transform, to = copy.transform;
				to.localScale = from.localScale;
				to.position = from.position;
				to.rotation = from.rotation;
				copy.name = root.name + "(Clone)";
				List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
				foreach (KeyValuePair<object, object> pair in pairs)
					if (pair.Key is Component c && !(c is Transform)) copyFields(c, pair.Value, typeof(Component), map, true);
				EngineLoop.addToScene(copy);
				return (Object)map[original];
			}
			Object asset = (Object)sMemberwiseClone.Invoke(original, null);
			map[original] = asset;
			copyFields(original, asset, typeof(Object), map, false);
			asset.name = original.name + "(Clone)";
			return asset;
		}

		static GameObject cloneHierarchy(GameObject original, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.isStatic = original.isStatic;
			copy.mActive = original.mActive;
			map[original] = copy;
			Transform from = original.transform, to = copy.transform;
			map[from] = to;
			to.mLocalPosition = from.mLocalPosition;
			to.mLocalRotation = from.mLocalRotation;
			to.mLocalScale = from.mLocalScale;
			foreach (Component c in original.mComponents)
			{
				if (c is Transform) continue;
				Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				componentCopy.mGameObject = copy;
				copy.mComponents.Add(componentCopy);
				map[c] = componentCopy;
			}
			foreach (Transform child in from.mChildren)
				cloneHierarchy(child.gameObject, map).transform.SetParent(to, false);
			return copy;
		}

		static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// Copies the fields declared below stopAt: a component's serialized ones (its run-time state starts
		// over, as in the engine), all of an asset's.
		static void copyFields(object from, object to, Type stopAt, Dictionary<object, object> map, bool serializedOnly)
		{
			for (Type t = from.GetType(); t != stopAt && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!serializedOnly || Placeholders.isSerialized(f))
						f.SetValue(to, copyValue(f.GetValue(from), map));
		}

		// Objects of the copied hierarchy map to their copies, other engine objects are shared; plain
		// data (arrays, lists, dictionaries, engine and game classes) is copied deeply.
		static object copyValue(object value, Dictionary<object, object> map)
		{
			// Unity's serializer fills a null serialized field of a plain serializable class with
			// a new instance, but here a null stays null.
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			Type t = value.GetType();
			if (value is Object || t.IsValueType || value is string || value is Delegate || value is MemberInfo) return value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (array.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (t.Assembly == typeof(object).Assembly || t.Namespace?.StartsWith("System") == true)
			{
				// Unity's serializer skips dictionaries, so their contents are not carried into an
				// instantiated copy, but here each entry is copied deeply.
				if (value is IDictionary dict)
				{
					IDictionary copy = (IDictionary)Activator.CreateInstance(t);
					map[value] = copy;
					foreach (DictionaryEntry e in dict) copy[copyValue(e.Key, map)] = copyValue(e.Value, map);
					return copy;
				}
				if (value is IList list && t.IsGenericType)
				{
					IList copy = (IList)Activator.CreateInstance(t);
					map[value] = copy;
					foreach (object e in list) copy.Add(copyValue(e, map));
					return copy;
				}
				return value;
			}
			object obj = sMemberwiseClone.Invoke(value, null);
			map[value] = obj;
			// Nested plain objects get all their fields copied, serialized or not, and one object
			// referenced twice in the hierarchy stays one shared copy. Without SerializeReference,
			// Unity's serializer copies only serialized fields and gives each reference its own
			// copy.
			for (Type bt = t; bt != null; bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(obj, copyValue(f.GetValue(value), map));
			return obj;
		}
	}
}
