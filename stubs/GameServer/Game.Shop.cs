// Stand-in for the game server's shop: reinforcements (blind buys), crews, power-ups, tanks, selling from storage, the VIP subscription and purchases.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		/// <summary>The power-up slots a player can have.</summary>
		public const int MAX_POWER_SLOTS = 3;

		private JArray Mine(string list)
		{
			return (JArray)player[list];
		}

		private static int NextId(JArray list, string key)
		{
			return list.Count == 0 ? 1 : list.Max(o => (int)o[key]) + 1;
		}

		/// <summary>The player's offer that is running now and matches.</summary>
		private JObject RunningAction(Func<JObject, bool> match)
		{
			long now = Now();
			return Mine("actions").Cast<JObject>().FirstOrDefault(a => (long)a["startTime"] <= now && now < (long)a["endTime"] && match(a));
		}

		/// <summary>The price at the offer's discount, rounded up, as UserAction.GetPrice.</summary>
		private static int Price(JObject action, double price)
		{
			return action == null ? (int)price : (int)Math.Ceiling(price * (100d - (double)action["discount"]) / 100d);
		}

		/// <summary>An offer's use: the last one (counter 1) ends it.</summary>
		private void UseAction(JObject action)
		{
			if (action != null && (int)action["counter"] <= 1)
			{
				action.Remove();
			}
			else if (action != null)
			{
				action["counter"] = (int)action["counter"] - 1;
			}
		}

		/// <summary>Takes the price, or answers the key of what is short.</summary>
		private string Pay(int gold, int money)
		{
			JObject user = User;
			if ((int)user["money"] < money)
			{
				return "ERRNOTENOUGHMONEY";
			}
			if ((int)user["gold"] < gold)
			{
				return "ERRNOTENOUGHGOLD";
			}
			user["money"] = (int)user["money"] - money;
			user["gold"] = (int)user["gold"] - gold;
			return null;
		}

		/// <summary>Money beyond the player's limit is lost; money already over it stays.</summary>
		private void Earn(int money)
		{
			JObject user = User;
			int now = (int)user["money"];
			user["money"] = (int)Math.Max(now, Math.Min(now + (double)money, MoneyLimit()));
		}

		private JObject NewUnit(JObject tank, JToken upgrades)
		{
			JObject unit = new JObject
			{
				{ "i", NextId(Mine("units"), "i") },
				{ "u", tank["id"] },
				{ "n", string.Empty },
				{ "up", upgrades ?? new JArray(0, 0, 0, 0, 0) },
				{ "p", tank["cost"] ?? 0 },
				{ "c", 0 },
			};
			Mine("units").Add(unit);
			return unit;
		}

		private JObject NewCrew(JObject config)
		{
			JObject crew = new JObject
			{
				{ "i", NextId(Mine("crews"), "i") },
				{ "c", config["id"] },
				{ "n", config["name"] },
				{ "l", ((int)config["tier"] - 1) * 10 + 1 },
				{ "t", config["tier"] },
				{ "s", config["side"] },
			};
			Mine("crews").Add(crew);
			return crew;
		}

		/// <summary>money * (attempts today + 1) ^ CrewCostPowerGrowthDaily, not below money; the count restarts on a new day unless mask bit 16 is set.</summary>
		private int CrewMoneyPrice(JObject blindBuy)
		{
			int money = (int)blindBuy["money"];
			JObject attempts = (JObject)User["blindBuyAttempts"];
			int today = (int)attempts["ct1"];
			if (money > 0 && ((int)blindBuy["mask"] & 16) == 0 && IsNewDay((double)attempts["cp1"]))
			{
				today = 0;
			}
			return Math.Max(money, (int)(money * Math.Pow(today + 1, (double)catalogue["settings"]["CrewCostPowerGrowthDaily"])));
		}

		/// <summary>As BlindBuyAttempts.UpdateTotalAttempts: money purchases count, and the day's count grows unless mask bit 16 is set.</summary>
		private void CountCrewAttempt(JObject blindBuy, int priceMoney)
		{
			JObject attempts = (JObject)User["blindBuyAttempts"];
			if (priceMoney <= 0)
			{
				return;
			}
			attempts["c1"] = (int)attempts["c1"] + 1;
			if (((int)blindBuy["mask"] & 16) == 0)
			{
				if (IsNewDay((double)attempts["cp1"]))
				{
					attempts["ct1"] = 0;
					attempts["cp1"] = Now();
				}
				attempts["ct1"] = (int)attempts["ct1"] + 1;
			}
		}

		/// <summary>"s" the tank reinforcement's ident (or none), "p" the crew's (or empty): the tank drawn by weight, the crew drawn from the catalogue's crews of the price's currency, seated in the tank.</summary>
		private Reply PurchaseBlindBuy(JObject request)
		{
			return BuyBlindBuy((string)request["s"], (string)request["p"], true);
		}

		/// <summary>"s" a reinforcement's ident: a tank when it lists tanks, else a crew; no order is used.</summary>
		private Reply PurchaseBlindBuyByIdent(JObject request)
		{
			JObject blindBuy = Find(catalogue["blindBuys"], "ident", (string)request["s"] ?? string.Empty);
			if (blindBuy == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			bool tank = ((JArray)blindBuy["items"]).Count > 0;
			return BuyBlindBuy(tank ? (string)blindBuy["ident"] : null, tank ? null : (string)blindBuy["ident"], false);
		}

		/// <summary>A tank reinforcement uses up an order when the player holds one (and useOrders), else costs its price at a ReinforcementOrder offer; a crew costs its growing money price and its gold price, at the offer of its ident when it comes without a tank (the shop shows a crew with a tank at its full price).</summary>
		private Reply BuyBlindBuy(string tankIdent, string crewIdent, bool useOrders)
		{
			JObject user = User;
			JObject tankBuy = string.IsNullOrEmpty(tankIdent) ? null : Find(catalogue["blindBuys"], "ident", tankIdent);
			JObject crewBuy = string.IsNullOrEmpty(crewIdent) ? null : Find(catalogue["blindBuys"], "ident", crewIdent);
			if (tankBuy == null && crewBuy == null || tankBuy == null && !string.IsNullOrEmpty(tankIdent) || crewBuy == null && !string.IsNullOrEmpty(crewIdent))
			{
				return Reply.Error("ERRNOTFOUND");
			}
			int gold = 0;
			int money = 0;
			JObject order = null;
			if (tankBuy != null)
			{
				if (Mine("units").Count >= (int)user["slots"])
				{
					return Reply.Error("ERRSLOTLIMIT");
				}
				order = useOrders ? user["storage"].Cast<JObject>().FirstOrDefault(s => (int)s["type"] == 0 && (string)s["ident"] == tankIdent && (int)s["amount"] > 0) : null;
				if (order == null)
				{
					JObject action = RunningAction(a => (int)a["type"] == 4 && (int)a["item"] == (int)tankBuy["id"]);
					gold += Price(action, (int)tankBuy["gold"]);
					money += Price(action, (int)tankBuy["money"]);
				}
			}
			JObject crewAction = null;
			int crewMoney = 0;
			if (crewBuy != null)
			{
				if (Mine("crews").Count >= (int)user["slots"])
				{
					return Reply.Error("ERRCREWLIMIT");
				}
				crewMoney = CrewMoneyPrice(crewBuy);
				crewAction = tankBuy == null ? RunningAction(a => (string)a["ident"] == crewIdent) : null;
				money += crewMoney;
				gold += Price(crewAction, (int)crewBuy["gold"]);
			}
			string error = Pay(gold, money);
			if (error != null)
			{
				return Reply.Error(error);
			}
			JObject result = new JObject();
			JObject unit = null;
			if (tankBuy != null)
			{
				if (order != null && (int)(order["amount"] = (int)order["amount"] - 1) == 0)
				{
					order.Remove();
				}
				JArray items = (JArray)tankBuy["items"];
				double pick = random.NextDouble() * items.Sum(i => (double)i["weight"]);
				JObject item = (JObject)items.First(i => (pick -= (double)i["weight"]) < 0 || i == items.Last);
				unit = NewUnit(Tank((int)item["tank"]), item["upgrades"].DeepClone());
			}
			if (crewBuy != null)
			{
				CountCrewAttempt(crewBuy, crewMoney);
				UseAction(crewAction);
				bool veteran = (int)crewBuy["gold"] > 0;
				JObject[] configs = catalogue["crews"].Cast<JObject>().Where(c => (int)c["gold"] > 0 == veteran).ToArray();
				JObject crew = NewCrew(configs[random.Next(configs.Length)]);
				if (unit != null)
				{
					unit["c"] = crew["i"];
				}
				result["crew"] = crew.DeepClone();
			}
			if (unit != null)
			{
				result["tank"] = unit.DeepClone();
			}
			return Reply.Ok(result);
		}

		/// <summary>"u" the crew: one seated in a tank is not sold.</summary>
		private Reply SellCrew(JObject request)
		{
			JObject crew = Find(Mine("crews"), "i", (string)request["u"] ?? string.Empty);
			if (crew == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			if (Mine("units").Any(u => (int)u["c"] == (int)crew["i"]))
			{
				return Reply.Error("ERRCREWINTANK");
			}
			JObject config = Find(catalogue["crews"], "id", (int)crew["c"]);
			crew.Remove();
			Earn((int)config["money"] / 2);
			return Reply.Ok(null);
		}

		/// <summary>"i" the tank: not the last one, nor one of the arena defenders.</summary>
		private Reply SellTank(JObject request)
		{
			JObject unit = Find(Mine("units"), "i", (string)request["i"] ?? string.Empty);
			if (unit == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			if (Mine("units").Count <= 1)
			{
				return Reply.Error("ERRLASTTANK");
			}
			if (User["battleSquad"].Any(t => (int)t == (int)unit["i"]))
			{
				return Reply.Error("ERRDEFENDER");
			}
			unit.Remove();
			Earn((int)Tank((int)unit["u"])["money"] / 2);
			return Reply.Ok(null);
		}

		/// <summary>"i" the power-up: one of them.</summary>
		private Reply SellPower(JObject request)
		{
			JObject owned = Find(Mine("powerUps"), "power", (string)request["i"] ?? string.Empty);
			if (owned == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			owned["num"] = (int)owned["num"] - 1;
			if ((int)owned["num"] <= 0)
			{
				owned.Remove();
			}
			Earn((int)Find(catalogue["powerUps"], "id", (int)owned["power"])["money"] / 2);
			return Reply.Ok(null);
		}

		/// <summary>"i" the shell: all the player has of it.</summary>
		private Reply SellShell(JObject request)
		{
			JObject owned = Find(Mine("shells"), "id", (string)request["i"] ?? string.Empty);
			if (owned == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			owned.Remove();
			Earn((int)owned["num"] * (int)Find(catalogue["shells"], "id", (int)owned["id"])["money"] / 2);
			return Reply.Ok(null);
		}

		/// <summary>"i" the power-up, "n" how many: for gold when it has a gold price, at its offer's price.</summary>
		private Reply BuyPowerUp(JObject request)
		{
			JObject power = Find(catalogue["powerUps"], "id", (string)request["i"] ?? string.Empty);
			int count = (int?)request["n"] ?? 0;
			if (power == null || !(bool)power["forSale"] || count < 1)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			JObject action = RunningAction(a => (int)a["type"] == 3 && (int)a["item"] == (int)power["id"]);
			bool forGold = (double)power["gold"] > 0;
			int price = Price(action, (forGold ? (double)power["gold"] : (double)power["money"]) * count);
			string error = forGold ? Pay(price, 0) : Pay(0, price);
			if (error != null)
			{
				return Reply.Error(error);
			}
			JObject owned = Find(Mine("powerUps"), "power", (int)power["id"]);
			if (owned == null)
			{
				Mine("powerUps").Add(owned = new JObject { { "id", NextId(Mine("powerUps"), "id") }, { "power", power["id"] }, { "num", 0 } });
			}
			owned["num"] = (int)owned["num"] + count;
			return Reply.Ok(null);
		}

		/// <summary>"n" how many power-up slots, at the third slot price each; at most MAX_POWER_SLOTS.</summary>
		private Reply BuyPowerSlot(JObject request)
		{
			int count = (int?)request["n"] ?? 0;
			if (count < 1 || (int)User["powerSlots"] + count > MAX_POWER_SLOTS)
			{
				return Reply.Error("ERRPOWERSLOTLIMIT");
			}
			JToken price = catalogue["slotPrices"][2];
			string error = Pay((int)price["gold"] * count, (int)price["money"] * count);
			if (error != null)
			{
				return Reply.Error(error);
			}
			User["powerSlots"] = (int)User["powerSlots"] + count;
			return Reply.Ok(null);
		}

		/// <summary>"i" the catalogue tank, at its offer's price, into a free hangar slot: the new tank.</summary>
		private Reply BuyTank(JObject request)
		{
			JObject tank = Find(catalogue["tanks"], "id", (string)request["i"] ?? string.Empty);
			if (tank == null)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			if ((int)User["level"] < (int)tank["min_level"])
			{
				return Reply.Error("ERRLEVEL");
			}
			if (Mine("units").Count >= (int)User["slots"])
			{
				return Reply.Error("ERRSLOTLIMIT");
			}
			JObject action = RunningAction(a => (int)a["type"] == 1 && (int)a["item"] == (int)tank["id"]);
			string error = Pay(Price(action, (int)tank["gold"]), Price(action, (int)tank["money"]));
			return error != null ? Reply.Error(error) : Reply.Ok(NewUnit(tank, null).DeepClone());
		}

		/// <summary>"n" the VIP option (0: 7 days, 1: 30), for its gold price at the offer for those days: the subscription runs that much longer from now or its end. The answer is the server's time.</summary>
		private Reply BuySubscription(JObject request)
		{
			int option = (int?)request["n"] ?? -1;
			JArray prices = (JArray)User["vip"];
			if (option < 0 || option >= prices.Count)
			{
				return Reply.Error("ERRNOTFOUND");
			}
			int days = option == 1 ? 30 : 7;
			JObject action = RunningAction(a => (int)a["type"] == 5 && (int)a["num"] == days);
			string error = Pay(Price(action, (int)prices[option]), 0);
			if (error != null)
			{
				return Reply.Error(error);
			}
			long now = Now();
			User["VIPsubscription"] = Math.Max(now, (long)(double)User["VIPsubscription"]) + days * 86400000L;
			if (action != null && (int)action["counter"] > 0)
			{
				action.Remove();
			}
			return Reply.Ok(now.ToString());
		}

		/// <summary>"nm" the name of the player's running offer of a tank (type 1) or crew (type 2): its item for its gold price at the offer's discount.</summary>
		private Reply PurchaseForGold(JObject request)
		{
			string name = (string)request["nm"];
			JObject action = RunningAction(a => (string)a["name"] == name && ((int)a["type"] == 1 || (int)a["type"] == 2));
			if (action == null)
			{
				return Reply.Error("ERROFFER");
			}
			bool tank = (int)action["type"] == 1;
			JObject config = Find(catalogue[tank ? "tanks" : "crews"], "id", (int)action["item"]);
			if (tank && Mine("units").Count >= (int)User["slots"] || !tank && Mine("crews").Count >= (int)User["slots"])
			{
				return Reply.Error(tank ? "ERRSLOTLIMIT" : "ERRCREWLIMIT");
			}
			string error = Pay(Price(action, (int)config["gold"]), 0);
			if (error != null)
			{
				return Reply.Error(error);
			}
			UseAction(action);
			JObject result = new JObject { { "crew", new JArray() }, { "ids", new JArray() } };
			if (tank)
			{
				result["tank"] = NewUnit(config, null).DeepClone();
			}
			else
			{
				((JArray)result["crew"]).Add(NewCrew(config).DeepClone());
			}
			return Reply.Ok(result);
		}

		/// <summary>"n" the pack's id, "s" the store's receipt: there is no store here to confirm a receipt, so no purchase is paid and no gold is given.</summary>
		private Reply Purchase(JObject request)
		{
			if (Find(catalogue["offers"], "id", (string)request["n"] ?? string.Empty) == null)
			{
				return Reply.Error("ERROFFER");
			}
			return Reply.Error("ERRNOTPAID");
		}
	}
}
