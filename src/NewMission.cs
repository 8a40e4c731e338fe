/// <summary>
/// The mission a battle is fought on.
/// </summary>
public class NewMission
{
	public string name;
}
