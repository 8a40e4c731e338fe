using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends a method and its JSON to the game server and hands the answer on: "OK" to onComplete,
/// another error key to onError, a failed transport to onFail. The requests run as coroutines on
/// one host object that lives across scenes.
/// </summary>
public class NetworkHelper : MonoBehaviour
{
	/// <summary>
	/// The game server's address, from TANKS_SERVER when set; the method's name is appended to it.
	/// </summary>
	public static string serverUrl = Environment.GetEnvironmentVariable("TANKS_SERVER") ?? "http://127.0.0.1:5180/";

	private static NetworkHelper instance;

	private static NetworkHelper Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("NetworkHelper");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<NetworkHelper>();
			}
			return instance;
		}
	}

	/// <summary>
	/// onComplete gets the data read as T with the data's JSON text; for T = string the text itself,
	/// for T = RequestResult the whole answer.
	/// </summary>
	public static void SendReceiveData<T>(string method, string json, Action<T, string> onComplete, Action<RequestResult> onError, Action<string> onFail)
	{
		Instance.StartCoroutine(Send(method, json, onComplete, onError, onFail));
	}

	private static IEnumerator Send<T>(string method, string json, Action<T, string> onComplete, Action<RequestResult> onError, Action<string> onFail)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		WWW www = new WWW(serverUrl + method, Encoding.UTF8.GetBytes(json), headers);
		yield return www;

		RequestResult result = null;
		string error = www.error;
		if (error == null)
		{
			try
			{
				result = JsonHelper.JsonTo<RequestResult>(www.text);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
		if (result == null)
		{
			Debug.LogWarning(method + " failed: " + (error ?? "empty answer"));
			if (onFail != null)
			{
				onFail(error ?? "empty answer");
			}
			yield break;
		}
		if (result.ErrorKey != "OK")
		{
			Debug.LogWarning(method + ": " + result.ErrorKey);
			if (onError != null)
			{
				onError(result);
			}
			yield break;
		}
		if (onComplete != null)
		{
			onComplete(Read<T>(result), result.Data);
		}
	}

	private static T Read<T>(RequestResult result)
	{
		if (typeof(T) == typeof(RequestResult))
		{
			return (T)(object)result;
		}
		if (typeof(T) == typeof(string))
		{
			return (T)(object)result.Data;
		}
		return string.IsNullOrEmpty(result.Data) ? default(T) : JsonHelper.JsonTo<T>(result.Data);
	}
}
