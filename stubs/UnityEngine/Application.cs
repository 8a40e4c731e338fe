// Stand-in for the Unity engine: Application, Debug with log callbacks, Time, Screen, SystemInfo, PlayerPrefs, Input and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Russian = 30,
		Spanish = 34,
		Unknown = 42
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone = true;
		public float progress = 1f;
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback logCallback;
		private static string dataFolder;

		/// <summary>The folder kept between runs: the setting TANKS_DATA_PATH, else a folder under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
				{
					dataFolder = Environment.GetEnvironmentVariable("TANKS_DATA_PATH");
					if (string.IsNullOrEmpty(dataFolder))
					{
						dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tanks-client");
					}
				}
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
			set
			{
				// Unity's persistentDataPath is read-only. Setting it here also drops the loaded
				// PlayerPrefs, so they are read again from the new folder.
				dataFolder = value;
				PlayerPrefs.Reload();
			}
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static string temporaryCachePath
		{
			get { return Path.GetTempPath(); }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			// Fixed true whatever platform holds, whereas Unity answers by the platform it runs
			// on.
			get { return true; }
		}

		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string version = "1.0";

		public static string bundleIdentifier = "com.studio.tanks";

		public static int targetFrameRate = -1;

		public static bool runInBackground;

		public static string loadedLevelName = string.Empty;

		public static int loadedLevel;

		/// <summary>The address the last OpenURL was given.</summary>
		public static string openedURL;

		public static void OpenURL(string url)
		{
			openedURL = url;
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Host.Quit();
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		public static void RegisterLogCallbackThreaded(LogCallback handler)
		{
			logCallback = handler;
		}

		public static event LogCallback logMessageReceived;

		/// <summary>Unloads the scene's objects but those kept with DontDestroyOnLoad; the host then builds the new scene.</summary>
		public static void LoadLevel(string name)
		{
			// Unity finishes a level load after the current frame. Here the load is complete when
			// this call returns.
			Host.LoadScene();
			loadedLevelName = name;
			// Counts loads, unlike Unity's loadedLevel, which is the build index of the loaded
			// scene.
			loadedLevel++;
			if (levelLoaded != null)
			{
				levelLoaded(name);
			}
		}

		public static void LoadLevel(int index)
		{
			// Unity loads by build index. Here the index is only turned into a name, so
			// LoadLevel(2) loads the level named "2".
			LoadLevel(index.ToString());
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			// Returned already done, since the load above is complete. Unity's operation finishes
			// over later frames.
			return new AsyncOperation();
		}

		/// <summary>The host's part of a scene load: it creates the objects that the scene would hold.</summary>
		public static event Action<string> levelLoaded;

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			if (logCallback != null)
			{
				logCallback(condition, stackTrace, type);
			}
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
		}
	}

	public static partial class Debug
	{
		public static bool isDebugBuild = true;

		/// <summary>Whether log lines are also printed to the console.</summary>
		public static bool print = Environment.GetEnvironmentVariable("TANKS_QUIET") == null;

		private static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (print)
			{
				Console.WriteLine((type == LogType.Log ? string.Empty : "[" + type + "] ") + text);
			}
			Application.Log(text, stackTrace, type);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message, Environment.StackTrace);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, Environment.StackTrace);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message, Environment.StackTrace);
		}

		public static void LogError(object message, Object context)
		{
			// Hands the clamped factor straight to OnUpdate. NGUI's tweener first shapes it by its
			// method and animationCurve, which this stub lacks, so progress here is always linear.
			LogError(message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public static partial class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// Unity restarts this at each level load. Here it always equals time.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			realtimeSinceStartup += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}
	}

	public static partial class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static int sleepTimeout = -2;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static partial class SystemInfo
	{
		public static string deviceModel = "Stand-in device";
		public static string deviceName = Environment.MachineName;
		public static string deviceUniqueIdentifier = "stand-in-device";
		public static string operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static int graphicsMemorySize = 512;
		public static int processorCount = Environment.ProcessorCount;
	}

	/// <summary>Kept in the file PlayerPrefs.txt under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		internal static void Reload()
		{
			values = null;
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
							{
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
							}
						}
					}
				}
				return values;
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			// Written to disk on every change, whereas Unity writes only on Save or when the
			// application quits.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			// Unity keeps each key's type, so GetInt on a key set by SetString gives the default.
			// Here any stored text that parses as an int is returned, such as "42".
			return int.TryParse(GetString(key, null), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float value;
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323
	}

	/// <summary>Keys pressed and released by the host, seen for one frame.</summary>
	public static partial class Input
	{
		private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> releasedNow = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static int touchCount;

		public static void PressKey(KeyCode key)
		{
			released.Add(key);
		}

		internal static void EndFrame()
		{
			releasedNow.Clear();
			releasedNow.UnionWith(released);
			released.Clear();
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return releasedNow.Contains(key) || released.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			// A key given to PressKey counts as down, held and released alike, for the rest of
			// that frame and the next. Unity reports these on different frames.
			return GetKeyUp(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return GetKeyUp(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly string kind;
		internal readonly float value;

		internal GUILayoutOption(string kind, float value)
		{
			this.kind = kind;
			this.value = value;
		}
	}

	/// <summary>The immediate-mode GUI: each frame's drawn labels are kept in <see cref="drawn"/>, as the screen would show them.</summary>
	public static partial class GUI
	{
		public static readonly List<string> drawn = new List<string>();
		private static int lastFrame = -1;

		internal static void Draw(string text)
		{
			if (lastFrame != Time.frameCount)
			{
				drawn.Clear();
				lastFrame = Time.frameCount;
			}
			drawn.Add(text);
		}

		public static void Label(Rect position, string text)
		{
			Draw(text);
		}

		public static bool Button(Rect position, string text)
		{
			Draw("[" + text + "]");
			// Always false. Unity returns true on the frame the button is clicked; here a button
			// can only be seen in drawn.
			return false;
		}
	}

	public static partial class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption("width", width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption("height", height);
		}

		public static void Space(float pixels)
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Draw(text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Draw("[" + text + "]");
			return false;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}
}
