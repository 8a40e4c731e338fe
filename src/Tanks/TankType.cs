namespace Tanks
{
	/// <summary>
	/// The server's tank class codes, as DefaultUnit.type holds them.
	/// </summary>
	public enum TankType
	{
	}
}
