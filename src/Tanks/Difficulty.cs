namespace Tanks
{
	/// <summary>
	/// The server's mission difficulty codes.
	/// </summary>
	public enum Difficulty
	{
		Easy = 0,
		Normal = 1,
		Hard = 2
	}
}
