// Stand-in for the game server's logic: tank evolution and crew promotion.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		private const int ELITE = 2;
		/// <summary>The money's key in a cost: bonus type 0, no item.</summary>
		private const string MONEY = "0:0";

		/// <summary>"u" a hangar tank: it becomes the next modification of its tank (same name and tier, premium + 1).</summary>
		private Reply ChangeModification(JObject request)
		{
			JObject unit = Find(player["units"], "i", request["u"]);
			if (unit == null)
			{
				return Reply.Error("ERRREQUEST");
			}
			JObject config = Tank((int)unit["u"]);
			JObject next = NextModification(config);
			if (next == null)
			{
				return Reply.Error("ERRMAXMODIFICATION");
			}
			return Evolve(unit, config, next, Subtract(config, next), 0);
		}

		/// <summary>"u" a hangar tank at its top modification, "t" a basic or elite tank of the next tier. An elite tank pays half;
		/// an elite offer of another class, or of any class for a tank that is not elite, costs a gold for each EvolveMoneyPerGold
		/// of its money; a tank of another class costs EvolveGoldPerTier gold for each tier.</summary>
		private Reply ChangeTier(JObject request)
		{
			JObject unit = Find(player["units"], "i", request["u"]);
			JObject next = Find(catalogue["tanks"], "id", request["t"]);
			if (unit == null || next == null)
			{
				return Reply.Error("ERRREQUEST");
			}
			JObject config = Tank((int)unit["u"]);
			bool elite = (int)config["premium"] == ELITE;
			bool sameClass = (int)next["type"] == (int)config["type"];
			if (NextModification(config) != null || (int)next["tier"] != (int)config["tier"] + 1 || (int)next["premium"] != 0 && (int)next["premium"] != ELITE)
			{
				return Reply.Error("ERROFFER");
			}
			Dictionary<string, double> cost = Subtract(config, next);
			if (elite)
			{
				cost = cost.ToDictionary(c => c.Key, c => Math.Ceiling(c.Value / 2));
			}
			int gold = 0;
			if ((int)next["premium"] == ELITE && !(elite && sameClass))
			{
				double money;
				cost.TryGetValue(MONEY, out money);
				gold += (int)Math.Ceiling(Math.Max(0, money) / (double)catalogue["settings"]["EvolveMoneyPerGold"]);
			}
			if (!sameClass)
			{
				gold += (int)next["tier"] * (int)catalogue["settings"]["EvolveGoldPerTier"];
			}
			return Evolve(unit, config, next, cost, gold);
		}

		/// <summary>Checks the HQ level the new tank asks, the upgrades of the old one and the price, then pays and changes the tank.</summary>
		private Reply Evolve(JObject unit, JObject config, JObject next, Dictionary<string, double> cost, int gold)
		{
			JObject user = User;
			int hq = player["buildings"].Where(b => (int)b["type"] == 1).Select(b => (int)b["level"]).DefaultIfEmpty(0).Max();
			if (hq < (int)next["hqLevel"])
			{
				return Reply.Error("ERRHQLEVEL");
			}
			if (unit["up"].Sum(u => (int)u) < (int)config["maxUpgrades"])
			{
				return Reply.Error("ERRUPGRADES");
			}
			foreach (KeyValuePair<string, double> c in cost.Where(c => c.Value > 0))
			{
				JObject item = Find(player["items"], "itemId", c.Key.Split(':')[1]);
				if ((c.Key == MONEY ? (double)user["money"] : item == null ? 0 : (double)item["amount"]) < c.Value)
				{
					return Reply.Error(c.Key == MONEY ? "ERRNOTENOUGHMONEY" : "ERRNOTENOUGHITEMS");
				}
			}
			if ((int)user["gold"] < gold)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			foreach (KeyValuePair<string, double> c in cost.Where(c => c.Value > 0))
			{
				if (c.Key == MONEY)
				{
					user["money"] = (int)user["money"] - (int)c.Value;
				}
				else
				{
					JObject item = Find(player["items"], "itemId", c.Key.Split(':')[1]);
					item["amount"] = (int)item["amount"] - (int)c.Value;
				}
			}
			user["gold"] = (int)user["gold"] - gold;
			unit["u"] = next["id"];
			unit["p"] = (int)unit["p"] + (int)next["cost"] - (int)config["cost"];
			return Reply.Ok(unit);
		}

		/// <summary>"p" and "s" two crews of one tier at its top level (tier * 10): "p" goes up a tier to its first level,
		/// "s" leaves, and the player pays CrewEvolvePrice for each tier of "p".</summary>
		private Reply EvolveCrew(JObject request)
		{
			JObject primary = Find(player["crews"], "i", request["p"]);
			JObject secondary = Find(player["crews"], "i", request["s"]);
			if (primary == null || secondary == null || primary == secondary)
			{
				return Reply.Error("ERRREQUEST");
			}
			int tier = (int)primary["t"];
			if ((int)secondary["t"] != tier)
			{
				return Reply.Error("ERRCREWTIER");
			}
			if ((int)primary["l"] != tier * 10 || (int)secondary["l"] != tier * 10)
			{
				return Reply.Error("ERRCREWLEVEL");
			}
			if (tier >= 5)
			{
				return Reply.Error("ERRCREWMAXTIER");
			}
			JObject user = User;
			int price = tier * (int)catalogue["settings"]["CrewEvolvePrice"];
			if ((int)user["money"] < price)
			{
				return Reply.Error("ERRNOTENOUGHMONEY");
			}
			user["money"] = (int)user["money"] - price;
			primary["t"] = tier + 1;
			primary["l"] = tier * 10 + 1;
			primary["lp"] = 0;
			secondary.Remove();
			foreach (JObject unit in player["units"].Where(u => (int)u["c"] == (int)secondary["i"]))
			{
				unit["c"] = 0;
			}
			return Reply.Ok(primary);
		}

		private JObject NextModification(JObject config)
		{
			return (JObject)catalogue["tanks"].FirstOrDefault(t => (string)t["name"] == (string)config["name"]
				&& (int)t["tier"] == (int)config["tier"] && (int)t["premium"] == (int)config["premium"] + 1);
		}

		/// <summary>What the next tank's requirements add to the old one's, by "type:item".</summary>
		private static Dictionary<string, double> Subtract(JObject config, JObject next)
		{
			Dictionary<string, double> cost = new Dictionary<string, double>();
			foreach (JToken r in next["requirements"])
			{
				string key = (int)r["type"] + ":" + ((int?)r["item"] ?? 0);
				cost[key] = (double)r["num"] - config["requirements"].Where(s => (int)s["type"] + ":" + ((int?)s["item"] ?? 0) == key).Sum(s => (double)s["num"]);
			}
			return cost;
		}
	}
}
