// Stand-in for the Unity engine's player loop: lifecycle messages by reflection, the frame loop that a host drives, coroutines, Invoke and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		private class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		private class PendingDestroy
		{
			public Object target;
			public float at;
		}

		/// <summary>The seconds one frame lasts.</summary>
		public static float frameSeconds = 1f / 30f;

		internal static int building;
		private static readonly List<GameObject> sceneObjects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return sceneObjects.Where(go => !go.destroyed).ToArray();
		}

		public static GameObject[] RootObjects()
		{
			return SceneObjects().Where(go => go.transform.parent == null).ToArray();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
			{
				sceneObjects.Add(go);
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo method;
			if (methods.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
			}
			methods[key] = method;
			return method;
		}

		/// <summary>Calls a message as the engine does: by name, on any visibility; an exception is logged, not thrown.</summary>
		internal static bool CallMessage(object target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null && args.Length == 1)
			{
				method = FindMethod(target.GetType(), name, 0);
				args = new object[0];
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)target, (IEnumerator)result, name);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>Calls a method by name and returns its result; used where code names a method as text.</summary>
		public static object Invoke(object target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null)
			{
				throw new MissingMethodException(target.GetType().Name, name);
			}
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isAsset)
			{
				return;
			}
			behaviours.Add(mb);
			if (building == 0 && c.gameObject.activeInHierarchy)
			{
				Wake(mb);
			}
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				CallMessage(mb, "OnEnable");
			}
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (building > 0)
			{
				return;
			}
			foreach (GameObject node in Subtree(go).ToArray())
			{
				foreach (MonoBehaviour mb in node.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed)
					{
						continue;
					}
					if (active)
					{
						Wake(mb);
					}
					else
					{
						StopRoutines(mb);
						if (mb.awoken && mb.enabled)
						{
							CallMessage(mb, "OnDisable");
						}
					}
				}
			}
		}

		/// <summary>The objects whose activity follows this one: it and its active-self descendants.</summary>
		private static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					foreach (GameObject node in Subtree(child.gameObject))
					{
						yield return node;
					}
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
		{
			if (enabled)
			{
				Wake(mb);
			}
			else if (mb.awoken)
			{
				CallMessage(mb, "OnDisable");
			}
		}

		private static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in mb.routines.ToArray())
			{
				StopCoroutine(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null)
			{
				c.done = true;
				return c;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Push(routine);
			owner.routines.Add(c);
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			c.done = true;
			c.owner.routines.Remove(c);
			routines.Remove(c);
		}

		private static bool Waiting(Coroutine c)
		{
			object w = c.waitingOn;
			if (w == null)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time < c.resumeAt;
			}
			if (w is Coroutine)
			{
				return !((Coroutine)w).done;
			}
			if (w is WWW)
			{
				return !((WWW)w).isDone;
			}
			if (w is AsyncOperation)
			{
				return !((AsyncOperation)w).isDone;
			}
			// Any other yield value, null, WaitForEndOfFrame and WaitForFixedUpdate included,
			// counts as ready, so the coroutine resumes at Frame's next coroutine pass, which
			// falls in the same frame when it was started or stepped during Start, Update or an
			// Invoke; Unity waits until the next frame after a yield null from a coroutine started
			// in Update, and resumes WaitForEndOfFrame at the end of the current frame.
			return false;
		}

		private static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					StopCoroutine(c);
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						StopCoroutine(c);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					c.stack.Push((IEnumerator)current);
					continue;
				}
				c.waitingOn = current;
				if (current is WaitForSeconds)
				{
					c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				}
				return;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			pendingDestroys.Add(new PendingDestroy { target = target, at = Time.time + delay });
		}

		internal static void DestroyNow(Object target)
		{
			GameObject go = target as GameObject;
			if (go != null)
			{
				// As in the engine, the whole hierarchy hears OnDisable and OnDestroy before any part of it counts as destroyed.
				NotifyDestroy(go);
				RemoveDestroyed(go);
				return;
			}
			Component component = target as Component;
			if (component != null)
			{
				// Destroying a Transform destroys its whole GameObject here, unlike Unity, which
				// refuses and logs an error that a Transform cannot be destroyed.
				if (component is Transform)
				{
					DestroyNow(component.gameObject);
					return;
				}
				DestroyComponent(component, component.gameObject.activeInHierarchy);
				component.gameObject.components.Remove(component);
				return;
			}
			target.destroyed = true;
		}

		private static void NotifyDestroy(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				NotifyDestroy(child.gameObject);
			}
			bool active = go.activeInHierarchy;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToArray())
			{
				NotifyDestroy(mb, active);
			}
		}

		private static void RemoveDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				RemoveDestroyed(child.gameObject);
			}
			foreach (Component c in go.components.ToArray())
			{
				behaviours.Remove(c as MonoBehaviour);
				c.destroyed = true;
			}
			go.destroyed = true;
			if (go.transform.parentValue != null)
			{
				go.transform.parentValue.children.Remove(go.transform);
			}
			sceneObjects.Remove(go);
		}

		private static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				NotifyDestroy(mb, active);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		private static void NotifyDestroy(MonoBehaviour mb, bool active)
		{
			StopRoutines(mb);
			CancelInvoke(mb, null);
			if (active && mb.awoken && mb.enabled)
			{
				CallMessage(mb, "OnDisable");
			}
			if (mb.awoken)
			{
				CallMessage(mb, "OnDestroy");
			}
		}

		/// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, OnGUI, then the destruction queue.</summary>
		public static void Frame()
		{
			Time.Advance(frameSeconds);
			MonoBehaviour[] live = behaviours.ToArray();
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					CallMessage(mb, "Start");
				}
			}
			// No FixedUpdate or physics step ever runs in this loop, unlike Unity, which calls
			// FixedUpdate at a fixed rate alongside Update.
			CallStarted(live, "Update");
			foreach (Invocation i in invocations.Where(i => i.at <= Time.time).ToArray())
			{
				if (!invocations.Contains(i))
				{
					continue;
				}
				if (i.repeat > 0f)
				{
					i.at += i.repeat;
				}
				else
				{
					invocations.Remove(i);
				}
				if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy)
				{
					CallMessage(i.owner, i.method);
				}
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.done && !Waiting(c))
				{
					c.waitingOn = null;
					Step(c);
				}
			}
			CallStarted(live, "LateUpdate");
			CallStarted(live, "OnGUI");
			foreach (PendingDestroy d in pendingDestroys.Where(d => d.at <= Time.time).ToArray())
			{
				pendingDestroys.Remove(d);
				if (d.target)
				{
					DestroyNow(d.target);
				}
			}
			Input.EndFrame();
		}

		/// <summary>Sends the message to the started behaviours of the frame that are still alive and enabled.</summary>
		private static void CallStarted(MonoBehaviour[] live, string message)
		{
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
				{
					CallMessage(mb, message);
				}
			}
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until the engine's time has moved on by the given seconds.</summary>
		public static void Seconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until the condition holds, waiting in real time between them (for network replies); false after the timeout.</summary>
		public static bool Until(Func<bool> condition, float timeoutSeconds = 10f)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end)
				{
					return false;
				}
				Frame();
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>The engine's message when the player pauses or resumes the application.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.isActiveAndEnabled)
				{
					CallMessage(mb, "OnApplicationPause", paused);
				}
			}
		}

		/// <summary>
		/// Quit only sends OnApplicationQuit; no object is disabled or destroyed afterwards, unlike
		/// Unity, which then unloads the objects with OnDisable and OnDestroy.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.isActiveAndEnabled)
				{
					CallMessage(mb, "OnApplicationQuit");
				}
			}
		}

		/// <summary>A click as NGUI delivers it: OnClick sent to the object, unless its collider is off.</summary>
		public static void Click(GameObject go)
		{
			Collider collider = go == null ? null : go.GetComponent<Collider>();
			if (go != null && go.activeInHierarchy && (collider == null || collider.enabled))
			{
				go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Destroys every scene object at once, as between two runs.</summary>
		public static void Reset()
		{
			foreach (GameObject go in RootObjects())
			{
				DestroyNow(go);
			}
			pendingDestroys.Clear();
			invocations.Clear();
			routines.Clear();
		}

		internal static void LoadScene()
		{
			foreach (GameObject go in RootObjects().Where(go => !go.keepOnLoad))
			{
				DestroyNow(go);
			}
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			building++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in map.ToArray())
				{
					if (pair.Key is Component && !(pair.Key is Transform))
					{
						CopyFields((Component)pair.Key, (Component)pair.Value, map);
					}
				}
				copy.name = source.name + "(Clone)";
				if (parent != null)
				{
					copy.transform.SetParent(parent, false);
				}
			}
			finally
			{
				building--;
			}
			if (copy.activeInHierarchy)
			{
				ActivationChanged(copy, true);
			}
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.activeValue = source.activeValue;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType());
					cc.owner = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			foreach (Component cc in copy.components)
			{
				ComponentAdded(cc);
			}
			return copy;
		}

		private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Serialization.SerializedFields(source.GetType()))
			{
				f.SetValue(target, Serialization.Copy(f.GetValue(source), map));
			}
		}
	}
}
