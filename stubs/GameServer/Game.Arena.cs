// Stand-in for the game server's arena ladder: the opponents offered, rescans, attempts and cooldown bought with gold, rewards, defenders and the battle log.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		private const int OPPONENTS = 3;

		/// <summary>The player's place, best place, reward waiting, opponents offered, battle log and the other players of the ladder.</summary>
		private JObject Arena
		{
			get { return (JObject)player["arena"]; }
		}

		/// <summary>Sectors are bands of two places from the top, 1 to 15.</summary>
		private static int Sector(int place)
		{
			return Math.Min(15, 1 + (place - 1) / 2);
		}

		private JObject Ladder(int id)
		{
			return (JObject)Arena["ladder"].First(p => (int)p["userProfile"]["i"] == id);
		}

		/// <summary>The next three of the players placed above the player, nearest first, after the last one offered now, wrapping round.</summary>
		private JArray NextOpponents()
		{
			int place = (int)Arena["place"];
			List<JToken> above = Arena["ladder"].Where(p => (int)p["place"] < place).OrderByDescending(p => (int)p["place"]).ToList();
			JArray offered = (JArray)Arena["opponents"];
			int start = offered.Count == 0 ? 0 : above.FindIndex(p => (int)p["userProfile"]["i"] == (int)offered.Last) + 1;
			return new JArray(Enumerable.Range(start, Math.Min(OPPONENTS, above.Count)).Select(i => above[i % above.Count]["userProfile"]["i"]));
		}

		private JObject BattleResult()
		{
			JObject arena = Arena;
			JObject user = User;
			int place = (int)arena["place"];
			JObject profile = new JObject { { "i", user["id"] }, { "n", user["name"] }, { "l", user["level"] } };
			if ((int)user["clan_id"] != 0)
			{
				profile["cp"] = user["clan_position"];
				profile["cl"] = player["clan"];
			}
			return new JObject
			{
				{ "sector", Sector(place) },
				{ "userBattle", new JObject
					{
						{ "place", place },
						{ "prevBestPlace", arena["prevBestPlace"] },
						{ "squadUnits", new JArray(user["battleSquad"].Select(id => player["units"].First(u => (int)u["i"] == (int)id))) },
						{ "userProfile", profile },
					}
				},
				{ "opponents", new JArray(arena["opponents"].Select(id => Ladder((int)id))) },
				{ "squad", user["battleSquad"] },
				{ "mission", arena["mission"] },
				{ "newLogs", arena["logs"].Count(l => !(bool)l["read"]) },
				{ "bestLvlReward", arena["bestReward"] },
			};
		}

		/// <summary>The ladder as it stands; the first time, the opponents are the three players nearest above.</summary>
		private Reply ListBattleOpponents(JObject request)
		{
			if (!Arena["opponents"].Any())
			{
				Arena["opponents"] = NextOpponents();
			}
			return Reply.Ok(BattleResult());
		}

		/// <summary>The next opponents; after the day's free scans each costs BattleScanAttemptsCost gold.</summary>
		private Reply ScanForBattleOpponents(JObject request)
		{
			JObject user = User;
			if ((int)user["battlesScan"] >= (int)Setting("BattleScanMaxFreeAttempts"))
			{
				int cost = (int)Setting("BattleScanAttemptsCost");
				if ((int)user["gold"] < cost)
				{
					return Reply.Error("ERRNOTENOUGHGOLD");
				}
				user["gold"] = (int)user["gold"] - cost;
			}
			user["battlesScan"] = (int)user["battlesScan"] + 1;
			Arena["opponents"] = NextOpponents();
			return Reply.Ok(BattleResult());
		}

		/// <summary>The day's battles again for BattleAttemptsCost gold, once a day; the answer is the gold taken.</summary>
		private Reply BuyBattleAttempts(JObject request)
		{
			JObject user = User;
			int cost = (int)Setting("BattleAttemptsCost");
			if (!IsNewDay((double)user["battlesLastTime"]))
			{
				return Reply.Error("ERRMAXBATTLEATTEMPTSTODAYPURCHASED");
			}
			if ((int)user["gold"] < cost)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			user["gold"] = (int)user["gold"] - cost;
			user["battlesCount"] = 0;
			user["battlesLastTime"] = Now();
			return Reply.Ok(cost.ToString());
		}

		/// <summary>Ends the cooldown after the last battle for BattleCooldownCost gold a minute begun; the answer is the gold taken.</summary>
		private Reply ResetBattleCooldown(JObject request)
		{
			JObject user = User;
			double left = (double)user["battleTime"] + Setting("BattleCooldown") * 60000 - Now();
			int price = left > 0 ? (int)Math.Ceiling(left / 60000) * (int)Setting("BattleCooldownCost") : 0;
			if ((int)user["gold"] < price)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			user["gold"] = (int)user["gold"] - price;
			user["battleTime"] = 0;
			return Reply.Ok(price.ToString());
		}

		/// <summary>"best": the reward of the new best place, else once a day the daily reward, 16 - sector gold; the answer is the gold given.</summary>
		private Reply ClaimBattleReward(JObject request)
		{
			JObject user = User;
			JObject arena = Arena;
			bool best = (bool?)request["best"] == true;
			int reward = best ? (int)arena["bestReward"] : IsNewDay((double)user["battleDailyRewardTime"]) ? 16 - Sector((int)arena["place"]) : 0;
			if (reward == 0)
			{
				return Reply.Error("ERRBATTLEREWARDCLAIMED");
			}
			if (best)
			{
				arena["bestReward"] = 0;
				arena["prevBestPlace"] = arena["place"];
			}
			else
			{
				user["battleDailyRewardTime"] = Now();
			}
			user["gold"] = (int)user["gold"] + reward;
			return Reply.Ok(reward.ToString());
		}

		/// <summary>"squad": one to five of the player's tanks that defend their place.</summary>
		private Reply SetBattleSquad(JObject request)
		{
			JArray squad = request["squad"] as JArray;
			if (squad == null || squad.Count == 0 || squad.Count > 5 || squad.Any(id => !player["units"].Any(u => (int)u["i"] == (int)id)))
			{
				return Reply.Error("ERRSQUAD");
			}
			User["battleSquad"] = squad;
			return Reply.Ok(null);
		}

		/// <summary>The attacks on the player's defenders, newest first, with the attacker and their tanks; they count as seen from now.</summary>
		private Reply ListZonesBattleLogs(JObject request)
		{
			JArray logs = new JArray(Arena["logs"].OrderByDescending(l => (double)l["time"]).Select(l => new JObject
			{
				{ "userProfile", Ladder((int)l["attacker"])["userProfile"] },
				{ "squadUnits", Ladder((int)l["attacker"])["squadUnits"] },
				{ "win", l["win"] },
				{ "place", l["place"] },
				{ "time", l["time"] },
			}));
			foreach (JObject l in Arena["logs"])
			{
				l["read"] = true;
			}
			return Reply.Ok(logs);
		}
	}
}
