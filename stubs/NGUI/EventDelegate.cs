// Stand-in for the NGUI library: EventDelegate, a call kept in a widget's event list.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Calls either a callback or a method of a script by name, as bound in the editor.</summary>
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool isValid
	{
		get { return mCallback != null || mTarget != null && !string.IsNullOrEmpty(mMethodName); }
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			Host.Invoke(mTarget, mMethodName);
			return true;
		}
		return false;
	}

	/// <summary>Runs the valid delegates of the list in order; the list may change while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i < list.Count && list[i] != del)
				{
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>Runs the list with current set to the sender, unless one is already running.</summary>
	internal static void Execute<T>(List<EventDelegate> list, ref T current, T sender) where T : class
	{
		if (current == null)
		{
			current = sender;
			try
			{
				Execute(list);
			}
			finally
			{
				current = null;
			}
		}
	}
}
