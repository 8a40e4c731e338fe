/// <summary>
/// A member of a clan as the clan's list gives it; position is the rank (Clan.RankType).
/// </summary>
public class ClanMember
{
	public int id;
	public string name;
	public int level;
	public int position;
}
