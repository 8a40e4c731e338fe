/// <summary>
/// Starts the tutorials; a launch waits while it is paused, as while a start-up popup is open.
/// </summary>
public class TutorialLauncher
{
	private static TutorialLauncher instance;

	public bool launchPaused;

	public static TutorialLauncher Instance()
	{
		return instance ?? (instance = new TutorialLauncher());
	}

	public void UnpauseTutorialLaunch()
	{
		launchPaused = false;
	}
}
