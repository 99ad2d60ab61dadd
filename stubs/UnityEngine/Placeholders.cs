// Stand-in for the engine: blank prefabs for Resources.Load, built from Resources/placeholders.txt, and
// the filler that gives their components blank assets where the engine would have loaded real ones.
//
// Format of placeholders.txt (lines nest by indentation, a tab counting as 4 spaces: a line belongs to
// the nearest line above it that is indented less; "#" starts a comment line; blank lines are skipped):
//   Prefabs/Misc/PrefabX            at column 0: the Resources path of a prefab; the lines below describe it
//   Under an object (the prefab itself or a child):
//     child NAME                    an empty child object (NAME is the rest of the line)
//     component TYPE                adds a component: an engine or game class, by name or full name
//     tag = T | layer = 8 | active = false | isStatic = true                        the object's own settings
//     localPosition = 0 1 0 | localEulerAngles = 0 90 0 | localScale = 2 2 2       its Transform
//   Under a component or a nested value:
//     MEMBER = VALUE                a field or property (private ones too) set to VALUE
//     MEMBER                        with lines below: a nested [Serializable] value (MEMBER lines again), or an
//                                   array/list whose elements are lines "- VALUE", or "-" with MEMBER lines below
//   VALUE, read by the member's type: a number; true/false; an enum name (flags: "A, B"); text (the rest of the
//     line, surrounding "" dropped); numbers separated by spaces for vectors, colors, quaternions and rects (in
//     field order: x y z w, r g b a, x y width height); the Resources path of an asset or prefab (for a component
//     member: that prefab's component of the member's type); for an array/list: VALUE, VALUE, ...; or null (kept).
// Then every component of the prefab is filled: null asset members with blank assets (a GameObject or component
// member with a blank prefab), null arrays/lists with empty ones, null strings with "" and null [Serializable]
// values with new ones, recursively; for engine components also their null asset properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		sealed class Line
		{
			public string Text;
			public int Number, Indent;
			public readonly List<Line> Children = new List<Line>();
		}

		const int BlankSize = 64, MaxDepth = 7;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static Dictionary<string, Line> sEntries;
		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		// Members set to null on purpose, which the filler leaves alone.
		static readonly HashSet<(object, string)> sKeptNull = new HashSet<(object, string)>();

		internal static bool has(string path) => entries().ContainsKey(path);

		static Dictionary<string, Line> entries()
		{
			if (sEntries != null) return sEntries;
			sEntries = new Dictionary<string, Line>();
			string file = Path.Combine(Resources.Folder, "placeholders.txt");
			if (!File.Exists(file)) return sEntries;
			List<Line> open = new List<Line>();
			string[] lines = File.ReadAllLines(file);
			for (int i = 0; i < lines.Length; i++)
			{
				string text = lines[i].Trim();
				if (text.Length == 0 || text.StartsWith("#")) continue;
				int indent = 0;
				foreach (char ch in lines[i])
					if (ch == '\t') indent += 4;
					else if (ch == ' ') indent++;
					else break;
				Line line = new Line { Text = text, Number = i + 1, Indent = indent };
				while (open.Count > 0 && open[open.Count - 1].Indent >= indent) open.RemoveAt(open.Count - 1);
				if (open.Count > 0) open[open.Count - 1].Children.Add(line);
				else if (indent == 0) sEntries[text] = line;
				else throw error(line, "indented line outside any entry");
				open.Add(line);
			}
			return sEntries;
		}

		static FormatException error(Line line, string message) => new FormatException("placeholders.txt line " + line.Number + ": " + message);

		// A template: kept by Resources, outside the scene (never found, updated or awoken); Instantiate copies it.
		internal static GameObject prefab(string path, string name)
		{
			GameObject go = new GameObject(name, false);
			Resources.sLoaded[path] = go;
			if (entries().TryGetValue(path, out Line entry)) applyObject(go, entry.Children);
			fill(go, 0);
			return go;
		}

		static void applyObject(GameObject go, List<Line> lines)
		{
			foreach (Line line in lines)
			{
				if (line.Text.StartsWith("child "))
				{
					GameObject child = new GameObject(line.Text.Substring(6).Trim(), false);
					child.transform.SetParent(go.transform, false);
					applyObject(child, line.Children);
				}
				else if (line.Text.StartsWith("component "))
				{
					Type type = findType(line.Text.Substring(10).Trim()) ?? throw error(line, "no component class " + line.Text.Substring(10));
					Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					foreach (Line member in line.Children) setMember(c, member);
				}
				else if (line.Text.Replace(" ", "").StartsWith("active="))
					go.SetActive(bool.Parse(line.Text.Substring(line.Text.IndexOf('=') + 1).Trim()));
				else setMember(findMember(typeof(GameObject), memberName(line)) != null ? go : go.transform, line);
			}
		}

		static string memberName(Line line)
		{
			int eq = line.Text.IndexOf('=');
			return (eq < 0 ? line.Text : line.Text.Substring(0, eq)).Trim();
		}

		static void setMember(object target, Line line)
		{
			string name = memberName(line);
			MemberInfo member = findMember(target.GetType(), name) ?? throw error(line, "no member " + name + " in " + target.GetType().Name);
			FieldInfo field = member as FieldInfo;
			PropertyInfo property = member as PropertyInfo;
			Type type = field?.FieldType ?? property.PropertyType;
			int eq = line.Text.IndexOf('=');
			object value;
			try
			{
				value = eq >= 0 ? parse(type, line.Text.Substring(eq + 1).Trim(), line)
					: build(type, field != null ? field.GetValue(target) : property.GetValue(target), line);
			}
			catch (Exception e) when (!(e is FormatException && e.Message.StartsWith("placeholders.txt")))
			{
				throw error(line, e.Message);
			}
			if (value == null) sKeptNull.Add((target, name));
			if (field != null) field.SetValue(target, value);
			else property.SetValue(target, value);
		}

		static MemberInfo findMember(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (f != null) return f;
				PropertyInfo p = t.GetProperty(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) return p;
			}
			return null;
		}

		// A nested value from the lines below: an array/list of "-" lines, or an object of member lines.
		static object build(Type type, object current, Line line)
		{
			Type element = elementType(type);
			if (element != null)
			{
				List<object> items = new List<object>();
				foreach (Line item in line.Children)
				{
					if (!item.Text.StartsWith("-")) throw error(item, "an element line starts with '-'");
					string value = item.Text.Substring(1).Trim();
					items.Add(value.Length > 0 ? parse(element, value, item) : item.Children.Count > 0 ? build(element, null, item) : null);
				}
				return makeList(type, element, items);
			}
			object obj = current ?? Activator.CreateInstance(type, true);
			foreach (Line member in line.Children) setMember(obj, member);
			return obj;
		}

		static object parse(Type type, string s, Line line)
		{
			if (s == "null") return null;
			if (type == typeof(string)) return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
			if (type.IsEnum) return Enum.Parse(type, s, true);
			if (type.IsPrimitive) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			Type element = elementType(type);
			if (element != null)
			{
				List<object> items = new List<object>();
				foreach (string item in s.Split(',')) items.Add(parse(element, item.Trim(), line));
				return makeList(type, element, items);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object asset = Resources.Load(s);
				if (typeof(Component).IsAssignableFrom(type) && asset is GameObject go) asset = go.GetComponent(type);
				if (!type.IsInstanceOfType(asset)) throw error(line, "no " + type.Name + " at " + s);
				return asset;
			}
			if (type.IsValueType)
			{
				string[] parts = s.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (ConstructorInfo ctor in type.GetConstructors())
				{
					ParameterInfo[] ps = ctor.GetParameters();
					if (ps.Length != parts.Length || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
					object[] args = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++) args[i] = Convert.ChangeType(parts[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
					return ctor.Invoke(args);
				}
				object box = Activator.CreateInstance(type);
				FieldInfo[] fields = type.GetFields(AnyInstance);
				for (int i = 0; i < parts.Length; i++) fields[i].SetValue(box, Convert.ChangeType(parts[i], fields[i].FieldType, CultureInfo.InvariantCulture));
				return box;
			}
			throw error(line, "can't read a " + type.Name);
		}

		static Type elementType(Type type)
		{
			if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
		}

		static object makeList(Type type, Type element, List<object> items)
		{
			IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
			for (int i = 0; i < items.Count; i++)
				if (type.IsArray) list[i] = items[i];
				else list.Add(items[i]);
			return list;
		}

		// Component classes by name or full name, from the engine and the assemblies built on it.
		static Type findType(string name)
		{
			if (sTypes.TryGetValue(name, out Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != typeof(Component).Assembly && !Array.Exists(a.GetReferencedAssemblies(), r => r.Name == "UnityEngine")) continue;
				foreach (Type t in a.GetTypes())
					if (typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name) && found == null) found = t;
			}
			return sTypes[name] = found;
		}

		static void fill(GameObject go, int depth)
		{
			foreach (Component c in go.mComponents.ToArray()) fillComponent(c, depth);
			foreach (Transform child in go.transform.mChildren.ToArray()) fill(child.gameObject, depth);
		}

		static void fillComponent(Component c, int depth)
		{
			fillFields(c, depth);
			if (c.GetType().Assembly != typeof(Component).Assembly) return;
			foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// material/materials/mesh would make per-renderer copies of the shared ones; a null targetTexture means the screen.
				if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 || p.Name == "material" || p.Name == "materials" || p.Name == "mesh" || p.Name == "targetTexture") continue;
				Type asset = elementType(p.PropertyType) ?? p.PropertyType;
				if (!isAsset(asset) || typeof(Component).IsAssignableFrom(asset) || asset == typeof(GameObject)) continue;
				if (p.GetValue(c) == null && !sKeptNull.Contains((c, p.Name))) p.SetValue(c, filled(null, p.PropertyType, p.Name, depth));
			}
		}

		static void fillFields(object target, int depth)
		{
			for (Type t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
					if (t.Assembly != typeof(Object).Assembly && isSerialized(f) && !sKeptNull.Contains((target, f.Name)))
						f.SetValue(target, filled(f.GetValue(target), f.FieldType, f.Name, depth));
		}

		static object filled(object value, Type type, string name, int depth)
		{
			Type element = elementType(type);
			if (value == null)
			{
				if (type == typeof(string)) return "";
				if (element != null) value = makeList(type, element, new List<object>());
				else if (isAsset(type)) return blank(type, name, depth);
				else if (isData(type)) value = Activator.CreateInstance(type, true);
				else return null;
			}
			if (element != null)
			{
				IList list = (IList)value;
				for (int i = 0; i < list.Count; i++) list[i] = filled(list[i], element, name, depth);
			}
			else if (isData(type) && depth < MaxDepth) fillFields(value, depth + 1);
			return value;
		}

		static bool isAsset(Type type) => typeof(Object).IsAssignableFrom(type) && type != typeof(Object);

		// A blank asset of the type, named as given; a GameObject or component is a blank prefab.
		internal static Object blank(Type type, string name, int depth)
		{
			Object obj;
			if (type == typeof(GameObject)) obj = new GameObject(name, false);
			else if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				GameObject go = new GameObject(name, false);
				Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				if (depth < MaxDepth) fillComponent(c, depth + 1);
				return c;
			}
			else if (type.IsAssignableFrom(typeof(Texture2D))) obj = new Texture2D(BlankSize, BlankSize);
			else if (type.IsAbstract) return null;
			else if (type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) != null) obj = (Object)Activator.CreateInstance(type, true);
			else
			{
				// The shortest constructor, sizes BlankSize and the rest defaults.
				ConstructorInfo ctor = null;
				foreach (ConstructorInfo ci in type.GetConstructors(AnyInstance))
					if (ctor == null || ci.GetParameters().Length < ctor.GetParameters().Length) ctor = ci;
				if (ctor == null) return null;
				ParameterInfo[] ps = ctor.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0, sizes = 0; i < ps.Length; i++)
					args[i] = ps[i].ParameterType == typeof(int) && sizes++ < 2 ? BlankSize
						: ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
				obj = (Object)ctor.Invoke(args);
			}
			obj.name = name;
			return obj;
		}

		static bool isFramework(Type type) => type.Assembly == typeof(object).Assembly || type.Namespace?.StartsWith("System") == true;

		// A [Serializable] class or struct of the game, which the engine serializes by value.
		static bool isData(Type type) =>
			!type.IsPrimitive && !type.IsEnum && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
			&& !isFramework(type) && type.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(type);

		static bool isSerializable(Type type)
		{
			Type element = elementType(type);
			if (element != null) return elementType(element) == null && isSerializable(element);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && type.Assembly == typeof(Object).Assembly) || isData(type);
		}

		// The fields the engine serializes: public or [SerializeField], not [NonSerialized], of a serializable
		// type (any type in the engine's own classes).
		internal static bool isSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
			&& (f.DeclaringType.Assembly == typeof(Object).Assembly || isSerializable(f.FieldType));
	}
}
