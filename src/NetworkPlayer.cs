/*
 * Describes a player in a network battle. The constructor sets id, level, side, name and clan
 * name; the tank list starts empty and the power total starts at zero.
 */
using System.Collections.Generic;
using Tanks;

public class NetworkPlayer
{
	public int id;

	public int lvl;

	public _PlayerSide side;

	public string name;

	public int summPower;

	public List<NetworkTank> tanks = new List<NetworkTank>();

	public string clanName;

	public NetworkPlayer(int id, int lvl, _PlayerSide side, string name, string clanName)
	{
		this.id = id;
		this.lvl = lvl;
		this.side = side;
		this.name = name;
		this.clanName = clanName;
	}
}
