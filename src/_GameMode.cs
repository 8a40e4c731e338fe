/// <summary>
/// Whether the battle is played against the computer or over the network; stored as an int in the reconnect prefs.
/// </summary>
public enum _GameMode
{
	none = 0,
	Single = 1,
	Multi = 2
}
