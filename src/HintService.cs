/// <summary>
/// The hints shown while the player waits: keys "hint.Type.N" of the localisation, in turn.
/// </summary>
public class HintService : AbstractService
{
	public const int HINTS_PER_TYPE = 3;

	private static HintService instance;

	private int next;

	public static HintService Instance
	{
		get
		{
			return instance ?? (instance = new HintService());
		}
	}

	protected HintService()
	{
	}

	/// <summary>
	/// The next hint's key, from 1 to HINTS_PER_TYPE and round again.
	/// </summary>
	public string GetHint(HintType type)
	{
		next = next % HINTS_PER_TYPE + 1;
		return "hint." + type + "." + next;
	}
}
