/*
 * Holds a network tank's HP and max HP, and finds its unit by matching the given id against the
 * shop tank list.
 */
using Tanks;

public class NetworkTank
{
	public DefaultUnit unit;

	public int HP;

	public int maxHP;

	public NetworkTank(int id, int HP, int maxHP)
	{
		this.unit = GetDefaultUnit(id);
		this.HP = HP;
		this.maxHP = maxHP;
	}

	private DefaultUnit GetDefaultUnit(int id)
	{
		// A linear scan returns the first shop tank with a matching id, or null when none matches.
		for (int i = 0; i < Query.instance.shopTanks.Length; i++)
		{
			if (Query.instance.shopTanks[i].id == id)
			{
				return Query.instance.shopTanks[i];
			}
		}
		return null;
	}
}
