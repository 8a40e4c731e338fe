namespace Tanks
{
	public class User
	{
		public int id;
		public string name;
		public int level;
		public int money;
		public int gold;
		public int clan_id;
		public int clan_position;
		/// <summary>Bits of Flags.</summary>
		public int flags;
		/// <summary>The end of the VIP subscription, server time in ms.</summary>
		public double VIPsubscription;
		/// <summary>The gold prices of the VIP options, in the order of VIPdata.</summary>
		public int[] vip;
		/// <summary>The network battles played today.</summary>
		public int synPVP;
		public int rating;
		/// <summary>The tier of tanks the player has reached.</summary>
		public int Tier;

		public float GetMoney()
		{
			return money;
		}

		public int[] GetVIPData()
		{
			return vip;
		}
	}
}
