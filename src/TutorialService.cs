using BehaviorDesigner.Runtime;

/// <summary>
/// Holds the behaviour tree of the tutorial that runs; its tasks share their objects through the
/// tree's variables.
/// </summary>
public class TutorialService
{
	private static TutorialService instance;

	public static TutorialService Instance
	{
		get
		{
			return instance ?? (instance = new TutorialService());
		}
	}

	public BehaviorTree CurrentTutorialTree;
}
