using System;
using System.Collections.Generic;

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
		/// <summary>Parts, the resource of factories.</summary>
		public int details;
		/// <summary>How many constructions may run at once.</summary>
		public int workers;
		/// <summary>The end of the beginner pack offer, server time in ms.</summary>
		public double beginnerTime;
		/// <summary>Hangar slots; LimitCrew is one crew a slot.</summary>
		public int slots;
		/// <summary>Power-up slots taken into battle, at most 3.</summary>
		public int powerSlots;
		/// <summary>The tanks defending the player in the arena.</summary>
		public List<int> battleSquad;
		public BlindBuyAttempts blindBuyAttempts;
		/// <summary>What the player holds in storage, such as reinforcement orders (type 0).</summary>
		public List<StorageItem> storage;
		/// <summary>The episodes finished: episodes[campaign - 1][(int)ServerDifficulty].</summary>
		public int[][] episodes;

		/// <summary>Tier t opens at level 2t - 1.</summary>
		public int Tier
		{
			get { return (level + 1) / 2; }
		}

		public int GetMoney()
		{
			return money;
		}

		public bool FlagIsSet(Flags flag)
		{
			return (flags & (int)flag) != 0;
		}
		/// <summary>The network battles played today.</summary>
		public int synPVP;
		public int rating;

		public int[] GetVIPData()
		{
			return vip;
		}

		public int GetDetails()
		{
			return details;
		}

		public int GetBeginnerSecondsLeft()
		{
			return (int)System.Math.Max(0d, (Query.ServerTimeToLocal(beginnerTime) - Query.GetTimeNow()) / 1000d);
		}

		public void SpendMoney(double price)
		{
			money -= (int)price;
		}

		/// <summary>
		/// Money over Query.LimitMoney is lost; money already over it stays.
		/// </summary>
		public void AddMoney(int amount)
		{
			money = (int)Math.Max(money, Math.Min(money + (double)amount, Query.instance.LimitMoney));
		}

		public BlindBuyAttempts GetBlindByAttemts()
		{
			return blindBuyAttempts ?? (blindBuyAttempts = new BlindBuyAttempts());
		}

		public void UpdateBlindByAttpents(BlindBuy crewBlindBuy, int priceMoney)
		{
			GetBlindByAttemts().UpdateTotalAttempts(crewBlindBuy, priceMoney);
		}
	}
}
