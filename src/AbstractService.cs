/*
 * Caches one object per Type with an optional expiry, evicting it on read once past due, and lets
 * derived services invoke delegates only when they are non-null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AbstractService
{
	/// <summary>
	/// Value2 holds an absolute expiry in TimeUtility.GetMs units, or -1 for none.
	/// </summary>
	private readonly Dictionary<Type, PairValue<object, double>> Cache = 
		new Dictionary<Type, PairValue<object, double>>();

	protected AbstractService(){
	}

	public T GetCache<T>()
	{
		PairValue<object, double> cachedValue;
		// Missing entries yield default(T), indistinguishable from a cached null or zero.
		if(!Cache.TryGetValue(typeof(T), out cachedValue)){
			return default(T);
		}

		var result = cachedValue.Value1;
		var keepAlive = cachedValue.Value2;

		// Store once
		if(keepAlive < 0d){
			// The cast throws if the object stored under typeof(T) is not a T.
			return (T)result;
		}

		// Test keepAlive
		if(keepAlive < Utility.TimeUtility.GetMs()){
			RemoveCache(typeof(T));
			return default(T);
		}

		return (T)result;
	}

	public void AddCache(Type type, object data, double keepAliveMinutes = -1d)
	{
		// Minutes become milliseconds: keepAliveMinutes 2 gives GetMs() + 120000; any negative
		// value stores -1, and re-adding a type replaces its entry.
		Cache[type] = new PairValue<object, double>(data,
		                                             keepAliveMinutes >= 0d
		                                             ? Utility.TimeUtility.GetMs() + (keepAliveMinutes) * 1000d * 60d
		                                             : -1d);
	}

	public bool RemoveCache(Type type)
	{
		return Cache.Remove(type);
	}

	public void RemoveAllCache()
	{
		Cache.Clear();
	}

	public void ProcessAction(Action action)
	{
		if(action != null){
			action();
		}
	}

	public void ProcessAction<T>(Action<T> action, T data)
	{
		if(action != null){
			action(data);
		}
	}

	public void ProcessAction<T1, T2>(Action<T1, T2> action, T1 data1, T2 data2)
	{
		if(action != null){
			action(data1, data2);
		}
	}
	
	public void ProcessAction<T1, T2,T3>(Action<T1, T2,T3> action, T1 data1, T2 data2,T3 data3)
	{
		if(action != null){
			action(data1, data2,data3);
		}
	}
	
	public void ProcessAction<T1, T2,T3,T4>(Action<T1, T2,T3,T4> action, T1 data1, T2 data2,T3 data3,T4 data4)
	{
		if(action != null){
			action(data1, data2,data3,data4);
		}
	}
}
