using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using Tanks.Utility;
using UnityEngine;

namespace Tanks
{
    public class BlindBuyAttempts
    {
		[JsonName("c1")]
		public int totalAttemptsByMoneyForCrew;

		[JsonName("ct1")]
		public int todayAttemptsByMoneyForCrew;

		[JsonName("cp1")]
		public double crewBuyByMoneyStamp;
		
		/// <summary>
		/// Every money purchase adds to the total count. The daily count grows only when bit 16 of
		/// the mask is clear, and it restarts when the stamp falls on an earlier day.
		/// </summary>
		public void UpdateTotalAttempts(BlindBuy crewBlindBuy, int priceMoney)  
		{
			totalAttemptsByMoneyForCrew += priceMoney > 0 ? 1 : 0;
			if (priceMoney > 0 && (crewBlindBuy.mask & 16) == 0)
			{
				if (TimeUtility.IsNewDay(crewBuyByMoneyStamp))
				{
					todayAttemptsByMoneyForCrew = 0;
					// The day stamp is kept in server time, so IsNewDay compares against the
					// server day.
					crewBuyByMoneyStamp         = Query.LocalTimeToServer(TimeUtility.GetMs());
				}
				
				todayAttemptsByMoneyForCrew++;
			}
		}
    }
	
    public class BlindBuyItem
    {
        public int tank;

        public float weight;

        public int[] upgrades;
				
		public BlindBuyItem()
        {
        }
		
        public BlindBuyItem(int tank, float weight, int[] upgrades)
        {
            this.tank     = tank;
            this.weight   = weight;
            this.upgrades = upgrades;
        }
		
		/// <summary>
		/// Sums the values in upgrades. An empty array gives 0.
		/// </summary>
		public int GetUpgradesTotalCount()
		{
			int total = 0;
			foreach (int count in this.upgrades)
			{
				total += count;
			}
			
			return total;
		}
    }

    /// <summary>
    /// A reinforcement (blind buy) of the catalogue: a tank drawn from items by weight, or a crew.
    /// </summary>
    public class BlindBuy
    {
		/// <summary>
		/// What a purchase gave; either part may be null.
		/// </summary>
		public class Result
		{
			public UserUnit tank;
			public UserCrew crew;

			public Result(UserUnit tank, UserCrew crew)
			{
				this.tank = tank;
				this.crew = crew;
			}
		}

		public int id;
		public string ident;
		public int tier;
		public int gold;
		public int money;
		public int mask;
		public float weight;
		public List<BlindBuyItem> items;

		/// <summary>
		/// The kind of reinforcement, the ident up to its first '_': "basic" for "basic_tank_1".
		/// </summary>
		public string GetPrefix()
		{
			int end = ident.IndexOf('_');
			return end < 0 ? ident : ident.Substring(0, end);
		}

		/// <summary>
		/// The shop's order: by tier, then gold price, then money price.
		/// </summary>
		public static int Compare(BlindBuy a, BlindBuy b)
		{
			int result = a.tier.CompareTo(b.tier);
			if (result == 0)
			{
				result = a.gold.CompareTo(b.gold);
			}
			return result != 0 ? result : a.money.CompareTo(b.money);
		}
    }
}
