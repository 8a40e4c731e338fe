namespace Tanks
{
	/// <summary>
	/// A pack the shop sells for real money: goodsNum and goodsBonus of gold (gold) or of money.
	/// </summary>
	public class Offer
	{
		public int id;
		public string name;
		public bool gold;
		public int goodsNum;
		public int goodsBonus;
	}
}
