namespace Tanks
{
	/// <summary>
	/// The VIP options, in the order of the prices that User.GetVIPData returns.
	/// </summary>
	public enum VIPdata
	{
		GoldFor7Day = 0,
		GoldFor30Day = 1
	}
}
