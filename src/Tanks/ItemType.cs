namespace Tanks
{
	/// <summary>
	/// What a user action (discount offer) applies to.
	/// </summary>
	public enum ItemType
	{
		Tank = 1,
		Crew = 2,
		PowerUp = 3,
		ReinforcementOrder = 4,
		VIPSubscription = 5,
		Coins = 6,
		Crystals = 7
	}
}
