// Stand-in for the Android native plug-ins (native utility events, local notifications, message boxes) and the Google Play sign-in manager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();

	public delegate void DataEventHandlerFunction(CEvent e);
}

public class CEvent
{
	public readonly string name;
	public readonly object data;

	public CEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
	}
}

/// <summary>One instance of T for the whole program, as the plug-ins keep it.</summary>
public static class SA_Singleton<T> where T : new()
{
	private static T single;

	public static T instance
	{
		get
		{
			if (single == null)
			{
				single = new T();
			}
			return single;
		}
	}
}

/// <summary>The native utility: the device's events (such as "onLowMemory") reach the listeners added for them.</summary>
public class AndroidNativeUtility
{
	private readonly Dictionary<string, List<UnionAssets.FLE.EventHandlerFunction>> listeners = new Dictionary<string, List<UnionAssets.FLE.EventHandlerFunction>>();

	public void addEventListener(string eventName, UnionAssets.FLE.EventHandlerFunction handler)
	{
		if (!listeners.ContainsKey(eventName))
		{
			listeners[eventName] = new List<UnionAssets.FLE.EventHandlerFunction>();
		}
		listeners[eventName].Add(handler);
	}

	/// <summary>The device raising an event, as the host does it.</summary>
	public void dispatch(string eventName)
	{
		List<UnionAssets.FLE.EventHandlerFunction> handlers;
		if (listeners.TryGetValue(eventName, out handlers))
		{
			foreach (UnionAssets.FLE.EventHandlerFunction handler in handlers.ToArray())
			{
				handler();
			}
		}
	}
}

/// <summary>Google Play sign-in: there is no Play service here, so the player stays signed out.</summary>
public class AndroidGPManager
{
	public static readonly AndroidGPManager instance = new AndroidGPManager();

	public bool isInitialized;

	public bool isSignedIn
	{
		get { return false; }
	}

	public void Init()
	{
		isInitialized = true;
	}
}

/// <summary>Local notifications are kept in a list, as the device would hold them, and printed as it would show them.</summary>
public class AndroidNotificationManager
{
	public class Notification
	{
		public int id;
		public string title;
		public string message;
		public int seconds;
	}

	public static readonly AndroidNotificationManager instance = new AndroidNotificationManager();

	public readonly List<Notification> scheduled = new List<Notification>();

	private int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		Notification n = new Notification { id = ++lastId, title = title, message = message, seconds = seconds };
		scheduled.Add(n);
		Console.WriteLine("[Notification in " + seconds + " s] " + title + ": " + message);
		return n.id;
	}

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
	}
}

/// <summary>A native message box; the last one shown is kept, as the screen would show it, and logged.</summary>
public class AndroidMessage
{
	public static AndroidMessage last;

	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message)
	{
		last = new AndroidMessage { title = title, message = message };
		Debug.Log("Android message: " + title + ": " + message);
		return last;
	}
}
