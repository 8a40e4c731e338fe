using System;
using System.Collections.Generic;
using Tanks;

/// <summary>
/// The PvP quests: three slots, each holding the player's quest, or the quests offered for gold
/// (timeComplete -1) until one is chosen. A claimed quest keeps its slot QuestWaitingTime hours.
/// The callbacks get null on success, else the error key.
/// </summary>
public partial class Query
{
	public int QuestNowPrice
	{
		get { return (int)Settings.Get<JSONObject>(Def.QuestNowPrice).n; }
	}

	public int QuestChoosePrice
	{
		get { return (int)Settings.Get<JSONObject>(Def.QuestChoosePrice).n; }
	}

	public int QuestDropPrice
	{
		get { return (int)Settings.Get<JSONObject>(Def.QuestDropPrice).n; }
	}

	public List<UserQuest> QuestsBySlot(int slot)
	{
		return userQuests.FindAll(q => q.slot == slot);
	}

	public void GetRandomQuest(int slot, Action<string> onResult)
	{
		SendQuest("GetRandomQuest", slot, 0, onResult, null);
	}

	public void Get3Quests4Gold(int slot, Action<string> onResult)
	{
		SendQuest("Get3Quests4Gold", slot, 0, onResult, delegate
		{
			CurrentUser.gold -= QuestChoosePrice;
		});
	}

	public void ChooseQuest(UserQuest quest, Action<string> onResult)
	{
		SendQuest("ChooseQuest", quest.slot, quest.id, onResult, null);
	}

	/// <summary>
	/// The first drop is free and sets the QuestDropped flag; later ones cost QuestDropPrice gold.
	/// </summary>
	public void DropQuest(UserQuest quest, Action<string> onResult)
	{
		bool free = !CurrentUser.FlagIsSet(Flags.QuestDropped);
		int price = QuestDropPrice;
		SendQuest("DropQuest", quest.slot, quest.id, onResult, delegate
		{
			if (free)
			{
				CurrentUser.flags |= (int)Flags.QuestDropped;
			}
			else
			{
				CurrentUser.gold -= price;
			}
		});
	}

	/// <summary>
	/// Claims a completed quest's rewards (raised by Quest4GoldPercent for gold quests) and starts its slot's wait.
	/// </summary>
	public void EndQuest(UserQuest quest, Action<string> onResult)
	{
		SendQuest("EndQuest", quest.slot, quest.id, onResult, delegate
		{
			AddReward(quest.quest.reward1Type, quest.quest.reward1Item, quest.GetRewardNum(1));
			AddReward(quest.quest.reward2Type, quest.quest.reward2Item, quest.GetRewardNum(2));
		});
	}

	/// <summary>
	/// Ends the slot's wait for QuestNowPrice gold.
	/// </summary>
	public void EndQuest4GoldNow(int slot, Action<string> onResult)
	{
		SendQuest("EndQuest4GoldNow", slot, 0, onResult, delegate
		{
			CurrentUser.gold -= QuestNowPrice;
		});
	}

	private void AddReward(BonusType type, int item, int num)
	{
		if (type == BonusType.Money)
		{
			CurrentUser.money += num;
		}
		else if (type == BonusType.Gold)
		{
			CurrentUser.gold += num;
		}
		else if (type == BonusType.Parts)
		{
			CurrentUser.details += num;
		}
		else if (type == BonusType.PowerUp)
		{
			HangarPowerUp owned = userPowerUps.Find(p => p.power != null && p.power.id == item);
			if (owned == null)
			{
				userPowerUps.Add(new HangarPowerUp { power = GetPowerUp(item), num = num });
			}
			else
			{
				owned.num += num;
			}
		}
	}

	/// <summary>
	/// The server answers with the slot's quests, which replace the local ones.
	/// </summary>
	private void SendQuest(string method, int slot, int id, Action<string> onResult, Action onSuccess)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("slot", slot);
		request.Add("id", id);
		NetworkHelper.SendReceiveData<List<UserQuest>>(method, JsonHelper.ToJson(request), delegate(List<UserQuest> slotQuests, string str)
		{
			userQuests.RemoveAll(q => q.slot == slot);
			foreach (UserQuest userQuest in slotQuests)
			{
				userQuest.quest = quests.Find(q => q.id == userQuest.questId);
				userQuests.Add(userQuest);
			}
			if (onSuccess != null)
			{
				onSuccess();
			}
			MoneyChanged();
			if (onResult != null)
			{
				onResult(null);
			}
		}, delegate(RequestResult error)
		{
			if (onResult != null)
			{
				onResult(error.ErrorKey);
			}
		}, delegate(string fail)
		{
			if (onResult != null)
			{
				onResult(fail);
			}
		});
	}
}
