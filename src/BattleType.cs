/// <summary>
/// The kind of the battle being played (Heap.currentBattleType); stored as an int in the reconnect prefs.
/// </summary>
public enum BattleType
{
	None = 0,
	SingleTutorial = 1,
	SingleCampaign = 2,
	RadarMissions = 3,
	EventMission = 4,
	AsynchronousPvP = 5,
	DeathMatch = 6,
	Duel = 7,
	Tournament = 8
}
