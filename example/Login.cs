using System;
using Tanks;
using UnityEngine;

/// <summary>
/// The start's login: points the client at the game server, loads Query as the game does at start
/// and prints the player.
/// </summary>
static class Login
{
	public static bool Run(string serverUrl)
	{
		NetworkHelper.serverUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
		bool loaded = false;
		string failure = null;
		Query.instance.Load(delegate { loaded = true; }, delegate(RequestResult result) { failure = result.ErrorKey; }, delegate(string error) { failure = error; });
		if (!Host.Until(() => loaded || failure != null, 10f))
		{
			failure = "no answer from " + NetworkHelper.serverUrl;
		}
		if (failure != null)
		{
			Console.WriteLine("Login failed: " + failure);
			return false;
		}
		Host.Frame();
		User user = Query.instance.CurrentUser;
		Console.WriteLine("Logged in: " + user.name + ", level " + user.level + ", money " + user.money + ", gold " + user.gold);
		return true;
	}
}
