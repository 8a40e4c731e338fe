// Stand-in for the Unity engine: Component, Transform, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner == null ? null : owner.transform; }
		}

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set { if (owner == null) base.name = value; else owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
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

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			owner.BroadcastMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
		{
			owner.SendMessageUpwards(methodName, value, options);
		}

		public bool CompareTag(string value)
		{
			return owner.CompareTag(value);
		}
	}

	public partial class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		/// <summary>
		/// The world position here scales by the parents' lossyScale but never applies their
		/// rotation, unlike Unity, which rotates the local offset by the parent's rotation; the
		/// setter undoes only the scale in the same way.
		/// </summary>
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
			set
			{
				if (parentValue == null)
				{
					localPosition = value;
					return;
				}
				Vector3 scale = parentValue.lossyScale;
				Vector3 offset = value - parentValue.position;
				localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
			}
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		/// <summary>
		/// rotation reads and writes localRotation alone in this stub, unlike Unity, where it is
		/// the world rotation composed with every parent's rotation.
		/// </summary>
		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return localEulerAngles; }
			set { localEulerAngles = value; }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		/// <summary>
		/// worldPositionStays is ignored, and localPosition, localRotation and localScale are kept
		/// as they are, unlike Unity, which with true recomputes the local values so the world
		/// position, rotation and scale stay the same.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (parentValue == newParent)
			{
				return;
			}
			bool was = gameObject.activeInHierarchy;
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
			}
			parentValue = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now)
			{
				Host.ActivationChanged(gameObject, now);
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == other)
				{
					return true;
				}
			}
			return false;
		}

		public int GetSiblingIndex()
		{
			return parentValue == null ? 0 : parentValue.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentValue != null)
			{
				parentValue.children.Remove(this);
				parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
			}
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
			{
				child.parent = null;
			}
		}

		/// <summary>
		/// Translate adds straight to localPosition, unlike Unity, whose default Space.Self moves
		/// along the transform's own rotated axes.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			localPosition += translation;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localEulerAngles += eulerAngles;
		}

		/// <summary>
		/// LookAt does nothing in this stub, unlike Unity, which turns the transform so its forward
		/// axis points at the target.
		/// </summary>
		public void LookAt(Transform target)
		{
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public partial class Behaviour : Component
	{
		[SerializeField] internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				if (this is MonoBehaviour && gameObject != null && gameObject.activeInHierarchy)
				{
					Host.EnabledChanged((MonoBehaviour)this, value);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal string methodName;
	}

	public partial class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)(value == null ? Host.Invoke(this, methodName) : Host.Invoke(this, methodName, value));
			return Host.StartCoroutine(this, routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in routines.Where(c => c.stack.Count > 0 && c.stack.Last() == routine).ToArray())
			{
				Host.StopCoroutine(c);
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				Host.StopCoroutine(routine);
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.Where(c => c.methodName == methodName).ToArray())
			{
				Host.StopCoroutine(c);
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				Host.StopCoroutine(c);
			}
		}

		public void Invoke(string methodName, float time)
		{
			Host.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Host.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Host.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Host.IsInvoking(this, methodName);
		}

		public bool IsInvoking()
		{
			return Host.IsInvoking(this, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
