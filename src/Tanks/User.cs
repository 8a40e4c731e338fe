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
		/// <summary>The campaign missions finished in each zone, zone 1 first.</summary>
		public int[] campaign;
		/// <summary>The arena: battles and rescans of the day, the last battle, the last purchase of
		/// attempts and the last daily reward (server time in ms), the reward of a new best place and
		/// the defenders' tank ids.</summary>
		public int battlesCount;
		public int battlesScan;
		public double battleTime;
		public double battlesLastTime;
		public double battleDailyRewardTime;
		public int battleBestReward;
		public System.Collections.Generic.List<int> battleSquad;
		/// <summary>Parts, the resource of factories.</summary>
		public int details;
		/// <summary>How many constructions may run at once.</summary>
		public int workers;
		/// <summary>The end of the beginner pack offer, server time in ms.</summary>
		public double beginnerTime;

		public int[] GetVIPData()
		{
			return vip;
		}

		public int GetMoney()
		{
			return money;
		}

		public int GetDetails()
		{
			return details;
		}

		public bool FlagIsSet(Flags flag)
		{
			return (flags & (int)flag) != 0;
		}

		public void SpendMoney(int amount)
		{
			money -= amount;
		}

		public int GetBeginnerSecondsLeft()
		{
			return (int)System.Math.Max(0d, (Query.ServerTimeToLocal(beginnerTime) - Query.GetTimeNow()) / 1000d);
		}
	}
}
