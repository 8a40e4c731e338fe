/// <summary>
/// A clan as ClanConverter reads it; places is the number of members it can take.
/// </summary>
public class Clan
{
	/// <summary>
	/// A member's rank, as User.clan_position holds it.
	/// </summary>
	public enum RankType
	{
		RankOwner = 1,
		RankController = 2
	}

	public int id;
	public string name;
	public int level;
	public int places;
	public double treasury;
}
