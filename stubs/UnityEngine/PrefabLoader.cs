// Stand-in for the Unity engine's prefab assets: builds a prefab from its plain text description, filling serialized fields as a prefab wired in the editor would have them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static partial class PrefabLoader
	{
		private const int MaxDepth = 6;
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Type FindType(string name)
		{
			Type type;
			if (types.TryGetValue(name, out type))
			{
				return type;
			}
			type = AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
			types[name] = type;
			return type;
		}

		/// <summary>Builds the prefab asset: the first line lists the root's components, each other line sets a field (see DESIGN.md);
		/// `a.b = ...` sets field b of child a, `a/b = ...` sets field b but places its child object under child a, `a.active = false` starts child a inactive,
		/// `b = &a/c` sets field b to the object already at path a/c; `-> Method` on the first line binds the root's button or toggle;
		/// `b = T * 3` of a list of a serializable class T makes three elements, each on a child b0, b1, b2.</summary>
		public static GameObject Load(string path, string[] lines)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject root = new GameObject(name, true);
			HashSet<string> assigned = new HashSet<string>();
			bool first = true;
			foreach (string raw in lines)
			{
				string line = Regex.Replace(raw, @"(^|\s)#.*$", string.Empty).Trim();
				if (line.Length == 0)
				{
					continue;
				}
				int eq = line.IndexOf('=');
				if (first && eq < 0)
				{
					int arrow = line.IndexOf("->", StringComparison.Ordinal);
					List<Component> added = AddComponents(root, arrow < 0 ? line : line.Substring(0, arrow));
					if (arrow >= 0)
					{
						Bind(added, root, line.Substring(arrow + 2).Trim());
					}
					first = false;
					continue;
				}
				first = false;
				if (eq < 0)
				{
					Debug.LogError("Prefab " + path + ": no '=' in line: " + line);
					continue;
				}
				string key = line.Substring(0, eq).Trim();
				GameObject target = root;
				string[] parts = key.Split('.');
				for (int i = 0; i < parts.Length - 1 && target != null; i++)
				{
					Transform child = target.transform.Find(parts[i]);
					target = child == null ? null : child.gameObject;
				}
				if (target == null)
				{
					Debug.LogError("Prefab " + path + ": no child for " + key);
					continue;
				}
				string fieldName = parts[parts.Length - 1];
				GameObject place = target;
				int slash = fieldName.LastIndexOf('/');
				if (slash >= 0)
				{
					Transform under = target.transform.Find(fieldName.Substring(0, slash));
					fieldName = fieldName.Substring(slash + 1);
					place = under == null ? null : under.gameObject;
				}
				if (place == null)
				{
					Debug.LogError("Prefab " + path + ": no child for " + key);
					continue;
				}
				Assign(path, target, place, fieldName, line.Substring(eq + 1).Trim(), assigned);
			}
			// A reference left unset in a Unity prefab stays null. Here every object field not
			// named in the description instead gets a newly made child holding the right
			// component, so scripts in the built prefab see a filled reference.
			AutoFill(root, 0, new List<Type>(), assigned);
			return root;
		}

		private static List<Component> AddComponents(GameObject go, string list)
		{
			List<Component> added = new List<Component>();
			foreach (string typeName in list.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
			{
				Type type = FindType(typeName);
				if (type == null)
				{
					Debug.LogError("Prefab: no component type " + typeName);
					continue;
				}
				added.Add(go.GetComponent(type) ?? go.AddComponent(type));
			}
			return added;
		}

		private static GameObject AddChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name, true);
			child.transform.parentValue = parent.transform;
			parent.transform.children.Add(child.transform);
			return child;
		}

		private static bool IsObjectType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		private static Type ElementType(Type t)
		{
			if (t.IsArray)
			{
				return t.GetElementType();
			}
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		private static object AsFieldValue(GameObject go, Type type)
		{
			if (type == typeof(GameObject))
			{
				return go;
			}
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
		}

		private static object MakeCollection(Type collectionType, IList items)
		{
			Type element = ElementType(collectionType);
			if (collectionType.IsArray)
			{
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				return array;
			}
			IList list = (IList)Activator.CreateInstance(collectionType);
			foreach (object item in items)
			{
				list.Add(item);
			}
			return list;
		}

		private static void Assign(string path, GameObject go, GameObject place, string fieldName, string text, HashSet<string> assigned)
		{
			if (fieldName == "active")
			{
				place.SetActive(bool.Parse(text));
				return;
			}
			string bind = null;
			int arrow = text.IndexOf("->", StringComparison.Ordinal);
			if (arrow >= 0)
			{
				bind = text.Substring(arrow + 2).Trim();
				text = text.Substring(0, arrow).Trim();
			}
			Component owner = null;
			FieldInfo field = null;
			PropertyInfo property = null;
			foreach (Component c in go.components)
			{
				field = Serialization.SerializedFields(c.GetType()).FirstOrDefault(f => f.Name == fieldName);
				if (field == null && !(c is Transform))
				{
					property = c.GetType().GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public);
					if (property != null && !property.CanWrite)
					{
						property = null;
					}
				}
				if (field != null || property != null)
				{
					owner = c;
					break;
				}
			}
			Type type = field != null ? field.FieldType : property != null ? property.PropertyType : null;
			if (type == null)
			{
				if (text.StartsWith("@") || text.Length == 0 || FindType(text.Split(',')[0].Trim()) == null)
				{
					Debug.LogError("Prefab " + path + ": no field " + fieldName);
					return;
				}
				Bind(AddComponents(AddChild(place, fieldName), text), go, bind);
				return;
			}
			assigned.Add(owner.GetInstanceID() + ":" + fieldName);
			object value = null;
			Type element = ElementType(type);
			Match many = Regex.Match(text, @"^(.*)\*\s*(\d+)$");
			if (text == "null")
			{
				value = null;
			}
			else if (text.StartsWith("&"))
			{
				Transform existing = go.transform.root.Find(text.Substring(1).Trim());
				value = existing == null ? null : AsFieldValue(existing.gameObject, type);
			}
			else if (text.StartsWith("@") && element == null)
			{
				value = Reference(text, type);
			}
			else if (element != null && (text.StartsWith("@") || IsObjectType(element)))
			{
				List<object> items = new List<object>();
				if (text.StartsWith("@"))
				{
					items.AddRange(text.Split(',').Select(s => Reference(s.Trim(), element)));
				}
				else
				{
					string components = many.Success ? many.Groups[1].Value.Trim() : text;
					int count = many.Success ? int.Parse(many.Groups[2].Value) : 1;
					for (int i = 0; i < count; i++)
					{
						GameObject child = AddChild(place, fieldName + i);
						Bind(AddComponents(child, components), go, bind);
						items.Add(AsFieldValue(child, element));
					}
				}
				value = MakeCollection(type, items);
			}
			else if (element != null && many.Success && element.IsDefined(typeof(SerializableAttribute), false))
			{
				List<object> items = new List<object>();
				for (int i = 0; i < int.Parse(many.Groups[2].Value); i++)
				{
					items.Add(Plain(element, AddChild(place, fieldName + i)));
				}
				value = MakeCollection(type, items);
			}
			else if (IsObjectType(type))
			{
				Transform existing = place.transform.Find(fieldName);
				GameObject child = existing != null ? existing.gameObject : AddChild(place, fieldName);
				List<Component> added = AddComponents(child, text);
				value = AsFieldValue(child, type);
				if (value is Component && !added.Contains((Component)value))
				{
					added.Insert(0, (Component)value);
				}
				Bind(added, go, bind);
			}
			else if (element != null)
			{
				value = MakeCollection(type, text.Split(',').Select(s => Parse(s.Trim(), element)).ToList());
			}
			else
			{
				value = Parse(text, type);
			}
			if (field != null)
			{
				field.SetValue(owner, value);
			}
			else
			{
				property.SetValue(owner, value);
			}
		}

		/// <summary>A serializable class's element on its own child object: its GameObject field holds that object, its other object fields children of it.</summary>
		private static object Plain(Type type, GameObject go)
		{
			object value = Activator.CreateInstance(type);
			foreach (FieldInfo f in Serialization.SerializedFields(type).Where(f => IsObjectType(f.FieldType)))
			{
				f.SetValue(value, f.FieldType == typeof(GameObject) ? go : AsFieldValue(AddChild(go, f.Name), f.FieldType));
			}
			return value;
		}

		private static object Reference(string text, Type type)
		{
			GameObject asset = Resources.Load(text.Substring(1).Trim()) as GameObject;
			return asset == null ? null : AsFieldValue(asset, type);
		}

		/// <summary>Adds a call of the named method of the prefab's script to the onClick (else onChange) list of the first listed component that has one;
		/// the script is the nearest one up from the object whose field is set, else any in the prefab.</summary>
		private static void Bind(List<Component> components, GameObject go, string method)
		{
			if (method == null)
			{
				return;
			}
			GameObject root = go.transform.root.gameObject;
			MonoBehaviour target = go.GetComponentsInParent<MonoBehaviour>(true).Concat(root.GetComponentsInChildren<MonoBehaviour>(true))
				.FirstOrDefault(m => m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
			foreach (Component c in components)
			{
				FieldInfo onClick = c.GetType().GetField("onClick", BindingFlags.Instance | BindingFlags.Public) ?? c.GetType().GetField("onChange", BindingFlags.Instance | BindingFlags.Public);
				if (onClick != null && target != null)
				{
					IList list = (IList)onClick.GetValue(c);
					list.Add(Activator.CreateInstance(ElementType(onClick.FieldType), target, method));
					return;
				}
			}
			Debug.LogError("Prefab: cannot bind " + method);
		}

		private static object Parse(string text, Type type)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string))
			{
				return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2).Replace("\\n", "\n") : text;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, text, true);
			}
			if (type == typeof(bool))
			{
				return bool.Parse(text);
			}
			if (type == typeof(Color) || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4))
			{
				float[] v = text.Trim('(', ')').Split(',').Select(s => float.Parse(s.Trim(), inv)).ToArray();
				float Get(int i, float d) => i < v.Length ? v[i] : d;
				if (type == typeof(Color)) return new Color(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 1f));
				if (type == typeof(Vector2)) return new Vector2(Get(0, 0f), Get(1, 0f));
				if (type == typeof(Vector3)) return new Vector3(Get(0, 0f), Get(1, 0f), Get(2, 0f));
				return new Vector4(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 0f));
			}
			return Convert.ChangeType(text, type, inv);
		}

		private static void AutoFill(GameObject go, int depth, List<Type> chain, HashSet<string> assigned)
		{
			List<Transform> explicitChildren = go.transform.children.ToList();
			foreach (Component c in go.components.ToArray())
			{
				if (c is Transform)
				{
					continue;
				}
				List<Type> inner = new List<Type>(chain) { c.GetType() };
				foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
				{
					if (assigned.Contains(c.GetInstanceID() + ":" + f.Name))
					{
						continue;
					}
					object current = f.GetValue(c);
					Type element = ElementType(f.FieldType);
					if (element != null)
					{
						if (current == null)
						{
							f.SetValue(c, MakeCollection(f.FieldType, new List<object>()));
						}
						continue;
					}
					if (!IsObjectType(f.FieldType) || current is Object && (Object)current || depth >= MaxDepth)
					{
						continue;
					}
					if (f.FieldType.IsAbstract || inner.Contains(f.FieldType) || f.FieldType.Assembly != typeof(Object).Assembly && f.FieldType != c.GetType() && IsScreen(f.FieldType))
					{
						continue;
					}
					// The new child is named after the field and filled the same way in turn, up
					// to MaxDepth levels. Abstract types, types already on the chain of owners and
					// screen types other than the owner's own stay null, as any unset field would
					// in Unity.
					GameObject child = AddChild(go, f.Name);
					f.SetValue(c, AsFieldValue(child, f.FieldType));
					AutoFill(child, depth + 1, inner, assigned);
				}
			}
			foreach (Transform child in explicitChildren)
			{
				AutoFill(child.gameObject, depth + 1, chain, assigned);
			}
		}

		/// <summary>A field holding another screen is a link set at run time, not a child of the prefab.</summary>
		private static bool IsScreen(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.Name == "UIMenu")
				{
					return true;
				}
			}
			return false;
		}
	}
}
