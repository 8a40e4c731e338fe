using System.Collections.Generic;

namespace Tanks
{
	/// <summary>
	/// A player of a GameRoom: a bot has an id of 0 or less.
	/// </summary>
	public class GameRoomUserBattle
	{
		public UserProfile userProfile;
		public _PlayerSide side;
		public List<UserUnit> squadUnits = new List<UserUnit>();
	}
}
