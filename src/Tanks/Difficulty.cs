namespace Tanks
{
	/// <summary>
	/// The server's mission difficulty codes.
	/// </summary>
	public enum Difficulty
	{
	}
}
