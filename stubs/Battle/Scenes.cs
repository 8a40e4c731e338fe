// Plain stand-ins for the loading of the battle's map: the scene load itself, whose objects the host creates (Application.levelLoaded).
using Tanks;
using UnityEngine;

public class ScenesLoader
{
	public static readonly ScenesLoader instance = new ScenesLoader();

	/// <summary>Loads the map's scene; the player is in battle from then on.</summary>
	public void Load(string sceneName)
	{
		Heap.menu = _Menu.Battle;
		Heap.awaitingPlayers = false;
		Application.LoadLevel(sceneName);
	}
}

public static class ProxyScene
{
	/// <summary>Loads the map through the loading scene.</summary>
	public static void TransitionLoadMap(string map)
	{
		ScenesLoader.instance.Load(map);
	}
}
