namespace Tanks
{
	/// <summary>
	/// A reward: num of money, gold, parts..., or of the item (id) for crews, power-ups and items.
	/// </summary>
	public class Bonus
	{
		public BonusType type;
		public float num;
		public int item;
	}
}
