using System.Collections.Generic;

/// <summary>
/// The server's answer about the arena: the player's sector and ladder entry, the opponents offered,
/// the defenders' tank ids, the mission of an arena battle, the battle log entries not yet seen and
/// the reward of a new best place (0 when none waits).
/// </summary>
public class BattleRequestResult
{
	public int sector;
	public UserBattle userBattle;
	public List<UserBattle> opponents;
	public int[] squad;
	public NewMission mission;
	public int newLogs;
	public int bestLvlReward;
}
