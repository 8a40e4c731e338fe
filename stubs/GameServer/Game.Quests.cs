// Stand-in for the game server's PvP quests and clan: the player's three quest slots and their clan's members, places and treasury.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		private const int QUEST_SLOTS = 3;
		private const int FLAG_QUEST_DROPPED = 4;
		private const int RANK_OWNER = 1;
		private const int RANK_CONTROLLER = 2;

		private static int Int(JToken o, string key)
		{
			return (int?)o[key] ?? 0;
		}

		private JArray Quests
		{
			get { return (JArray)player["quests"]; }
		}

		private JObject Template(JToken userQuest)
		{
			return (JObject)catalogue["quests"].First(q => Int(q, "id") == Int(userQuest, "questId"));
		}

		/// <summary>Every target met exactly; the frag and damage targets share the "count".</summary>
		private bool IsCompleted(JToken userQuest)
		{
			JObject t = Template(userQuest);
			return Int(userQuest, "countBaseVsBase") == Int(t, "victoryBaseVsBase") && Int(userQuest, "countDeathmatches") == Int(t, "victoryDeathmatches")
				&& Int(userQuest, "countDominations") == Int(t, "victoryDominations")
				&& Int(userQuest, "count") == Int(t, "fragCountEnemy") + Int(t, "damageCountAlly") + Int(t, "damageCountEnemy");
		}

		private List<JToken> InSlot(int slot)
		{
			return Quests.Where(q => Int(q, "slot") == slot).ToList();
		}

		/// <summary>A claimed quest (timeComplete, server ms) holds its slot QuestWaitingTime hours.</summary>
		private bool IsWaiting(JToken userQuest)
		{
			double done = (double)userQuest["timeComplete"];
			return done > 0 && Now() < done + (int)catalogue["QuestWaitingTime"] * 3600000d;
		}

		/// <summary>Empty, or holding a claimed quest whose wait is over.</summary>
		private bool IsFree(int slot)
		{
			return InSlot(slot).All(q => (double)q["timeComplete"] > 0 && !IsWaiting(q));
		}

		private JToken FindQuest(JObject request)
		{
			return Quests.FirstOrDefault(q => Int(q, "id") == Int(request, "id"));
		}

		private Reply SlotReply(int slot)
		{
			return Reply.Ok(new JArray(InSlot(slot)));
		}

		/// <summary>count different quests for the slot, chosen at random among the catalogue's quests of that slot.</summary>
		private Reply NewQuests(JObject request, int count, bool forGold)
		{
			int slot = Int(request, "slot");
			if (slot < 0 || slot >= QUEST_SLOTS)
			{
				return Reply.Error("ERRREQUEST");
			}
			if (!IsFree(slot))
			{
				return Reply.Error("ERRQUESTSLOTBUSY");
			}
			List<JToken> templates = catalogue["quests"].Where(q => Int(q, "slot") == slot).OrderBy(q => random.Next()).Take(count).ToList();
			if (templates.Count < count)
			{
				return Reply.Error("ERRNOQUESTS");
			}
			int price = forGold ? (int)Setting("QuestChoosePrice") : 0;
			if (Int(User, "gold") < price)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			User["gold"] = Int(User, "gold") - price;
			foreach (JToken old in InSlot(slot))
			{
				old.Remove();
			}
			foreach (JToken template in templates)
			{
				Quests.Add(new JObject
				{
					{ "id", Quests.Select(q => Int(q, "id")).DefaultIfEmpty(0).Max() + 1 },
					{ "userId", User["id"] },
					{ "questId", template["id"] },
					{ "slot", slot },
					{ "timeComplete", forGold ? -1 : 0 },
					{ "count", 0 },
					{ "forGold", forGold },
				});
			}
			return SlotReply(slot);
		}

		private Reply GetRandomQuest(JObject request)
		{
			return NewQuests(request, 1, false);
		}

		/// <summary>Three quests offered (timeComplete -1) for QuestChoosePrice gold; ChooseQuest keeps one.</summary>
		private Reply Get3Quests4Gold(JObject request)
		{
			return NewQuests(request, 3, true);
		}

		private Reply ChooseQuest(JObject request)
		{
			JToken quest = FindQuest(request);
			if (quest == null || (double)quest["timeComplete"] != -1)
			{
				return Reply.Error("ERRQUESTNOTFOUND");
			}
			int slot = Int(quest, "slot");
			foreach (JToken other in InSlot(slot).Where(q => q != quest))
			{
				other.Remove();
			}
			quest["timeComplete"] = 0;
			return SlotReply(slot);
		}

		/// <summary>The first drop is free and sets the flag; later ones cost QuestDropPrice gold.</summary>
		private Reply DropQuest(JObject request)
		{
			JToken quest = FindQuest(request);
			if (quest == null || (double)quest["timeComplete"] != 0)
			{
				return Reply.Error("ERRQUESTNOTFOUND");
			}
			if (IsCompleted(quest))
			{
				return Reply.Error("ERRQUESTCOMPLETED");
			}
			int flags = Int(User, "flags");
			if ((flags & FLAG_QUEST_DROPPED) != 0)
			{
				int price = (int)Setting("QuestDropPrice");
				if (Int(User, "gold") < price)
				{
					return Reply.Error("ERRNOTENOUGHGOLD");
				}
				User["gold"] = Int(User, "gold") - price;
			}
			User["flags"] = flags | FLAG_QUEST_DROPPED;
			quest.Remove();
			return SlotReply(Int(quest, "slot"));
		}

		/// <summary>Pays a completed quest's rewards, raised by Quest4GoldPercent for a gold quest, and starts the slot's wait.</summary>
		private Reply EndQuest(JObject request)
		{
			JToken quest = FindQuest(request);
			if (quest == null || (double)quest["timeComplete"] != 0 || !IsCompleted(quest))
			{
				return Reply.Error("ERRQUESTNOTCOMPLETED");
			}
			JObject template = Template(quest);
			double percent = (bool)quest["forGold"] ? (double)catalogue["Quest4GoldPercent"] : 0;
			for (int i = 1; i <= 2; i++)
			{
				int num = (int)Math.Ceiling(Int(template, "reward" + i + "Num") * (1 + percent / 100.0));
				int type = Int(template, "reward" + i + "Type");
				if (type == 0 || type == 1 || type == 2)
				{
					string field = type == 0 ? "money" : type == 1 ? "gold" : "details";
					User[field] = Int(User, field) + num;
				}
				else if (type == 4)
				{
					int power = Int(template, "reward" + i + "Item");
					JToken owned = player["powerUps"].FirstOrDefault(p => Int(p, "power") == power);
					if (owned == null)
					{
						((JArray)player["powerUps"]).Add(new JObject { { "id", player["powerUps"].Select(p => Int(p, "id")).DefaultIfEmpty(0).Max() + 1 }, { "power", power }, { "num", num } });
					}
					else
					{
						owned["num"] = Int(owned, "num") + num;
					}
				}
			}
			quest["timeComplete"] = Now();
			return SlotReply(Int(quest, "slot"));
		}

		/// <summary>Ends the slot's wait for QuestNowPrice gold, freeing the slot.</summary>
		private Reply EndQuest4GoldNow(JObject request)
		{
			int slot = Int(request, "slot");
			JToken quest = InSlot(slot).FirstOrDefault(IsWaiting);
			if (quest == null)
			{
				return Reply.Error("ERRQUESTNOTWAITING");
			}
			int price = (int)Setting("QuestNowPrice");
			if (Int(User, "gold") < price)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			User["gold"] = Int(User, "gold") - price;
			quest.Remove();
			return SlotReply(slot);
		}

		private JObject Clan
		{
			get { return player["clan"] as JObject; }
		}

		private JArray Members
		{
			get { return (JArray)Clan["members"]; }
		}

		private bool IsOfficer
		{
			get { return Int(User, "clan_position") == RANK_OWNER || Int(User, "clan_position") == RANK_CONTROLLER; }
		}

		private JToken FindMember(JObject request)
		{
			return Members.FirstOrDefault(m => Int(m, "id") == Int(request, "u"));
		}

		/// <summary>"i" the clan: the player (when in it) and the other members.</summary>
		private Reply GetClanPlayersByClanId(JObject request)
		{
			if (Clan == null || Int(Clan, "i") != Int(request, "i"))
			{
				return Reply.Error("ERRCLANNOTFOUND");
			}
			JArray members = new JArray(new JObject { { "id", User["id"] }, { "name", User["name"] }, { "level", User["level"] }, { "position", User["clan_position"] } });
			foreach (JToken member in Members)
			{
				members.Add(member);
			}
			return Reply.Ok(members);
		}

		/// <summary>The price is ClanBuyPlaceStaticPrice plus ClanBuyPlaceDynamicPrice for each place beyond 10.</summary>
		private Reply BuyClanPlace(JObject request)
		{
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			if (!IsOfficer)
			{
				return Reply.Error("ERRCLANPOSITIONTOOLOW");
			}
			int places = Int(Clan, "p");
			int price = (int)(Setting("ClanBuyPlaceStaticPrice") + Math.Max(0, places - 10) * Setting("ClanBuyPlaceDynamicPrice"));
			if ((double)Clan["t"] < price)
			{
				return Reply.Error("ERRCLANTREASURY");
			}
			Clan["t"] = (double)Clan["t"] - price;
			Clan["p"] = places + 1;
			return Reply.Ok(Clan);
		}

		/// <summary>"m" money and "g" gold of the player into the treasury at the ClanConvert* rates.</summary>
		private Reply AddClanTreasury(JObject request)
		{
			int money = Int(request, "m");
			int gold = Int(request, "g");
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			if (money < 0 || gold < 0 || money + gold == 0)
			{
				return Reply.Error("ERRREQUEST");
			}
			if (Int(User, "money") < money)
			{
				return Reply.Error("ERRNOTENOUGHMONEY");
			}
			if (Int(User, "gold") < gold)
			{
				return Reply.Error("ERRNOTENOUGHGOLD");
			}
			User["money"] = Int(User, "money") - money;
			User["gold"] = Int(User, "gold") - gold;
			Clan["t"] = (double)Clan["t"] + money * Setting("ClanConvertMoneyToTreasury") + gold * Setting("ClanConvertGoldToTreasury");
			return Reply.Ok(Clan);
		}

		/// <summary>"u" a member of a lower rank than the officer.</summary>
		private Reply KickClanMember(JObject request)
		{
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			JToken member = FindMember(request);
			if (member == null)
			{
				return Reply.Error("ERRCLANMEMBERNOTFOUND");
			}
			if (!IsOfficer || Int(member, "position") <= Int(User, "clan_position"))
			{
				return Reply.Error("ERRCLANPOSITIONTOOLOW");
			}
			member.Remove();
			return Reply.Ok(Clan);
		}

		/// <summary>"u" the member who becomes the owner; the owner becomes a controller.</summary>
		private Reply ChangeClanOwner(JObject request)
		{
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			if (Int(User, "clan_position") != RANK_OWNER)
			{
				return Reply.Error("ERRCLANPOSITIONTOOLOW");
			}
			JToken member = FindMember(request);
			if (member == null)
			{
				return Reply.Error("ERRCLANMEMBERNOTFOUND");
			}
			member["position"] = RANK_OWNER;
			User["clan_position"] = RANK_CONTROLLER;
			return Reply.Ok(Clan);
		}

		/// <summary>The owner leaves only as the last member.</summary>
		private Reply LeaveClan(JObject request)
		{
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			if (Int(User, "clan_position") == RANK_OWNER && Members.Count > 0)
			{
				return Reply.Error("ERRCLANOWNERLEAVE");
			}
			User["clan_id"] = 0;
			User["clan_position"] = 0;
			player["clan"] = null;
			return Reply.Ok(string.Empty);
		}

		/// <summary>"n" the player's name: the invitation waits for them while the clan has a place for them.</summary>
		private Reply InviteToClan(JObject request)
		{
			string name = ((string)request["n"] ?? string.Empty).Trim();
			if (Clan == null)
			{
				return Reply.Error("ERRCLAN");
			}
			if (!IsOfficer)
			{
				return Reply.Error("ERRCLANPOSITIONTOOLOW");
			}
			if (name.Length == 0)
			{
				return Reply.Error("ERRPLAYERNAME");
			}
			if (name == (string)User["name"] || Members.Any(m => (string)m["name"] == name))
			{
				return Reply.Error("ERRPLAYERINCLAN");
			}
			JArray invites = (JArray)(Clan["invites"] ?? (Clan["invites"] = new JArray()));
			if (invites.Any(i => (string)i["player"] == name))
			{
				return Reply.Error("ERRALREADYINVITED");
			}
			if (1 + Members.Count + invites.Count >= Int(Clan, "p"))
			{
				return Reply.Error("ERRCLANFULL");
			}
			invites.Add(new JObject { { "player", name }, { "invitor", User["id"] }, { "clanId", Clan["i"] }, { "name", Clan["n"] }, { "level", Clan["l"] } });
			return Reply.Ok(string.Empty);
		}
	}
}
