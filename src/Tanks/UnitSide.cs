namespace Tanks
{
	/// <summary>
	/// The server's side (nation) codes; 0 is any side.
	/// </summary>
	public enum UnitSide
	{
		None = 0
	}
}
