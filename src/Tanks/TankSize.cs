namespace Tanks
{
	/// <summary>
	/// The server's tank size codes.
	/// </summary>
	public enum TankSize
	{
	}
}
