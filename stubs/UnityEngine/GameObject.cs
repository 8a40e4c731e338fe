// Stand-in for the Unity engine: GameObject with its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed partial class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeValue = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] private readonly Transform transformValue;

		/// <summary>
		/// Any string can be assigned as a tag here, unlike Unity, where assigning a tag not
		/// defined in the project throws.
		/// </summary>
		public string tag = "Untagged";

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transformValue = new Transform();
			transformValue.owner = this;
			components.Add(transformValue);
			Host.Register(this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !activeValue)
				{
					return false;
				}
				Transform parent = transformValue.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeValue == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeValue = value;
			bool now = activeInHierarchy;
			if (was != now)
			{
				Host.ActivationChanged(this, now);
			}
		}

		public bool CompareTag(string value)
		{
			return tag == value;
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transformValue.children.ToArray())
			{
				foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
				{
					yield return go;
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public Component GetComponentInChildren(Type type)
		{
			return SelfAndDescendants(false).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return SelfAndDescendants(includeInactive || isAsset).SelectMany(go => go.GetComponents<T>()).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return GetComponentsInParent<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy || isAsset)
				{
					found.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					received |= value == null ? Host.CallMessage(c, methodName) : Host.CallMessage(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			// The options argument is ignored and every object is sent DontRequireReceiver, so
			// nothing is reported when no object receives the message, unlike Unity, which with
			// RequireReceiver reports a missing receiver; SendMessageUpwards below does the same.
			foreach (GameObject go in SelfAndDescendants(false).ToArray())
			{
				go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>An active scene object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject root in Host.SceneObjects().Where(go => go.transform.parent == null && go.activeInHierarchy))
			{
				if (path.Length == 1)
				{
					GameObject found = root.SelfAndDescendants(false).FirstOrDefault(go => go.name == name);
					if (found != null)
					{
						return found;
					}
				}
				else if (root.name == path[0])
				{
					Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object uses gives null here, and FindGameObjectsWithTag gives an empty
			// array, unlike Unity, which throws when the tag is not defined in the project.
			return Host.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.SceneObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}
	}
}
