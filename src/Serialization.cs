/*
 * Reads and writes save games as XML through shared static state, so only one save or load can run
 * at a time. A save calls beginSave, then createNode and the serialize helpers under the returned
 * root, optionally saveScreenshot, then endSave to write the file. A load calls beginLoad, then
 * the deserialize helpers on nodes the caller walks, then endLoad. Values are stored as element
 * attributes, and the readers take them by position. getMetadata, getScreenshot and
 * getVersionNumber stream a file without building a document, for listing saves.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public static class Serialization
	{
		/// <summary>
		/// Ids seen during the current load, used to flag duplicates; only beginLoad creates it, so
		/// deserializeId needs a prior beginLoad.
		/// </summary>
		private static HashSet<int> mIds;

		private static string mPath;
		private static XmlDocument mDocument;

		/// <summary>
		/// Root of the save in progress; saveScreenshot appends under it, so it must run after
		/// beginSave.
		/// </summary>
		private static XmlNode mRootNode;

		public static XmlNode beginSave(string path, string rootNodeName)
		{
			Debug.Log("Serializing: " + path);

			// A non-null document means an earlier save or load was not ended; it is logged and
			// then replaced.
			if (mDocument != null)
			{
				Debug.LogWarning("Serialization XmlDocument is not null");
			}
		
			mDocument = new XmlDocument();

			mPath = path;
			mRootNode = createNode(mDocument, rootNodeName);

			XmlAttribute attribute = mDocument.CreateAttribute("version");
			// This root attribute is what getVersionNumber reads back.
			attribute.Value = Definitions.SavegameVersion.ToString();
			mRootNode.Attributes.Append(attribute);

			return mRootNode;
		}

		public static void endSave()
		{
			// Creates the save folder if needed before writing, then clears the document and path
			// so the next beginSave starts fresh.
			Directory.CreateDirectory(Path.GetDirectoryName(mPath));
			mDocument.Save(mPath);

			mDocument = null;
			mPath = null;
		}

		public static XmlNode beginLoad(string path)
		{
			if (File.Exists(path))
			{
				mPath = path;

				mIds = new HashSet<int>();

				mDocument = new XmlDocument();
				// With no resolver, external entities and DTDs are not fetched while loading.
				mDocument.XmlResolver = null;
				mDocument.Load(path);
				return mDocument.DocumentElement;
			}

			// Null when the file is missing, so callers must check it before walking the tree.
			return null;
		}

		public static void endLoad()
		{
			mPath = null;
			mIds = null;
			mDocument = null;
			mRootNode = null;
		}

		public static void saveScreenshot()
		{
			byte[] screenshotData = Util.captureScreenshot(135);
			XmlNode screenshotContainer = createNode(mRootNode, "screenshot");
			string screenshotBase64String = System.Convert.ToBase64String(screenshotData);
			// Base64 text in a CDATA section keeps the image bytes inside the XML; getScreenshot
			// decodes it back.
			XmlCDataSection cdata = mDocument.CreateCDataSection(screenshotBase64String);
			screenshotContainer.AppendChild(cdata);
		}

		/// <summary>
		/// Streams forward to read only the planet index and the first colony name. Any exception,
		/// including a missing planet-index element or a failed parse, returns false and leaves
		/// baseName at a default.
		/// </summary>
		public static bool getMetadata(string xmlPath, out string baseName, out int planetIndex)
		{
			baseName = "Unknown";
			planetIndex = 0;
			XmlReader reader = null;

			try
			{
				PerformanceTimer timer = new PerformanceTimer();
				timer.start();
				reader = XmlReader.Create(xmlPath);
				
				// first, find the planet index
				reader.ReadToFollowing("planet");
				reader.ReadToDescendant("planet-index");
				planetIndex = int.Parse(reader.GetAttribute("value"));

				// second, find the first colony base name
				reader.ReadToFollowing("colony");
				reader.ReadToDescendant("name");
				baseName = "Unnamed";
				// The current node name confirms the search landed on a name element; otherwise
				// baseName stays Unnamed.
				if (reader.Name == "name")
				{
					baseName = reader.GetAttribute("value");
				}
				reader.Close();
			}
			catch (System.Exception e)
			{
				if (reader != null)
				{
					reader.Close();
				}
				Debug.LogWarning(e.Message);
				return false;
			}

			return true;
		}

		public static void getScreenshot(string xmlPath, out Texture2D screenshot)
		{
			screenshot = null;
			XmlReader reader = null;
			try
			{
				PerformanceTimer timer = new PerformanceTimer();
				timer.start();
				reader = XmlReader.Create(xmlPath);
				reader.ReadToFollowing("screenshot");
				screenshot = null;
				if (reader.Name == "screenshot")
				{
					// Read moves from the screenshot element onto its CDATA child, whose Value
					// holds the Base64 image.
					reader.MoveToContent();
					reader.Read();
					if (reader.Value != null)
					{
						// LoadImage replaces the 1x1 size with the decoded image's dimensions.
						screenshot = new Texture2D(1, 1, TextureFormat.RGB24, false, true);
						screenshot.LoadImage(System.Convert.FromBase64String(reader.Value));
					}
				}
				reader.Close();
			}
			catch (System.Exception e)
			{
				if (reader != null)
				{
					reader.Close();
				}
				Debug.LogWarning("Could not load screenshot: " + e.Message);
			}
		}

		public static int getVersionNumber(string path)
		{
			// -1 is returned when the file can't be read, when the first node read is not an
			// element, or when that element has no version attribute.
			int version = -1;
			XmlReader reader = null;

			try
			{
				reader = XmlReader.Create(path);
				if (reader.Read() && reader.NodeType == XmlNodeType.Element)
				{
					string versionString = reader.GetAttribute("version");
					if (versionString != null)
					{
						version = int.Parse(versionString);
					}
				}
				reader.Close();
			} 
			catch (System.Exception e)
			{
				if (reader != null)
				{
					reader.Close();
				}
				Debug.LogWarning(e.Message);
			}

			return version;
		}

		/// <summary>
		/// Uses the shared document, so it works only while one is held. The optional type
		/// attribute is the only attribute added here, so deserializeType finds it as the first
		/// one.
		/// </summary>
		public static XmlNode createNode(XmlNode parentNode, string name, string typeName = null)
		{
			XmlElement node = mDocument.CreateElement(name);

			if (typeName != null)
			{
				XmlAttribute typeAttribute = mDocument.CreateAttribute("type");
				typeAttribute.Value = typeName;
				node.Attributes.Append(typeAttribute);
			}

			parentNode.AppendChild(node);

			return node;
		}

		public static void serializeString(XmlNode parent, string name, string value)
		{
			XmlAttribute valueAttribute = mDocument.CreateAttribute("value");
			valueAttribute.Value = value;
		
			XmlElement node = mDocument.CreateElement(name);
			node.Attributes.Append(valueAttribute);
		
			parent.AppendChild(node);
		}

		public static void serializeFloat(XmlNode parent, string name, float value)
		{
			serializeString(parent, name, value.ToString());
		}

		public static void serializeDouble(XmlNode parent, string name, double value)
		{
			serializeString(parent, name, value.ToString());
		}

		public static void serializeInt(XmlNode parent, string name, int value)
		{
			serializeString(parent, name, value.ToString());
		}

		public static void serializeList<T>(XmlNode parent, string name, List<T> list)
		{
			// Items are joined by single spaces with no trailing space: [1, 2, 3] becomes "1 2 3",
			// and an empty list stores an empty value. deserializeList splits on the same
			// separator, so items must not contain spaces.
			string value = string.Empty;

			for (int i = 0; i < list.Count - 1; ++i)
			{
				value += (list[i] + " ");
			}

			if (list.Count > 0)
			{
				value += list[list.Count - 1];
			}

			serializeString(parent, name, value);
		}

		public static void serializeBool(XmlNode parent, string name, bool value)
		{
			serializeString(parent, name, value.ToString());
		}

		public static void serializeVector3(XmlNode parent, string name, Vector3 v)
		{
			XmlAttribute xAttribute = mDocument.CreateAttribute("x");
			xAttribute.Value = v.x.ToString();

			XmlAttribute yAttribute = mDocument.CreateAttribute("y");
			yAttribute.Value = v.y.ToString();

			XmlAttribute zAttribute = mDocument.CreateAttribute("z");
			zAttribute.Value = v.z.ToString();
		
			XmlElement node = mDocument.CreateElement(name);

			node.Attributes.Append(xAttribute);
			node.Attributes.Append(yAttribute);
			node.Attributes.Append(zAttribute);
		
			parent.AppendChild(node);
		}

		public static void serializeQuaternion(XmlNode parent, string name, Quaternion q)
		{
			// Stored as Euler angles in degrees and rebuilt by deserializeQuaternion with
			// Quaternion.Euler.
			serializeVector3(parent, name, q.eulerAngles);
		}

		public static void serializeSelectable(XmlNode parent, string name, Selectable selectable)
		{
			XmlAttribute idAttribute = mDocument.CreateAttribute("id");
			// The runtime class name lets deserializeSelectable choose which lookup to search for
			// the id.
			idAttribute.Value = selectable.getId().ToString();

			XmlAttribute typeAttribute = mDocument.CreateAttribute("type-name");
			typeAttribute.Value = selectable.GetType().Name;

			XmlElement node = mDocument.CreateElement(name);
			node.Attributes.Append(idAttribute);
			node.Attributes.Append(typeAttribute);

			parent.AppendChild(node);
		}

		public static string deserializeType(XmlNode node)
		{
			return (node.Attributes[0].Value);
		}

		public static Vector3 deserializeVector3(XmlNode node)
		{
			if (node != null)
			{
				// Reads x, y and z by position, matching the order in which serializeVector3
				// appends them.
				return new Vector3(float.Parse(node.Attributes[0].Value),
								   float.Parse(node.Attributes[1].Value),
								   float.Parse(node.Attributes[2].Value));
			}

			Debug.LogWarning("Could not deserialize Vector3");
			return Vector3.zero;
		}

		public static Quaternion deserializeQuaternion(XmlNode node)
		{
			return Quaternion.Euler(deserializeVector3(node));
		}

		public static float deserializeFloat(XmlNode node)
		{
			if (node != null)
			{
				return float.Parse(node.Attributes[0].Value);
			}

			Debug.LogWarning("Could not deserialize Float");
			return 0.0f;
		}

		public static double deserializeDouble(XmlNode node)
		{
			if (node != null)
			{
				return double.Parse(node.Attributes[0].Value);
			}

			Debug.LogWarning("Could not deserialize double");
			return 0.0;
		}

		public static int deserializeInt(XmlNode node)
		{
			if (node != null)
			{
				return int.Parse(node.Attributes[0].Value);
			}

			Debug.LogWarning("Could not deserialize int");
			return 0;
		}
	
		public static int deserializeId(XmlNode node)
		{
			int id = deserializeInt(node);
			// A repeated id is logged as an error but is still recorded and returned, so loading
			// continues.
			if (mIds.Contains(id))
			{
				Debug.LogError("Duplicate ID in file: " + id + ", savegame has probably been tampered with, or a trainer has been used: " + Path.GetFileName(mPath));
			}
			mIds.Add(id);
			return id;
		}

		public static List<T> deserializeList<T>(XmlNode node)
		{
			string value = deserializeString(node);

			// Reverses serializeList: "1 2 3" splits into three strings, and each is converted to
			// T with Convert.ChangeType.
			string[] items = value.Length > 0 ? value.Split(' ') : new string[0];
			List<T> loadedItems = new List<T>();

			for (int i = 0; i < items.Length; ++i)
			{
				loadedItems.Add((T)System.Convert.ChangeType(items[i], typeof(T)));
			}

			return loadedItems;
		}

		public static List<int> deserializeIntList(XmlNode node, string itemName)
		{
			List<int> list = new List<int>();

			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.Name == itemName)
				{
					// Only children named itemName are read, each by its first attribute; other
					// children are skipped.
					list.Add(int.Parse(child.Attributes[0].Value));
				}
			}

			return list;
		}

		public static bool deserializeBool(XmlNode node)
		{
			if (node != null)
			{
				return bool.Parse(node.Attributes[0].Value);
			}

			Debug.LogWarning("Could not deserialize bool");
			return false;
		}

		public static string deserializeString(XmlNode node)
		{
			if (node != null)
			{
				return node.Attributes[0].Value;
			}

			Debug.LogWarning("Could not deserialize string");
			return "UnknownString";
		}

		public static Selectable deserializeSelectable(XmlNode node)
		{
			int id = int.Parse(node.Attributes[0].Value);
			string typeName = node.Attributes[1].Value;

			// The stored class name is resolved inside the Planetbase namespace.
			System.Type type = System.Type.GetType("Planetbase." + typeName);

			Selectable selectable = null;
			// Characters, constructions and ships match only strict subclasses, while components
			// and resources must match the exact type. The matching type's find then looks up the
			// id.
			if (type == null)
			{
				Debug.LogError("Unknown selectable type when deserializing: " + typeName);
			}
			else if (type.IsSubclassOf(typeof(Character)))
			{
				selectable = Character.find(id);
			}
			else if (type.IsSubclassOf(typeof(Construction)))
			{
				selectable = Construction.find(id);
			}
			else if (type == typeof(ConstructionComponent))
			{
				selectable = ConstructionComponent.find(id);
			}
			else if (type == typeof(Resource))
			{
				selectable = Resource.find(id);
			}
			else if (type.IsSubclassOf(typeof(Ship)))
			{
				selectable = Ship.find(id);
			}
			else
			{
				Debug.LogError("Unknown selectable type when deserializing: " + typeName);
			}

			// Null comes back with a warning both for an unknown type and for an id that was not
			// found.
			if (selectable == null)
			{
				Debug.LogWarning("Error deserializing selectable: " + typeName + ", id: " + id);
			}
		
			return selectable;
		}
	}
}
