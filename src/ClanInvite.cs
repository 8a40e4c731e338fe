/// <summary>
/// Holds one clan invitation: the inviting player's id, and the clan's id, name, flag, logo and
/// level, all filled by the constructor.
/// </summary>
public class ClanInvite
{
	public int invitor;

	public int clanId;

	public string name;

	public string flag;

	public string logo;

	public int level;

	public ClanInvite(int invitor, int clanId, string name, string flag, string logo, int level)
	{
		this.invitor = invitor;
		this.clanId = clanId;
		this.name = name;
		this.flag = flag;
		this.logo = logo;
		this.level = level;
	}
}
