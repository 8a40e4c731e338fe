using System.Collections.Generic;

namespace Tanks
{
	/// <summary>
	/// A battle room as the server keeps it: its players with their squads; type is a MissionType.
	/// It closes (open false) when full or started.
	/// </summary>
	public class GameRoom
	{
		public int id;
		public string mapName;
		public int type;
		public int maxPlayers;
		public bool open;
		public int power;
		public List<GameRoomUserBattle> players = new List<GameRoomUserBattle>();
	}
}
