using System.Collections.Generic;

/// <summary>
/// An attack on the player's defenders: the attacker and their tanks, whether the defenders won, the
/// player's place after it and when it was (server time in ms).
/// </summary>
public class UserBattleLog
{
	public UserProfile userProfile;
	public List<Tanks.UserUnit> squadUnits;
	public bool win;
	public int place;
	public double time;
}
