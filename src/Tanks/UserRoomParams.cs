/*
 * Carries the parameters of a battle room: map, room id and a name derived from it, side, player
 * counts, platform number and game type. The parameterless constructor leaves every field at its
 * default.
 */
using UnityEngine;

namespace Tanks
{
	public class UserRoomParams
	{
		public string mapName;

		public string roomName;
		
		public int roomId;
		
		public int side;
		
		public int playersCount;

		public int platformNum;

		public int playersExistInRoom;
	
		public int gameType;
	
		public UserRoomParams ()
		{
			
		}
	
		public UserRoomParams (string mapName, int roomId, int side, int playersCount, int platformNum, int gameType, int playersExistInRoom = 0)
		{
			this.mapName = mapName;
			
			// For example, room id 12 gives "Battle#12".
			roomName = "Battle#" + roomId;
			
			this.roomId = roomId;
		
			this.side = side;
		
			this.playersCount = playersCount;

			this.platformNum = platformNum;

			this.playersExistInRoom = playersExistInRoom;

			this.gameType = gameType;
		}
	}
}
