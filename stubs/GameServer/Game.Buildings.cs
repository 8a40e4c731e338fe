// Stand-in for the game server's buildings: construction, collecting, speed-ups, workers and districts.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		private const int HEADQUARTERS = 1;
		private const int FACTORY = 2;
		private const int MARKET = 3;
		private const int GROUND = 5;
		private const int CONSTRUCTION_ITEM = 1;

		private JObject Config(int type, int level)
		{
			return (JObject)catalogue["buildings"].FirstOrDefault(c => (int)c["typeEnum"] == type && (int)c["bLevel"] == level);
		}

		private JObject FindBuilding(JObject request)
		{
			return (JObject)player["buildings"].FirstOrDefault(b => (int)b["id"] == ((int?)request["b"] ?? 0));
		}

		private int HqLevel()
		{
			return player["buildings"].Where(b => (int)b["type"] == HEADQUARTERS).Select(b => (int)b["level"]).DefaultIfEmpty(0).Max();
		}

		/// <summary>The most money the player holds: the headquarters' storage.</summary>
		private int MoneyLimit()
		{
			JObject config = Config(HEADQUARTERS, HqLevel());
			return config == null ? 0 : (int)(double)config["storageSize"];
		}

		/// <summary>The next level is reached; a new building starts producing then.</summary>
		private void Finish(JToken building, long time)
		{
			building["level"] = (int)building["level"] + 1;
			building["endTime"] = 0;
			if ((int)building["level"] == 1)
			{
				building["collectTime"] = time;
			}
		}

		/// <summary>Constructions whose time is up are finished before each building action.</summary>
		private void FinishConstructions(long now)
		{
			foreach (JToken building in player["buildings"].Where(b => (long)b["endTime"] > 0 && (long)b["endTime"] <= now))
			{
				Finish(building, (long)building["endTime"]);
			}
		}

		private Reply BuildingsReply(params JToken[] buildings)
		{
			return Reply.Ok(new JObject { { "buildings", new JArray(buildings) }, { "user", User } });
		}

		/// <summary>"b" the building, "t" the type, "g" pay the money that is short in gold. Ground
		/// demolishes; another type than the building's goes on open ground at level 1; the same type
		/// takes the next level. Constructions with a time take a free worker.</summary>
		private Reply Build(JObject request)
		{
			long now = Now();
			FinishConstructions(now);
			JObject building = FindBuilding(request);
			if (building == null)
			{
				return Reply.Error("ERRBUILDING");
			}
			if ((long)building["endTime"] > 0)
			{
				return Reply.Error("ERRCONSTRUCTION");
			}
			int type = (int?)request["t"] ?? 0;
			if (type == GROUND)
			{
				if (!((bool?)building["removable"] ?? false))
				{
					return Reply.Error("ERRNOTREMOVABLE");
				}
				building["type"] = GROUND;
				building["level"] = 0;
				return BuildingsReply(building);
			}
			bool sameType = (int)building["type"] == type;
			if (!sameType && ((int)building["type"] != GROUND || (int)building["level"] != 0))
			{
				return Reply.Error("ERRBUILDING");
			}
			int level = sameType ? (int)building["level"] + 1 : 1;
			JObject config = Config(type, level);
			if (config == null)
			{
				return Reply.Error("ERRMAXLEVEL");
			}
			if ((int)config["HQLevelReq"] > HqLevel())
			{
				return Reply.Error("ERRHQLEVEL");
			}
			int price = (int)(double)config["buildingPrice"];
			if (price > MoneyLimit())
			{
				return Reply.Error("ERRMONEYLIMIT");
			}
			double minutes = (double)config["buildingTime"];
			if (minutes > 0 && player["buildings"].Count(b => (long)b["endTime"] > now) >= (int)User["workers"])
			{
				return Reply.Error("ERRQUEUE");
			}
			int money = (int)User["money"];
			if (price > money)
			{
				if (!((bool?)request["g"] ?? false))
				{
					return Reply.Error("ERRMONEY");
				}
				int gold = (int)Math.Ceiling((price - money) / (double)catalogue["settings"]["MoneyPerGold"]);
				if (gold > (int)User["gold"])
				{
					return Reply.Error("ERRGOLD");
				}
				User["gold"] = (int)User["gold"] - gold;
				price = money;
			}
			User["money"] = money - price;
			if (!sameType)
			{
				// Open ground takes the new type at level 0 (its open plot) until the building is up.
				building["type"] = type;
				building["level"] = 0;
			}
			if (minutes > 0)
			{
				building["endTime"] = now + (long)(minutes * 60000);
			}
			else
			{
				Finish(building, now);
			}
			return BuildingsReply(building);
		}

		/// <summary>"b" the building: takes what it made, money only up to the limit; the rest stays in it.</summary>
		private Reply Collect(JObject request)
		{
			long now = Now();
			FinishConstructions(now);
			JObject building = FindBuilding(request);
			JObject config = building == null ? null : Config((int)building["type"], (int)building["level"]);
			if (config == null || (double)config["productionInSeconds"] <= 0)
			{
				return Reply.Error("ERRNOPRODUCTION");
			}
			double rate = (double)config["productionInSeconds"];
			int ready = (int)Math.Min((double)config["storageSize"], rate * (now - (long)building["collectTime"]) / 1000d);
			string resource = (int)building["type"] == FACTORY ? "details" : "money";
			int amount = resource == "money" ? Math.Min(ready, Math.Max(0, MoneyLimit() - (int)User["money"])) : ready;
			if (amount <= 0)
			{
				return Reply.Error(ready > 0 ? "STORAGE_IS_FULL" : "ERRNOTHINGTOCOLLECT");
			}
			User[resource] = (int)User[resource] + amount;
			building["collectTime"] = now - (long)((ready - amount) / rate * 1000d);
			return BuildingsReply(building);
		}

		private Reply UnderConstruction(JObject request, long now, out JObject building)
		{
			FinishConstructions(now);
			building = FindBuilding(request);
			return building == null || (long)building["endTime"] <= 0 ? Reply.Error("ERRCONSTRUCTION") : null;
		}

		/// <summary>"b" the building: finishes its construction for a gold a minute left, a started minute counting whole.</summary>
		private Reply Accelerate(JObject request)
		{
			long now = Now();
			JObject building;
			Reply error = UnderConstruction(request, now, out building);
			if (error != null)
			{
				return error;
			}
			int price = (int)Math.Ceiling(((long)building["endTime"] - now) / 60000d);
			if (price > (int)User["gold"])
			{
				return Reply.Error("ERRGOLD");
			}
			User["gold"] = (int)User["gold"] - price;
			Finish(building, now);
			return BuildingsReply(building);
		}

		/// <summary>"b" the building, "i" a construction item of the player: one takes the item's minutes off.</summary>
		private Reply AccelerateByItem(JObject request)
		{
			long now = Now();
			JObject building;
			Reply error = UnderConstruction(request, now, out building);
			if (error != null)
			{
				return error;
			}
			int itemId = (int?)request["i"] ?? 0;
			JToken item = player["items"].FirstOrDefault(i => (int)i["itemId"] == itemId && (double)i["amount"] >= 1);
			JToken config = catalogue["items"][itemId.ToString()];
			if (item == null || config == null || (int)config["type"] != CONSTRUCTION_ITEM)
			{
				return Reply.Error("ERRITEM");
			}
			item["amount"] = (int)item["amount"] - 1;
			long endTime = (long)building["endTime"] - (long)((double)config["itemConfig"]["param"] * 60000);
			if (endTime <= now)
			{
				Finish(building, now);
			}
			else
			{
				building["endTime"] = endTime;
			}
			return BuildingsReply(building);
		}

		/// <summary>"b" the building: stops its construction and gives back half the price, up to the money limit.</summary>
		private Reply CancelBuilding(JObject request)
		{
			long now = Now();
			JObject building;
			Reply error = UnderConstruction(request, now, out building);
			if (error != null)
			{
				return error;
			}
			int refund = (int)((double)Config((int)building["type"], (int)building["level"] + 1)["buildingPrice"] / 2);
			int money = (int)User["money"];
			User["money"] = Math.Max(money, Math.Min(MoneyLimit(), money + refund));
			building["endTime"] = 0;
			return BuildingsReply(building);
		}

		/// <summary>"z" the zone: after the zones before it, from its level, for its gold. Its buildings
		/// come at the levels of its unlocked stage (its second config).</summary>
		private Reply BuyZone(JObject request)
		{
			int id = (int?)request["z"] ?? 0;
			JToken zone = catalogue["zones"].FirstOrDefault(z => (int)z["id"] == id);
			if (zone == null)
			{
				return Reply.Error("ERRZONE");
			}
			Func<int, bool> owned = z => player["buildings"].Any(b => (int)b["zone"] == z);
			if (owned(id))
			{
				return Reply.Error("ERRZONEOWNED");
			}
			if (catalogue["zones"].Any(z => (int)z["id"] < id && !owned((int)z["id"])))
			{
				return Reply.Error("ERRZONEORDER");
			}
			if ((int)User["level"] < (int)zone["forLevel"])
			{
				return Reply.Error("ERRLEVEL");
			}
			if ((int)User["gold"] < (int)zone["gold"])
			{
				return Reply.Error("ERRGOLD");
			}
			User["gold"] = (int)User["gold"] - (int)zone["gold"];
			JToken levels = catalogue["zoneConfigs"].Where(c => (int)c["id"] == id).ElementAt(1)["buildingIds"];
			int next = player["buildings"].Max(b => (int)b["id"]) + 1;
			JToken[] buildings = zone["buildingIds"].Select((type, slot) => (JToken)new JObject
			{
				{ "id", next + slot },
				{ "zone", id },
				{ "slot", slot },
				{ "type", type },
				{ "level", levels[slot] },
				{ "endTime", 0 },
				{ "collectTime", Now() },
				{ "removable", (int)type == MARKET || (int)type == FACTORY }
			}).ToArray();
			foreach (JToken building in buildings)
			{
				((JArray)player["buildings"]).Add(building);
			}
			return BuildingsReply(buildings);
		}

		/// <summary>One more worker, up to three, for the QueueGold setting's gold.</summary>
		private Reply BuyWorker(JObject request)
		{
			int price = (int)catalogue["settings"]["QueueGold"];
			if ((int)User["workers"] >= 3)
			{
				return Reply.Error("ERRWORKERS");
			}
			if ((int)User["gold"] < price)
			{
				return Reply.Error("ERRGOLD");
			}
			User["gold"] = (int)User["gold"] - price;
			User["workers"] = (int)User["workers"] + 1;
			return BuildingsReply();
		}

		/// <summary>The player's arena rating.</summary>
		private Reply GetUserBattleState(JObject request)
		{
			return Reply.Ok(new JObject { { "rating", User["rating"] } });
		}
	}
}
