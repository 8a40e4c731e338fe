// Stand-in for the game server's battle rooms: matching squads by power into rooms, bots, the start, leaving, and the battle's result paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		private const int PVP_DEATHMATCH = 1;
		private const int PVP_BASE_VS_BASE = 2;
		private const int SIDE_A = 0;
		private const int SIDE_B = 1;
		private const int STATUS_WIN = 1;
		private const int STATUS_DRAW = 3;

		/// <summary>The other players' accounts: "i" id, "n" name, "l" level, "units" their tanks.</summary>
		private readonly JArray opponents;
		private readonly List<JObject> rooms = new List<JObject>();
		private int lastRoomId;

		/// <summary>The account of "user" (the player when absent): its profile in a room's short keys and its tanks; null when unknown.</summary>
		private JObject Account(JObject request, out JArray units)
		{
			JObject user = User;
			int id = (int?)request["user"] ?? (int)user["id"];
			units = null;
			if (id == (int)user["id"])
			{
				units = (JArray)player["units"];
				JObject profile = new JObject { { "i", id }, { "n", user["name"] }, { "l", user["level"] } };
				if ((int)user["clan_id"] != 0)
				{
					profile["cp"] = user["clan_position"];
					profile["cl"] = player["clan"].DeepClone();
				}
				return profile;
			}
			JObject opponent = (JObject)opponents.FirstOrDefault(o => (int)o["i"] == id);
			if (opponent == null)
			{
				return null;
			}
			units = (JArray)opponent["units"];
			return new JObject { { "i", id }, { "n", opponent["n"] }, { "l", opponent["l"] } };
		}

		/// <summary>The room's player entry for the account with the squad of these tank ids; null when a tank is not the account's or none is given.</summary>
		private static JObject Entry(JObject profile, JArray units, IEnumerable<int> ids, int side)
		{
			List<JToken> squad = ids.Select(i => units.FirstOrDefault(u => (int)u["i"] == i)).ToList();
			if (squad.Count == 0 || squad.Contains(null))
			{
				return null;
			}
			return new JObject { { "userProfile", profile }, { "side", side }, { "squadUnits", new JArray(squad.Select(u => u.DeepClone())) } };
		}

		private static IEnumerable<JObject> Players(JObject room)
		{
			return room["players"].Cast<JObject>();
		}

		private static int Id(JObject entry)
		{
			return (int)entry["userProfile"]["i"];
		}

		private JObject RoomOf(int userId)
		{
			return rooms.FirstOrDefault(r => Players(r).Any(p => Id(p) == userId));
		}

		private static int SquadPower(JObject entry)
		{
			return entry["squadUnits"].Sum(u => (int)u["p"]);
		}

		/// <summary>A player joins on the side with fewer players; the room's power is its players' mean, and it closes when full.</summary>
		private static void Join(JObject room, JObject entry)
		{
			JArray players = (JArray)room["players"];
			if (entry["side"].Type == JTokenType.Null)
			{
				entry["side"] = Players(room).Count(p => (int)p["side"] == SIDE_A) <= Players(room).Count(p => (int)p["side"] == SIDE_B) ? SIDE_A : SIDE_B;
			}
			players.Add(entry);
			room["power"] = (int)Players(room).Average(p => SquadPower(p));
			room["open"] = !(bool)room["started"] && players.Count < (int)room["maxPlayers"];
		}

		/// <summary>The player leaves; an empty room, or one left only to bots, is gone, a waiting one opens again.</summary>
		private void Leave(JObject room, int userId)
		{
			((JArray)room["players"]).Where(p => Id((JObject)p) == userId).ToList().ForEach(p => p.Remove());
			if (!Players(room).Any(p => Id(p) > 0))
			{
				rooms.Remove(room);
			}
			else if (!(bool)room["started"])
			{
				room["open"] = true;
			}
		}

		private JObject NewRoom(int type, int delta)
		{
			int maxPlayers = type == PVP_BASE_VS_BASE ? 4 : 2;
			JObject room = new JObject
			{
				{ "id", ++lastRoomId },
				{ "mapName", maxPlayers == 2 ? "crossroads" : "defense_line" },
				{ "type", type },
				{ "maxPlayers", maxPlayers },
				{ "open", true },
				{ "started", false },
				{ "power", 0 },
				{ "delta", delta },
				{ "players", new JArray() },
			};
			rooms.Add(room);
			return room;
		}

		/// <summary>"t" the mission type, "u" the squad's tank ids, "d" the power gap allowed: an open room of the type whose power is that near the squad's, else a new one. An earlier room the player waits in is left.</summary>
		private Reply GetRoom(JObject request)
		{
			JArray units;
			JObject profile = Account(request, out units);
			if (profile == null)
			{
				return Reply.Error("ERRUSER");
			}
			int type = (int?)request["t"] ?? 0;
			if (type < PVP_DEATHMATCH || type > 3)
			{
				return Reply.Error("ERRREQUEST");
			}
			JObject entry = Entry(profile, units, (request["u"] ?? new JArray()).Select(u => (int)u), -1);
			if (entry == null)
			{
				return Reply.Error("ERRSQUAD");
			}
			entry["side"] = null;
			int id = (int)profile["i"];
			JObject old = RoomOf(id);
			if (old != null && !(bool)old["started"])
			{
				Leave(old, id);
			}
			int power = SquadPower(entry);
			int delta = (int?)request["d"] ?? 0;
			JObject room = rooms.Where(r => (bool)r["open"] && (int)r["type"] == type && Math.Abs((int)r["power"] - power) <= delta)
				.OrderBy(r => Math.Abs((int)r["power"] - power)).FirstOrDefault() ?? NewRoom(type, delta);
			Join(room, entry);
			return Reply.Ok(room);
		}

		/// <summary>"r" the room, as it is now.</summary>
		private Reply GetRoomState(JObject request)
		{
			JObject room = rooms.FirstOrDefault(r => (int)r["id"] == ((int?)request["r"] ?? 0));
			return room == null ? Reply.Error("ERRBATTLENOROOM") : Reply.Ok(room);
		}

		/// <summary>The room the player should wait in: a fuller open one of the same type whose power is within its gap of "p", the squad's power (the player moves there), else their own.</summary>
		private Reply FindProperRoom(JObject request)
		{
			JArray units;
			JObject profile = Account(request, out units);
			JObject room = profile == null ? null : RoomOf((int)profile["i"]);
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			if ((bool)room["started"])
			{
				return Reply.Ok(room);
			}
			int power = (int?)request["p"] ?? 0;
			int count = Players(room).Count();
			JObject better = rooms.Where(r => r != room && (bool)r["open"] && (int)r["type"] == (int)room["type"]
				&& Players(r).Count() >= count && Math.Abs((int)r["power"] - power) <= (int)r["delta"]).OrderByDescending(r => Players(r).Count()).FirstOrDefault();
			if (better == null)
			{
				return Reply.Ok(room);
			}
			JObject entry = Players(room).First(p => Id(p) == (int)profile["i"]);
			Leave(room, Id(entry));
			entry = (JObject)entry.DeepClone();
			entry["side"] = null;
			Join(better, entry);
			return Reply.Ok(better);
		}

		private JObject PlayersRoom(JObject request)
		{
			JArray units;
			JObject profile = Account(request, out units);
			JObject room = rooms.FirstOrDefault(r => (int)r["id"] == ((int?)request["r"] ?? 0));
			return profile != null && room != null && Players(room).Any(p => Id(p) == (int)profile["i"]) ? room : null;
		}

		/// <summary>"r" a room of the player: its battle starts and it closes. Or "o" an opponent on the arena's ladder (or in a room) and "u" the squad: a battle against the opponent's defence, which is answered; it takes one of the day's battles and starts the cooldown.</summary>
		private Reply StartBattle(JObject request)
		{
			if (request["o"] != null)
			{
				JArray units;
				JObject profile = Account(request, out units);
				if (profile == null || Entry(profile, units, (request["u"] ?? new JArray()).Select(u => (int)u), SIDE_A) == null)
				{
					return Reply.Error("ERRSQUAD");
				}
				JObject opponent = (JObject)Arena["ladder"].FirstOrDefault(p => (int)p["userProfile"]["i"] == (int)request["o"]);
				if (opponent == null)
				{
					JArray opponentUnits;
					JObject account = Account(new JObject { { "user", request["o"] } }, out opponentUnits);
					if (account == null)
					{
						return Reply.Error("ERRUSER");
					}
					opponent = new JObject { { "userProfile", account }, { "squadUnits", opponentUnits } };
				}
				User["battlesCount"] = (int)User["battlesCount"] + 1;
				User["battleTime"] = Now();
				return Reply.Ok(opponent);
			}
			JObject room = PlayersRoom(request);
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			room["started"] = true;
			room["open"] = false;
			return Reply.Ok(room);
		}

		/// <summary>"r" a room of the player, "b" with bots: the free places go to other players' squads as bots (their ids negated); the battle starts.</summary>
		private Reply StartSyncPvPGame(JObject request)
		{
			JObject room = PlayersRoom(request);
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			if ((bool?)request["b"] == true)
			{
				foreach (JObject opponent in opponents.Cast<JObject>().Where(o => !Players(room).Any(p => Math.Abs(Id(p)) == (int)o["i"])).ToList())
				{
					if (Players(room).Count() >= (int)room["maxPlayers"])
					{
						break;
					}
					JObject profile = new JObject { { "i", -(int)opponent["i"] }, { "n", opponent["n"] }, { "l", opponent["l"] } };
					JObject entry = Entry(profile, (JArray)opponent["units"], opponent["units"].Select(u => (int)u["i"]), SIDE_A);
					entry["side"] = null;
					Join(room, entry);
				}
				if (Players(room).Count() < (int)room["maxPlayers"])
				{
					return Reply.Error("ERRNOBOT");
				}
			}
			room["started"] = true;
			room["open"] = false;
			return Reply.Ok(room);
		}

		/// <summary>"r" a room of the player with bots in it: the battle against them starts.</summary>
		private Reply StartDeathMatchWithBot(JObject request)
		{
			JObject room = PlayersRoom(request);
			if (room == null || !Players(room).Any(p => Id(p) <= 0))
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			room["started"] = true;
			room["open"] = false;
			return Reply.Ok(room);
		}

		/// <summary>"r" a room of the player: they leave it.</summary>
		private Reply LeaveRoom(JObject request)
		{
			JObject room = PlayersRoom(request);
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			JArray units;
			Leave(room, (int)Account(request, out units)["i"]);
			return Reply.Ok(null);
		}

		/// <summary>"r" a room nobody but the player is in any more: it is gone.</summary>
		private Reply KillRoom(JObject request)
		{
			JArray units;
			JObject profile = Account(request, out units);
			JObject room = rooms.FirstOrDefault(r => (int)r["id"] == ((int?)request["r"] ?? 0));
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			if (profile == null || Players(room).Any(p => Id(p) > 0 && Id(p) != (int)profile["i"]))
			{
				return Reply.Error("ERRROOMBUSY");
			}
			rooms.Remove(room);
			return Reply.Ok(null);
		}

		/// <summary>"t" the type, "u" the squad, "a" the ally: a new room where the player and the ally (with all their tanks) are one team; with no ally (0) the player joins an open room of the type (or a new one) like any other.</summary>
		private Reply TeamPrepare(JObject request)
		{
			JArray units;
			JObject profile = Account(request, out units);
			int allyId = (int?)request["a"] ?? 0;
			JArray allyUnits = null;
			JObject ally = allyId == 0 ? null : Account(new JObject { { "user", allyId } }, out allyUnits);
			if (profile == null || allyId != 0 && (ally == null || allyId == (int)profile["i"]))
			{
				return Reply.Error("ERRUSER");
			}
			JObject entry = Entry(profile, units, (request["u"] ?? new JArray()).Select(u => (int)u), SIDE_A);
			if (entry == null)
			{
				return Reply.Error("ERRSQUAD");
			}
			foreach (int id in new[] { (int)profile["i"], allyId })
			{
				JObject old = RoomOf(id);
				if (old != null && !(bool)old["started"])
				{
					Leave(old, id);
				}
			}
			int type = (int?)request["t"] ?? PVP_BASE_VS_BASE;
			if (ally == null)
			{
				entry["side"] = null;
				JObject open = rooms.FirstOrDefault(r => (bool)r["open"] && (int)r["type"] == type) ?? NewRoom(type, 0);
				Join(open, entry);
				return Reply.Ok(open);
			}
			JObject room = NewRoom(type, 0);
			Join(room, entry);
			Join(room, Entry(ally, allyUnits, allyUnits.Select(u => (int)u["i"]), SIDE_A));
			return Reply.Ok(room);
		}

		/// <summary>"r" the room, "s" the end (1 won, 2 lost, 3 drawn), "k" the kills: the player is paid the room's power, half for a draw, a quarter for a loss, and 10 a kill, and leaves the room.</summary>
		private Reply SendBattleResult(JObject request)
		{
			JObject user = User;
			if (((int?)request["user"] ?? (int)user["id"]) != (int)user["id"])
			{
				return Reply.Error("ERRUSER");
			}
			JObject room = PlayersRoom(request);
			if (room == null)
			{
				return Reply.Error("ERRBATTLENOROOM");
			}
			int status = (int?)request["s"] ?? 0;
			double share = status == STATUS_WIN ? 1.0 : status == STATUS_DRAW ? 0.5 : 0.25;
			int reward = (int)((int)room["power"] * share) + 10 * Math.Max(0, (int?)request["k"] ?? 0);
			Leave(room, (int)user["id"]);
			user["money"] = (int)user["money"] + reward;
			user["synPVP"] = (int)user["synPVP"] + 1;
			return Reply.Ok(new JObject { { "reward", reward }, { "money", user["money"] }, { "synPVP", user["synPVP"] } });
		}

		/// <summary>"s" a step of the player's to-do list, done.</summary>
		private Reply ProcessTodoStep(JObject request)
		{
			JArray todo = (JArray)(player["todo"] ?? (player["todo"] = new JArray()));
			int step = (int?)request["s"] ?? -1;
			if (!todo.Any(s => (int)s == step))
			{
				todo.Add(step);
			}
			return Reply.Ok(todo);
		}
	}
}
