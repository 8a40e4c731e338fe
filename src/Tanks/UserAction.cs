using System;

namespace Tanks
{
	/// <summary>
	/// A discount offered to the player from startTime to endTime (server time in ms), for an item
	/// (type and id) or an amount of it (num), counter times.
	/// </summary>
	public class UserAction
	{
		public int id;
		public string ident;
		public string name;
		public ItemType type;
		public int item;
		public int num;
		/// <summary>In percent.</summary>
		public double discount;
		public int counter;
		public double startTime;
		public double endTime;

		/// <summary>
		/// The discounted price, rounded up: 25 percent off 10 gives 8.
		/// </summary>
		public int GetPrice(float price)
		{
			return (int)Math.Ceiling(price * (100d - discount) / 100d);
		}

		/// <summary>
		/// What the discount takes off the price: 2 of 10 at 25 percent, as GetPrice gives 8.
		/// </summary>
		public int GetDiscount(float price)
		{
			return (int)price - GetPrice(price);
		}
	}
}
