using System;
using System.IO;
using GameServer;
using Newtonsoft.Json.Linq;
using Tanks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the test classes share: the server stand-in on a free loopback port (started by the classes that
// talk to it, with a fresh state from its seed), the UI root, the player loaded from the server, and the
// screen read and clicked; after each test the server stops and every scene object is destroyed.
[Collection("Host")]
public abstract class GameTest : IDisposable
{
	protected readonly Server server = new Server();

	public virtual void Dispose()
	{
		server.Stop();
		Host.Reset();
	}

	protected static string Seed()
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"));
	}

	/// <summary>Starts the server stand-in from its seed, or from the given one, and points the client at it; the day's bonus is
	/// given already, so that a load pays nothing and shows no daily rewards.</summary>
	protected void Start(string seed = null)
	{
		server.Start(0, (seed ?? Seed()).Replace("\"bonusHours\": 24", "\"bonusHours\": 0"));
		NetworkHelper.serverUrl = server.url;
	}

	/// <summary>The query, loaded with the catalogue and the player as the server holds them now.</summary>
	protected static Query Load(Query query)
	{
		bool loaded = false;
		query.Load(delegate { loaded = true; });
		Assert.True(Host.Until(() => loaded));
		return query;
	}

	/// <summary>The player as the server holds it now.</summary>
	protected static Query Load()
	{
		return Load(new Query());
	}

	/// <summary>Starts the server stand-in and loads the player from it into a new Query.instance.</summary>
	protected void StartAndLoad()
	{
		Start();
		Load(Query.instance = new Query());
	}

	protected static User Player
	{
		get { return Query.instance.CurrentUser; }
	}

	/// <summary>The server's answer to a request, sent as another device would send it.</summary>
	protected static RequestResult Post(string method, string json = "{}")
	{
		RequestResult result = null;
		NetworkHelper.SendReceiveData<RequestResult>(method, json, (r, data) => result = r, r => result = r, null);
		Assert.True(Host.Until(() => result != null));
		return result;
	}

	/// <summary>The server's answer to a method, read as JSON.</summary>
	protected static JObject Ask(string method)
	{
		return JObject.Parse(Post(method).Data);
	}

	/// <summary>A new UI root, with a camera under it for the screens that need one.</summary>
	protected static GameObject Root(bool camera = false)
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		if (camera)
		{
			new GameObject("Camera", typeof(Camera)).transform.parent = root.transform;
		}
		return root;
	}

	/// <summary>A copy of the prefab under the UI root.</summary>
	protected static T Add<T>(string prefab) where T : Component
	{
		GameObject root = UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject;
		return NGUITools.AddChild(root, Resources.Load(prefab) as GameObject).GetComponent<T>();
	}

	protected static string Shown()
	{
		return UIPrinter.Print();
	}

	protected static void Until(string text)
	{
		Assert.True(Host.Until(() => Shown().Contains(text)), "not shown: " + text + "\n" + Shown());
	}

	protected static void Click(GameObject button)
	{
		Assert.NotNull(button);
		Host.Click(button);
		Host.Frame();
	}

	protected static void Click(string button)
	{
		Click(UIPrinter.FindButton(button));
	}
}
