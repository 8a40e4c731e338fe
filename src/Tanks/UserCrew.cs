namespace Tanks
{
	/// <summary>
	/// A crew the player has hired (read by UserCrewConverter); crewId is its catalogue crew.
	/// </summary>
	public class UserCrew
	{
		public int id;
		public int crewId;
		public string name;
		public int level;
		public int tier;
		public int side;
	}
}
