/// <summary>
/// The server's codes of the kinds of room (GameRoom.type).
/// </summary>
public enum MissionType
{
	None = 0,
	PvPDeathmatch = 1,
	PvPBaseVsBase = 2,
	AsynchronousPvP = 3
}
