namespace Tanks
{
	/// <summary>
	/// The number of a catalogue shell (id) the player has.
	/// </summary>
	public class UserShell
	{
		public int id;
		public int num;
	}
}
