/*
 * Starts the first scene's ApplicationManager against a temporary persistent data folder and
 * checks what it does from start to quit. The tests cover the dated log file and its deduplicated
 * errors, the support mail, sleep timeouts, low-memory handling, the developer log view, notices
 * scheduled on pause and the session resumed when the device wakes. The constructor points
 * persistentDataPath at the fresh folder before the manager is added, so each test reads a Log.txt
 * that no other test has touched. Most tests then drive frames, pauses and quits through Host and
 * read the file back with ReadLog.
 */
using System;
using System.IO;
using System.Linq;
using Tanks;
using UnityEngine;
using Xunit;

// The first scene's ApplicationManager, started as the example starts it, with its log in a folder of its own.
public class StartTests : GameTest
{
	private readonly string folder = Path.Combine(Path.GetTempPath(), "tanks-start-" + Guid.NewGuid().ToString("N"));
	private ApplicationManager manager;

	public StartTests()
	{
		// Set before the component is added, so the log the manager opens is found under this
		// folder.
		Application.persistentDataPath = folder;
		Start();
		Query.instance = new Query();
		manager = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
	}

	public override void Dispose()
	{
		// Clears the log callback before the shared teardown, so nothing registered during this
		// test keeps receiving later messages.
		Application.RegisterLogCallback(null);
		base.Dispose();
	}

	private string LogFile
	{
		get { return Path.Combine(folder, "Log.txt"); }
	}

	private string ReadLog()
	{
		// Read and write sharing is requested because the manager may still hold Log.txt open for
		// writing while the test reads it.
		using (FileStream stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		using (StreamReader reader = new StreamReader(stream))
		{
			return reader.ReadToEnd();
		}
	}

	[Fact]
	public void StartWritesTheDateAndEachErrorOnce()
	{
		Assert.Same(manager, ApplicationManager.instance);
		// The Guid makes the text unique, so the count below sees only these two calls; the log
		// must keep just one of them.
		string error = "broken " + Guid.NewGuid();
		Debug.LogError(error);
		Debug.LogError(error);
		string log = ReadLog();
		Assert.StartsWith(DateTime.UtcNow.ToLongDateString(), log);
		Assert.Equal(1, log.Split('\n').Count(l => l.Contains(error)));
	}

	[Fact]
	public void TheLogIsAppendedOnTheNextStartAndClosedOnQuit()
	{
		Host.Quit();
		// Opening with FileShare.None throws if Quit left the file open, so getting past this
		// block shows the log was closed.
		using (new FileStream(LogFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
		{
		}
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		// Two starts give two date lines. The "\r" case matches lines that kept a CRLF ending
		// after Split('\n').
		Assert.Equal(2, ReadLog().Split('\n').Count(l => l == DateTime.UtcNow.ToLongDateString() || l == DateTime.UtcNow.ToLongDateString() + "\r"));
	}

	[Fact]
	public void SendReportOpensTheMailWithThePlayersDetails()
	{
		Load(Query.instance);
		manager.SendReport();
		Assert.StartsWith("mailto:support@studio.example?subject=Issue&body=", Application.openedURL);
		// Five is the length of "body=", so the substring is the mail body, which is then
		// unescaped.
		string body = Uri.UnescapeDataString(Application.openedURL.Substring(Application.openedURL.IndexOf("body=") + 5));
		Assert.Contains("Name: " + Query.instance.CurrentUser.name, body);
		Assert.Contains("Tag: #" + TriHex.GetCode(Query.instance.CurrentUser.id), body);
		Assert.Contains("Screen: " + Screen.width + "x" + Screen.height, body);
		// An error logged after the report still reaches the file, so sending the report leaves
		// the log open.
		Debug.LogError("after the report " + Guid.NewGuid());
		Assert.Contains("after the report", ReadLog());
	}

	[Fact]
	public void SetAllowSleepChoosesTheTimeout()
	{
		ApplicationManager.SetAllowSleep(false);
		Assert.Equal(-1, Screen.sleepTimeout);
		ApplicationManager.SetAllowSleep(true);
		// -1 and -2 are Unity's SleepTimeout.NeverSleep and SleepTimeout.SystemSetting; a timeout
		// that is passed in is used as given.
		Assert.Equal(-2, Screen.sleepTimeout);
		ApplicationManager.SetAllowSleep(true, 60);
		Assert.Equal(60, Screen.sleepTimeout);
	}

	[Fact]
	public void LowMemoryIsHandled()
	{
		bool warned = false;
		Application.LogCallback listen = delegate(string text, string trace, LogType type) { warned |= text == "Low memory warning!"; };
		Application.logMessageReceived += listen;
		SA_Singleton<AndroidNativeUtility>.instance.dispatch("onLowMemory");
		Application.logMessageReceived -= listen;
		Assert.True(warned);
	}

	[Fact]
	public void TheLogViewShowsOnlyInADeveloperBuildWithTheSwitchOn()
	{
		SuperAdmin.show_log = true;
		Heap.isDev = false;
		Host.Frame();
		Assert.DoesNotContain(GUI.drawn, t => t.Contains(DateTime.UtcNow.ToLongDateString()));
		Heap.isDev = true;
		Host.Frame();
		// Reset before asserting, so a failing assertion cannot leave the developer flag on for
		// later tests.
		Heap.isDev = false;
		Assert.Contains(GUI.drawn, t => t.Contains(DateTime.UtcNow.ToLongDateString()));
	}

	[Fact]
	public void PauseSchedulesTheNoticesOnceTheClientIsLoaded()
	{
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
		Host.Pause(true);
		// Pausing before the client is loaded schedules nothing.
		Assert.Empty(AndroidNotificationManager.instance.scheduled);
		Load(Query.instance);
		Host.Pause(true);
		Assert.Equal("StopSession", AnaliticsManager.events.Last());
		Assert.Contains(AndroidNotificationManager.instance.scheduled, n => n.message == Localization.Get("PUSH_RETENTION"));
	}

	[Fact]
	public void AwakingTheDeviceHidesTheWaitAndReadsTheChat()
	{
		Load(Query.instance);
		Root();
		ActionScreen.Show("WAIT");
		Application.loadedLevelName = "MainScene";
		manager.OnAwakingDevice();
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<ActionScreen>());
		Assert.Equal("StartSession", AnaliticsManager.events.Last());
		Assert.True(Host.Until(() => ChatManager.Instance.IsConnected()));
		// Restores the level name so later tests don't run as if in MainScene.
		Application.loadedLevelName = string.Empty;
	}
}
