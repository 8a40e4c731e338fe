/// <summary>
/// The codes of the events raised in a battle room (NetworkInterface reads them).
/// </summary>
public enum _RoomEvent : byte
{
	BOT_PARAMS = 1,
	ROOM_ID = 2,
	START_BATTLE = 3,
	BATTLE_TIME = 4,
	GET_BATTLE_TIME = 5,
	RESULT = 6,
	REQUEST_RESULT = 7,
	RESULT_GET = 8,
	LOAD_SCENE = 12
}
