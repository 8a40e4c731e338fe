using System.Collections.Generic;
using Tanks;

/// <summary>
/// One player's part of a battle and its result, as the players exchange them (Query.usersResult,
/// slot 0 the local player; Heap.bots the bots). An ID of 0 is an empty slot.
/// </summary>
public class UserBattleResult
{
	public class UserInfo
	{
		public int? ID;
		public string Name;
		public int? Level;
		public _PlayerSide Side;
		public bool IsBot;
		public string ClanName = string.Empty;
		public int ClanLvl;
		public int SyncPVPBattles;
	}

	public class GameStatus
	{
		public bool Disconnected;
		public bool ForceExit;
		/// <summary>The player's final result has come.</summary>
		public bool ResultReceived;
		public GameEndStatus EndStatus;
	}

	public class Statistics
	{
		public int ConnectAgainCount;
	}

	public UserInfo user = new UserInfo();
	public GameStatus gameStatus = new GameStatus();
	public Statistics statistics = new Statistics();
	public List<UnitBattleResult> units = new List<UnitBattleResult>();
	public List<UserItem> totalPowerUps = new List<UserItem>();
	public int platformNum;

	public UserBattleResult(string name)
	{
		user.Name = name;
	}
}
