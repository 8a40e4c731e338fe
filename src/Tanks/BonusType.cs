/*
 * Kinds of bonus, each given an explicit number from 0 to 5.
 */
namespace Tanks
{
	public enum BonusType
	{
		Money = 0,
		Gold = 1,
		Parts = 2,
		Crew = 3,
		PowerUp = 4,
		Item = 5
	}
}
