/*
 * Plain holder for one unit's battle figures. Every field is public, and both constructors only
 * fill them.
 */
using Tanks;

/// <summary>
/// One unit's part of a battle: its state and what it did.
/// </summary>
public class UnitBattleResult
{
	public string name;
	public int id;
	public int HP;
	public int maxHP;
	public int shells;
	public int extraShells;
	public int kills;
	public int damage;
	public int damageTaken;
	public int shots;
	public int hits;
	public int misses;
	public int capturedPoints;
	public int destroyedBases;
	public int vehicleClass;
	public int defaultUnitID;
	public string stats;
	public int power;

	/// <summary>
	/// Creates the object empty, with every count zero and every string null, so it can be filled
	/// field by field.
	/// </summary>
	public UnitBattleResult()
	{
	}

	public UnitBattleResult(string name, int id, int HP, int maxHP, int shells, int extraShells,
	                        int kills, int damage, int damageTaken, int shots,
	                        int hits, int misses, int capturedPoints, int destroyedBases,
	                        TankType vehicleClass, int defaultUnitID, string stats, int power)
	{
		this.name = name;
		this.id = id;
		this.HP = HP;
		this.maxHP = maxHP;
		this.shells = shells;
		this.extraShells = extraShells;
		this.kills = kills;
		this.damage = damage;
		this.damageTaken = damageTaken;
		this.shots = shots;
		this.hits = hits;
		this.misses = misses;
		this.capturedPoints = capturedPoints;
		this.destroyedBases = destroyedBases;
		// Stored as the TankType's underlying int, so reading it back as a type needs a cast to
		// TankType.
		this.vehicleClass = (int)vehicleClass;
		this.defaultUnitID = defaultUnitID;
		this.stats = stats;
		this.power = power;
	}
}
