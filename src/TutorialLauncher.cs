using BehaviorDesigner.Runtime;
using Tanks;
using UnityEngine;

/// <summary>
/// Starts the scene's tutorial trees one after another, skipping those done. The launch waits
/// until UnpauseTutorialLaunch, once the daily rewards are out of the way.
/// </summary>
public class TutorialLauncher : MonoBehaviour
{
	/// <summary>
	/// In the order they run, each named by its tutorial id and disabled until it starts.
	/// </summary>
	public BehaviorTree[] tutorials = new BehaviorTree[0];

	public bool launchPaused = true;

	private static TutorialLauncher instance;

	public static TutorialLauncher Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<TutorialLauncher>();
		}
		if (instance == null)
		{
			instance = new GameObject("TutorialLauncher").AddComponent<TutorialLauncher>();
		}
		return instance;
	}

	/// <summary>
	/// Marks the running tutorial done and starts the first one not done yet.
	/// </summary>
	public void TryLoadNextTutorial()
	{
		BehaviorTree current = TutorialService.Instance.CurrentTutorialTree;
		if (current != null)
		{
			TutorialManager.SaveTutorialStatus(current.name, TutorialManager.TutorialStatus.DONE);
		}
		TutorialService.Instance.CurrentTutorialTree = null;
		if (launchPaused)
		{
			return;
		}
		foreach (BehaviorTree tree in tutorials)
		{
			if (!TutorialManager.IsTutorialFinished(tree.name))
			{
				TutorialService.Instance.CurrentTutorialTree = tree;
				tree.enabled = true;
				return;
			}
		}
	}

	public void UnpauseTutorialLaunch()
	{
		if (launchPaused)
		{
			launchPaused = false;
			TryLoadNextTutorial();
		}
	}

	public static bool IsRadarUnderConstruction()
	{
		return BuildingHelper.isConstructingBuilding(BuildingType.BattleArena);
	}
}
