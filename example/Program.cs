using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

// The host's part: the objects of the first scene (with the main screen and the network lobby) and of each scene loaded (Scene),
// then the frame loop driven by typed lines:
//   show <Screen> [args...]   the screen's static Show (TopMenu: the scene's bar); callbacks print when they run;
//                             a data word in JSON ({...}, [...]) is read with JsonHelper
//   call <Type>.<Method> [args...]  a public method of the scene's object of the type or of the service's instance,
//                             words as for show; the result printed
//   hide <Screen>             the screen's static Hide (Message, ActionScreen)
//   click <Handler>           a public handler of the top screen, as its bound button would call it
//                             (else the button of that name or caption, a path a/b or the n-th of a name, name#n, clicked)
//   type <input> [text]       typing into the input of that name (path or name#n): its onChange runs
//   place <prefab or Type> [field=value...]  a widget from its prefab under the UI Root (a type with no prefab:
//                             its object with those fields)
//   pause on|off              the engine's OnApplicationPause
//   tree <id> <Task> field=value ... ; <Task> ...  a tutorial tree handed to the scene's TutorialLauncher
//                             (a part "SharedTransform Name=object" sets a tree variable)
//   frames <n>, seconds <t>   run the loop
//   wait <t>                  run the loop for t seconds of real time at the frames' pace, as the server's answers need
//   print                     the active user interface as text
//   login <url>               loads the player from the game server
//   layer <id> <objects...>   a screen's tutorial layer, as its prefab carries it, shown under the UI Root
//   quit
public static class Program
{
	public static void Main(string[] args)
	{
		GameObject manager = new GameObject("ApplicationManager");
		manager.AddComponent<ApplicationManager>();
		Application.loadedLevelName = "MainScene";
		Scene.Build(Application.loadedLevelName);
		Application.levelLoaded += Scene.Build;
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("NetworkMenu", typeof(PhotonView), typeof(NetworkMenu), typeof(NetworkInterface)));
		Host.Frame();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
			if (words.Count == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Run(words[0], words.Skip(1).ToList()))
				{
					return;
				}
			}
			catch (Exception e)
			{
				e = e.InnerException ?? e;
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
			}
		}
	}

	private static bool Run(string command, List<string> args)
	{
		switch (command)
		{
			case "show":
				Call(args[0], "Show", args.Skip(1).ToList());
				Host.Frame();
				break;
			case "call":
				int dot = args[0].LastIndexOf('.');
				Call(args[0].Substring(0, dot), args[0].Substring(dot + 1), args.Skip(1).ToList());
				Host.Frame();
				break;
			case "hide":
				Type screen = FindType(args[0]);
				MethodInfo hide = screen == null ? null : screen.GetMethod("Hide", BindingFlags.Public | BindingFlags.Static);
				if (hide == null)
				{
					Console.WriteLine(args[0] + " has no static Hide");
					break;
				}
				hide.Invoke(null, null);
				Host.Frame();
				break;
			case "type":
				Pick(args[0]).GetComponent<UIInput>().value = string.Join(" ", args.Skip(1));
				Host.Frame();
				break;
			case "place":
				Scene.Place(args[0], args.Skip(1).ToList());
				Host.Frame();
				break;
			case "pause":
				Host.Pause(args[0] == "on");
				Host.Frame();
				break;
			case "tree":
				Scene.Tree(args[0], args.Skip(1).ToList());
				Host.Frame();
				break;
			case "click":
				Click(args[0]);
				Host.Frame();
				break;
			case "frames":
				Host.Frames(int.Parse(args[0]));
				break;
			case "seconds":
				Host.Seconds(float.Parse(args[0], CultureInfo.InvariantCulture));
				break;
			case "wait":
				Host.Until(() => { System.Threading.Thread.Sleep((int)(Host.frameSeconds * 1000f)); return false; }, float.Parse(args[0], CultureInfo.InvariantCulture));
				break;
			case "print":
				string shown = UIPrinter.Print();
				Console.Write(shown.Length > 0 ? shown : "(nothing shown)\n");
				break;
			case "login":
				Login.Run(args[0]);
				break;
			case "layer":
				GameObject layer = new GameObject("UITutorialLayer");
				layer.SetActive(false);
				layer.transform.parent = GameObject.Find("UI Root").transform;
				UITutorialLayer tutorial = layer.AddComponent<UITutorialLayer>();
				tutorial.id = args[0];
				tutorial.objects = args.Skip(1).Select(GameObject.Find).ToList();
				layer.SetActive(true);
				Host.Frame();
				break;
			case "quit":
				Application.Quit();
				return false;
			default:
				Console.WriteLine("unknown command " + command);
				break;
		}
		return true;
	}

	public static Type FindType(string name)
	{
		IEnumerable<Type> types = new[] { typeof(UIMenu).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes());
		return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
	}

	/// <summary>
	/// A static method, else one of the scene's object of the type (an active one first; a service: its Instance). The words fill the parameters
	/// that are not callbacks, in order; callbacks print their call; a result is printed.
	/// </summary>
	private static void Call(string typeName, string name, List<string> words)
	{
		Type type = FindType(typeName);
		if (type == null)
		{
			Console.WriteLine("no type " + typeName);
			return;
		}
		BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
		object target = null;
		if (type.GetMethods(flags).All(m => m.Name != name))
		{
			flags = BindingFlags.Public | BindingFlags.Instance;
			target = typeof(Component).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectOfType(type)
				?? Host.RootObjects().SelectMany(go => go.GetComponentsInChildren<Component>(true)).FirstOrDefault(type.IsInstanceOfType) : Instance(type);
			if (target == null)
			{
				Console.WriteLine("no " + typeName + " in the scene");
				return;
			}
		}
		MethodInfo method = type.GetMethods(flags).Where(m => m.Name == name).FirstOrDefault(m =>
		{
			ParameterInfo[] values = m.GetParameters().Where(p => !IsCallback(p.ParameterType)).ToArray();
			return words.Count <= values.Length && words.Count >= values.Count(p => !p.HasDefaultValue);
		});
		if (method == null)
		{
			Console.WriteLine("no " + typeName + "." + name + " for " + words.Count + " arguments");
			return;
		}
		List<object> values = new List<object>();
		int next = 0;
		foreach (ParameterInfo p in method.GetParameters())
		{
			if (IsCallback(p.ParameterType))
			{
				values.Add(Callback(p.ParameterType, p.Name));
			}
			else if (next < words.Count)
			{
				values.Add(Convert(words[next++], p.ParameterType));
			}
			else
			{
				values.Add(p.DefaultValue);
			}
		}
		object result = method.Invoke(target, values.ToArray());
		if (method.ReturnType != typeof(void) && name != "Show")
		{
			Console.WriteLine("= " + Text(result));
		}
	}

	/// <summary>A service's single instance: its static Instance property or instance field.</summary>
	private static object Instance(Type type)
	{
		PropertyInfo property = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
		FieldInfo field = type.GetField("instance", BindingFlags.Public | BindingFlags.Static);
		return property != null ? property.GetValue(null) : field != null ? field.GetValue(null) : null;
	}

	private static bool IsCallback(Type type)
	{
		return typeof(Delegate).IsAssignableFrom(type);
	}

	public static object Convert(string word, Type type)
	{
		type = Nullable.GetUnderlyingType(type) ?? type;
		if (type == typeof(string))
		{
			return word;
		}
		if (type == typeof(bool))
		{
			return word == "1" || word.ToLowerInvariant() == "true";
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, word, true);
		}
		if (type == typeof(GameObject))
		{
			return GameObject.Find(word);
		}
		if (typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = GameObject.Find(word);
			return go == null ? null : go.GetComponent(type);
		}
		if (type == typeof(Tanks.HangarUnit))
		{
			return Query.instance.Units.Find(u => u.id == int.Parse(word));
		}
		if (type == typeof(Tanks.UserCrew))
		{
			return Query.instance.GetUserCrew(int.Parse(word));
		}
		if (type.IsPrimitive)
		{
			return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
		}
		if (word.StartsWith("{") || word.StartsWith("["))
		{
			return typeof(JsonHelper).GetMethod("JsonTo").MakeGenericMethod(type).Invoke(null, new object[] { word });
		}
		return Find(word, type);
	}

	/// <summary>
	/// Objects of the player or the catalogue by id (a list: ids with commas), from the first list of
	/// Query that holds their type: "show BuildingUpgradePopup 2" takes the player's building 2.
	/// </summary>
	private static object Find(string word, Type type)
	{
		bool many = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		Type element = many ? type.GetGenericArguments()[0] : type;
		FieldInfo source = typeof(Query).GetFields().FirstOrDefault(f => typeof(IEnumerable<>).MakeGenericType(element).IsAssignableFrom(f.FieldType));
		if (source == null)
		{
			return null;
		}
		IEnumerable<object> items = ((System.Collections.IEnumerable)source.GetValue(Query.instance)).Cast<object>();
		List<object> found = word.Split(',').Select(id => items.FirstOrDefault(i => element.GetField("id").GetValue(i).ToString() == id)).ToList();
		if (!many)
		{
			return found[0];
		}
		System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
		found.ForEach(i => list.Add(i));
		return list;
	}

	/// <summary>A delegate of the type that prints its name and arguments when called.</summary>
	private static Delegate Callback(Type type, string name)
	{
		MethodInfo invoke = type.GetMethod("Invoke");
		ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
		Expression call = Expression.Call(typeof(Program).GetMethod("Called", BindingFlags.NonPublic | BindingFlags.Static), Expression.Constant(name),
			Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
		Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Block(call, Expression.Default(invoke.ReturnType));
		return Expression.Lambda(type, body, parameters).Compile();
	}

	private static void Called(string name, object[] args)
	{
		Console.WriteLine("callback " + name + "(" + string.Join(", ", args.Select(Text)) + ")");
	}

	/// <summary>A value as text: data as JSON.</summary>
	private static string Text(object value)
	{
		if (value == null || value is string || value.GetType().IsPrimitive || value is Enum || value is UnityEngine.Object)
		{
			return value == null ? "null" : value.ToString();
		}
		try
		{
			return JsonHelper.ToJson(value);
		}
		catch (Exception)
		{
			return value.ToString();
		}
	}

	/// <summary>
	/// The latest active screen with the handler; without one, the button of that name or caption.
	/// </summary>
	private static void Click(string handler)
	{
		UIMenu screen = UnityEngine.Object.FindObjectsOfType<UIRoot>()
			.SelectMany(r => r.GetComponentsInChildren<UIMenu>())
			.LastOrDefault(m => m.GetType().GetMethods().Any(h => h.Name == handler && h.GetParameters().Length == 0));
		if (screen != null)
		{
			Host.Invoke(screen, handler);
			return;
		}
		GameObject button = handler.Contains("/") || handler.Contains("#") ? Pick(handler) : UIPrinter.FindButton(handler);
		if (button == null)
		{
			Console.WriteLine("no handler or button " + handler);
			return;
		}
		Host.Click(button);
	}

	/// <summary>The active object under the UI roots (the latest first) whose path ends with the words (a/b), or the n-th of them (name#n).</summary>
	private static GameObject Pick(string name)
	{
		string[] parts = name.Split('#');
		return Host.RootObjects().Reverse().Where(r => r.activeInHierarchy && r.GetComponentsInChildren<UIRoot>().Length > 0)
			.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
			.Where(go => PathOf(go).EndsWith("/" + parts[0])).Skip(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0).FirstOrDefault();
	}

	private static string PathOf(GameObject go)
	{
		return (go.transform.parent == null ? string.Empty : PathOf(go.transform.parent.gameObject)) + "/" + go.name;
	}
}
