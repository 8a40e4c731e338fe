/// <summary>
/// A mission offered by the radar, an event or the arena.
/// </summary>
public class NewMission
{
	public string name;
}
