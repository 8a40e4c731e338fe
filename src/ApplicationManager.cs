/*
 * Keeps one persistent, application-wide MonoBehaviour that, outside the editor, writes a log file
 * under the persistent data path and records each distinct error or exception that reaches Unity's
 * log callback. Awake stores the instance, keeps it alive across scene loads, opens the log, caps
 * the frame rate and routes the native low-memory event to asset unloading. Pause and wake
 * handlers stop or restart analytics sessions and, on the main scene, request chat history.
 * SendReport builds user and device details into a mailto link, closing the log file before
 * opening it and reopening the log afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Tanks;
using UnityEngine;

public class ApplicationManager : MonoBehaviour
{
	public delegate void OnDeviceAwakeDelegate(bool awakeState);

	/// <summary>
	/// Appends lines to a file and keeps every accepted line in an in-memory buffer, dropping any
	/// entry identical to the one just before it.
	/// </summary>
	private class Logger
	{
		public System.IO.StreamWriter streamWriter;

		public string buffer;

		private string lastEvent;

		/// <summary>
		/// Appends to an existing file or creates a new one; Init must run before Append or
		/// Dispose, since both use the writer.
		/// </summary>
		public void Init(string path)
		{
			if (System.IO.File.Exists(path))
			{
				streamWriter = System.IO.File.AppendText(path);
			}
			else
			{
				streamWriter = System.IO.File.CreateText(path);
			}
		}

		public void Append(string data)
		{
			// Only consecutive duplicates are skipped, so the sequence A, A, B, A is stored as A,
			// B, A.
			if (data.Equals(lastEvent))
			{
				return;
			}
			this.buffer += data;
			this.streamWriter.WriteLine(data);
			// Flushing after every line keeps the file current even if the process ends without
			// Dispose.
			this.streamWriter.Flush();
			this.lastEvent = data;
		}

		public void Dispose()
		{
			this.streamWriter.Flush();
			this.streamWriter.Dispose();
			this.streamWriter.Close();
		}
	}

	private const string MailAddressTo = "support@studio.example";

	private const string MailSubject = "Issue";

	/// <summary>
	/// Set in Awake, so the last ApplicationManager to wake overwrites it.
	/// </summary>
	public static ApplicationManager instance;

	private Vector3 scrollPosition = Vector3.zero;

	private static ApplicationManager.Logger logger;

	/// <summary>
	/// Static so messages already reported are remembered for the life of the process; it grows
	/// with each new distinct error text.
	/// </summary>
	private static List<string> errorsList = new List<string>();

	public event ApplicationManager.OnDeviceAwakeDelegate OnDeviceAwake;

	private void Awake()
	{
		ApplicationManager.instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.Init();
		Application.targetFrameRate = 30;
		AndroidGPManager.instance.Init();
		SA_Singleton<AndroidNativeUtility>.instance.addEventListener("onLowMemory", new UnionAssets.FLE.EventHandlerFunction(this.OnReceiveMemoryWarning));
	}

	private void Init()
	{
		this.CheckAndClearLog();
		if (!Application.isEditor)
		{
			// No logger is created in the editor; OnGUI also returns early there, so it never
			// reads the null logger.
			ApplicationManager.logger = new ApplicationManager.Logger();
			ApplicationManager.logger.Init(this.GetLogFilePath());
			Application.RegisterLogCallback(new Application.LogCallback(this.HandleLog));
			ApplicationManager.logger.Append(DateTime.UtcNow.ToLongDateString());
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Session end and push retrieval happen only when pausing, not resuming, and only once the
		// client has loaded.
		if (pauseStatus && Query.instance.ClientLoaded)
		{
			AnaliticsManager.StopSession();
			Push.GetEventsForPush();
		}
	}

	public void OnAwakingDevice()
	{
		Debug.Log("Device Awaked!");
		ActionScreen.Hide();
		AnaliticsManager.StartSession();
		// History is requested for two channels: the global channel with its first character
		// removed, and the current user's clan id as a string.
		if (Application.loadedLevelName == "MainScene" && !ChatManager.Instance.IsConnected())
		{
			ChatManager.Instance.GetChatHistory(new string[]
			{
				ChatManager.GetGlobalChannel().Remove(0, 1),
				string.Empty + Query.instance.CurrentUser.clan_id
			}, null, null, null);
		}
	}

	private void OnGUI()
	{
		if (!Heap.isDev || Application.isEditor)
		{
			return;
		}
		if (!Tanks.SuperAdmin.show_log)
		{
			return;
		}
		// Starts the scroll view 85% of the way down the screen, leaving a 100-pixel-high log
		// strip at the bottom.
		GUILayout.Space(Screen.height * 0.85f);
		this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, false, true, new GUILayoutOption[]
		{
			GUILayout.Width(Screen.width),
			GUILayout.Height(100f)
		});
		GUILayout.Label(ApplicationManager.logger.buffer, new GUILayoutOption[0]);
		GUILayout.EndScrollView();
	}

	private void CloseLog()
	{
		if (ApplicationManager.logger != null)
		{
			ApplicationManager.logger.Dispose();
		}
	}

	private void CheckAndClearLog()
	{
		string logFilePath = this.GetLogFilePath();
		DateTime creationTime = System.IO.File.GetCreationTime(logFilePath);
		if ((DateTime.Now - creationTime).Days > 7 && System.IO.File.Exists(logFilePath))
		{
		}
	}

	private void OnApplicationQuit()
	{
		this.CloseLog();
	}

	public static void SetAllowSleep(bool allow, int? sleepTimeOut = null)
	{
		Debug.Log(string.Concat(new object[]
		{
			"SetAllowSleep:",
			allow,
			", scene:",
			Application.loadedLevelName
		}));
		// Maps to Unity's sleep constants: disallowing gives -1 (never sleep), allowing with no
		// timeout gives -2 (system setting), and otherwise the given timeout is used.
		Screen.sleepTimeout = ((!allow) ? -1 : ((!sleepTimeOut.HasValue) ? -2 : sleepTimeOut.Value));
	}

	public static string GetFilePath()
	{
		return Application.persistentDataPath + "/";
	}

	private string GetLogFilePath()
	{
		return ApplicationManager.GetFilePath() + "Log.txt";
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		switch (type)
		{
		case LogType.Error:
		case LogType.Exception:
			// Deduplication is by message text only, so the same message with a different stack
			// trace is ignored after its first occurrence; warnings and plain logs fall through
			// the switch untouched.
			if (!ApplicationManager.errorsList.Contains(logString))
			{
				this.SendLogsToServer(string.Format("{0}, {1}, {2}, {3}", new object[]
				{
					DateTime.Now,
					type,
					logString,
					stackTrace
				}), null, null, null, null);
				ApplicationManager.logger.Append(string.Format("{0}, {1}, {2}, {3}", new object[]
				{
					DateTime.Now,
					type,
					logString,
					stackTrace
				}));
				ApplicationManager.errorsList.Add(logString);
			}
			break;
		}
	}

	public void SendLogsToServer(string data, Action onComplete = null, Action<RequestResult> onGet = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("s", string.Empty + data);
	}

	private void OnMailSuccess()
	{
		Debug.Log("Test success");
	}

	private void OnMailFail()
	{
		Debug.Log("Test fail");
	}

	public void SendReport()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine("Name: " + Query.instance.CurrentUser.name);
		stringBuilder.AppendLine("Tag: #" + TriHex.GetCode(Query.instance.CurrentUser.id));
		stringBuilder.AppendLine("Version: " + Heap.version);
		stringBuilder.AppendLine("Device: " + SystemInfo.deviceModel);
		stringBuilder.AppendLine("OS:" + SystemInfo.operatingSystem);
		stringBuilder.AppendLine("RAM: " + SystemInfo.systemMemorySize);
		stringBuilder.AppendLine("Language: " + Application.systemLanguage);
		stringBuilder.AppendLine(string.Concat(new object[]
		{
			"Screen: ",
			Screen.width,
			'x',
			Screen.height
		}));
		if (System.IO.File.Exists(this.GetLogFilePath()))
		{
			// Closes the log writer before the mail link opens; if no log file exists, nothing is
			// closed.
			this.CloseLog();
		}
		// EscapeURL encodes spaces as '+', which a mail client can show literally in the body, so
		// they are replaced with %20.
		string url = string.Format("mailto:{0}?subject={1}&body={2}", ApplicationManager.MailAddressTo, WWW.EscapeURL(ApplicationManager.MailSubject), WWW.EscapeURL(stringBuilder.ToString()).Replace("+", "%20"));
		Application.OpenURL(url);
		if (System.IO.File.Exists(this.GetLogFilePath()))
		{
			// Reinitialising creates a fresh Logger that appends to the same file, and its
			// on-screen buffer restarts from a new date line.
			this.Init();
		}
	}

	private void OnReceiveMemoryWarning()
	{
		Debug.Log("Low memory warning!");
		// Frees assets that are no longer referenced, in response to the low-memory event
		// registered in Awake.
		Resources.UnloadUnusedAssets();
	}
}
