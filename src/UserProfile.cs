/// <summary>
/// Another player's profile as RemoteUserProfileConverter reads it.
/// </summary>
public class UserProfile
{
	public int? id;
	public string name;
	public int? level;
	public int[] stats;
	public int? clan_position;
	public Clan clan;
}
