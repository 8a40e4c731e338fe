using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

/// <summary>
/// What the editor's scenes and assets hold: the objects of each scene as it loads, widgets from
/// their prefabs, and the tutorial trees.
/// </summary>
static class Scene
{
	/// <summary>The UI Root of a scene: the main one (the start, also for Login) with its screens, the narrator window and the base's scroll view, a map's with the battle HUD and the AI.</summary>
	public static void Build(string name)
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		new GameObject("Camera", typeof(Camera)).transform.parent = root.transform;
		if (name != "MainScene" && name != "Login")
		{
			new GameObject("AI").AddComponent<AI>();
			NGUITools.AddChild(root, Resources.Load("GUI/battle/RTMScreen") as GameObject);
			return;
		}
		UIMenu.Create<UIRoot, TopMenu>("GUI/TopMenu");
		UIMenu.Create<UIRoot, MainScreen>("GUI/MainScreen");
		NGUITools.AddChild(root, Resources.Load("GUI/Tutorial/TutorialMenu") as GameObject).name = "TutorialMenu";
		GameObject mainBase = new GameObject("MainBase", typeof(UIScrollView));
		mainBase.transform.parent = root.transform;
		mainBase.AddComponent<TutorialElement>().id = "MainBase_ScrollView";
	}

	/// <summary>
	/// A widget under the UI Root from its prefab path, or from the prefab whose root carries the type; an object of a
	/// type with no prefab is wired as the editor wires it, the words being its prefab lines (field=value).
	/// </summary>
	public static void Place(string name, List<string> lines)
	{
		GameObject prefab = Resources.Load(name) as GameObject;
		if (prefab == null)
		{
			string file = Directory.EnumerateFiles(Resources.root, "*.prefab", SearchOption.AllDirectories)
				.FirstOrDefault(f => File.ReadLines(f).First().Split(',', '-')[0].Trim() == name);
			prefab = file == null ? null : Resources.Load(Path.ChangeExtension(Path.GetRelativePath(Resources.root, file), null).Replace('\\', '/')) as GameObject;
		}
		if (prefab == null && Program.FindType(name) != null)
		{
			prefab = PrefabLoader.Load(name, new[] { name }.Concat(lines).ToArray());
		}
		if (prefab == null)
		{
			Console.WriteLine("no prefab " + name);
			return;
		}
		NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
	}

	/// <summary>
	/// A disabled tree named by the tutorial id, handed to the scene's launcher. Each part between ';' is a task
	/// with field=value words (a shared variable field takes its value), or a shared variable type with name=value tree variables.
	/// </summary>
	public static void Tree(string id, List<string> words)
	{
		BehaviorTree tree = new GameObject(id).AddComponent<BehaviorTree>();
		tree.enabled = false;
		List<List<string>> parts = new List<List<string>> { new List<string>() };
		foreach (string word in words)
		{
			if (word == ";")
			{
				parts.Add(new List<string>());
			}
			else
			{
				parts.Last().Add(word);
			}
		}
		foreach (List<string> part in parts.Where(p => p.Count > 0))
		{
			Type type = Program.FindType(part[0]);
			if (type == null)
			{
				Console.WriteLine("no type " + part[0]);
				continue;
			}
			object target = typeof(Task).IsAssignableFrom(type) ? Activator.CreateInstance(type) : null;
			foreach (string[] pair in part.Skip(1).Select(w => w.Split(new[] { '=' }, 2)))
			{
				Type fieldType = target == null ? type : type.GetField(pair[0]).FieldType;
				bool shared = typeof(SharedVariable).IsAssignableFrom(fieldType);
				object value = Program.Convert(pair[1], shared ? fieldType.GetProperty("Value").PropertyType : fieldType);
				if (shared)
				{
					SharedVariable variable = (SharedVariable)Activator.CreateInstance(fieldType);
					variable.SetValue(value);
					value = variable;
				}
				if (target == null)
				{
					tree.SetVariable(pair[0], (SharedVariable)value);
				}
				else
				{
					type.GetField(pair[0]).SetValue(target, value);
				}
			}
			if (target != null)
			{
				tree.AddTask((Task)target);
			}
		}
		TutorialLauncher launcher = TutorialLauncher.Instance();
		launcher.tutorials = launcher.tutorials.Concat(new[] { tree }).ToArray();
	}
}
