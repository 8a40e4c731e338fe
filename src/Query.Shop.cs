using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;

/// <summary>
/// The shop, storage and purchases. A game action calls requestComplete once its request is sent
/// and onPurchaseComplete with null when the server took it (the local state already changed), or
/// with the error key. Items sell for half their money price; money beyond LimitMoney is lost.
/// </summary>
public partial class Query
{
	/// <summary>
	/// A crew for each hangar slot.
	/// </summary>
	public int LimitCrew()
	{
		return CurrentUser.slots;
	}

	public bool CanBuyCrew()
	{
		return userCrews.Count < LimitCrew();
	}

	public HangarUnit[] GetHangar()
	{
		return Units.ToArray();
	}

	public bool HasFreeTankSlots()
	{
		return Units.Count < CurrentUser.slots;
	}

	/// <summary>
	/// Puts the tank into a hangar slot (its place in Units); silent leaves out HangarChanged.
	/// </summary>
	public void ChangeSlot(int slot, bool silent, HangarUnit unit)
	{
		Units[slot] = unit;
		if (!silent)
		{
			HangarChanged();
		}
	}

	/// <summary>
	/// Seats the crew in the tank, taking it out of any other.
	/// </summary>
	public void AssignCrewInTank(HangarUnit tank, UserCrew crew)
	{
		foreach (HangarUnit unit in Units.Where(u => u.crew == crew))
		{
			unit.crew = null;
		}
		tank.crew = crew;
		HangarChanged();
	}

	public HangarUnit GetCrewTank(UserCrew crew)
	{
		return Units.Find(u => u.crew != null && u.crew.id == crew.id);
	}

	/// <summary>
	/// The newest of the player's tanks of the catalogue tank.
	/// </summary>
	public HangarUnit GetHangarUnitByDefaultID(int id)
	{
		return Units.FindLast(u => u.unit.id == id);
	}

	public Crew GetCrew(UserCrew crew)
	{
		return crews.Find(c => c.id == crew.crewId);
	}

	public ShellShop GetDefaultShell(DefaultUnit unit)
	{
		return shopShells.Find(s => s.id == unit.shell);
	}

	public UserShell GetUserShell(int id)
	{
		return userShells.Find(s => s.id == id);
	}

	public HangarPowerUp GetUserPowerUp(int powerUpId)
	{
		return userPowerUps.Find(p => p.power.id == powerUpId);
	}

	public SlotPrice GetSlotPrice(int index)
	{
		return slotPrices[index];
	}

	public BlindBuy GetBlindBuyByIdent(string ident)
	{
		return Reinforcements.Find(b => b.ident == ident);
	}

	public Offer GetOfferByName(string name)
	{
		return shopOffers.Find(o => o.name == name);
	}

	public UserAction GetUserActionByIdent(string ident)
	{
		double now = LocalTimeToServer(GetTimeNow());
		return userActions.Find(a => a.ident == ident && a.startTime <= now && now < a.endTime);
	}

	public UserAction GetUserActionByName(string name)
	{
		double now = LocalTimeToServer(GetTimeNow());
		return userActions.Find(a => a.name == name && a.startTime <= now && now < a.endTime);
	}

	public int CompletedEpisodes(int campaign, ServerDifficulty difficulty)
	{
		int[][] episodes = CurrentUser.episodes;
		return episodes != null && campaign <= episodes.Length ? episodes[campaign - 1][(int)difficulty] : 0;
	}

	/// <summary>
	/// How many of the ident the player holds in storage; type 0 are reinforcement orders.
	/// </summary>
	public int GetStorageItem(string ident, int type)
	{
		return CurrentUser.storage.Where(s => s.ident == ident && s.type == type).Sum(s => s.amount);
	}

	/// <summary>
	/// Takes one of the ident out of storage.
	/// </summary>
	public void StorageRemove(string ident, int type)
	{
		StorageItem item = CurrentUser.storage.Find(s => s.ident == ident && s.type == type && s.amount > 0);
		if (item != null && --item.amount == 0)
		{
			CurrentUser.storage.Remove(item);
		}
	}

	/// <summary>
	/// The orders held for the reinforcement; an empty ident counts the orders for every one.
	/// </summary>
	public int GetBlindBuyOrdersCount(string ident)
	{
		return string.IsNullOrEmpty(ident) ? CurrentUser.storage.Where(s => s.type == 0).Sum(s => s.amount) : GetStorageItem(ident, 0);
	}

	/// <summary>
	/// The price in words, for the not-enough-resources question: "50 gold, 100 money".
	/// </summary>
	public string PreparePriceDataStringParameters(int gold, int money)
	{
		List<string> parts = new List<string>();
		if (gold > 0)
		{
			parts.Add(string.Format(Localization.Get("GOLD_PARAM"), string.Empty, gold, string.Empty));
		}
		if (money > 0)
		{
			parts.Add(string.Format(Localization.Get("MONEY_PARAM"), string.Empty, money, string.Empty));
		}
		return string.Join(", ", parts.ToArray());
	}

	public int SellTankPrice(HangarUnit tank)
	{
		return tank.unit.money / 2;
	}

	public int SellCrewPrice(UserCrew crew)
	{
		Crew config = GetCrew(crew);
		return config == null ? 0 : config.money / 2;
	}

	/// <summary>
	/// One power-up's price.
	/// </summary>
	public int SellPowerPrice(PowerUp powerUp)
	{
		return powerUp.money / 2;
	}

	/// <summary>
	/// The price of all the player's shells of the kind.
	/// </summary>
	public int SellShellPrice(ShellShop shell)
	{
		UserShell userShell = GetUserShell(shell.id);
		return userShell == null ? 0 : userShell.num * shell.money / 2;
	}

	public void SellTank(HangarUnit tank, Action requestComplete, Action<string> onPurchaseComplete)
	{
		int price = SellTankPrice(tank);
		Send("SellTank", tank.id, 1, requestComplete, onPurchaseComplete, delegate
		{
			Units.Remove(tank);
			CurrentUser.AddMoney(price);
			HangarChanged();
		});
	}

	/// <summary>
	/// Sells one of the power-up; the last one leaves userPowerUps.
	/// </summary>
	public void SellPower(PowerUp powerUp, Action requestComplete, Action<string> onPurchaseComplete)
	{
		int price = SellPowerPrice(powerUp);
		Send("SellPower", powerUp.id, 1, requestComplete, onPurchaseComplete, delegate
		{
			HangarPowerUp owned = GetUserPowerUp(powerUp.id);
			if (--owned.num <= 0)
			{
				userPowerUps.Remove(owned);
			}
			CurrentUser.AddMoney(price);
		});
	}

	/// <summary>
	/// Sells all the player's shells of the kind.
	/// </summary>
	public void SellShell(ShellShop shell, Action requestComplete, Action<string> onPurchaseComplete)
	{
		int price = SellShellPrice(shell);
		Send("SellShell", shell.id, 1, requestComplete, onPurchaseComplete, delegate
		{
			userShells.Remove(GetUserShell(shell.id));
			CurrentUser.AddMoney(price);
		});
	}

	/// <summary>
	/// Buys count of the power-up, for gold when it has a gold price, at the running offer's price.
	/// </summary>
	public void BuyPowerUp(PowerUp powerUp, int count, Action requestComplete, Action<string> onPurchaseComplete)
	{
		UserAction action = GetUserActionByItem(ItemType.PowerUp, powerUp.id);
		float price = (powerUp.gold > 0 ? powerUp.gold : powerUp.money) * count;
		int cost = action != null ? action.GetPrice(price) : (int)price;
		Send("BuyPowerUp", powerUp.id, count, requestComplete, onPurchaseComplete, delegate
		{
			HangarPowerUp owned = GetUserPowerUp(powerUp.id);
			if (owned == null)
			{
				userPowerUps.Add(owned = new HangarPowerUp { power = powerUp });
			}
			owned.num += count;
			if (powerUp.gold > 0)
			{
				CurrentUser.gold -= cost;
			}
			else
			{
				CurrentUser.SpendMoney(cost);
			}
		});
	}

	/// <summary>
	/// Buys count power-up slots at GetSlotPrice(2) each.
	/// </summary>
	public void BuyPowerSlot(int count, Action requestComplete, Action<string> onPurchaseComplete)
	{
		SlotPrice price = GetSlotPrice(2);
		Send("BuyPowerSlot", 0, count, requestComplete, onPurchaseComplete, delegate
		{
			CurrentUser.powerSlots += count;
			CurrentUser.gold -= (int)price.gold * count;
			CurrentUser.SpendMoney(price.money * count);
		});
	}

	/// <summary>
	/// Buys the catalogue tank into a free hangar slot, at the running offer's price.
	/// </summary>
	public void BuyTank(DefaultUnit unit, Action requestComplete, Action<string> onPurchaseComplete)
	{
		UserAction action = GetUserActionByItem(ItemType.Tank, unit.id);
		Send("BuyTank", unit.id, 1, requestComplete, onPurchaseComplete, delegate(string data)
		{
			Units.Add(UnitConvert(JsonHelper.JsonTo<UserUnit>(data)));
			CurrentUser.gold -= action != null ? action.GetPrice(unit.gold) : unit.gold;
			CurrentUser.SpendMoney(action != null ? action.GetPrice(unit.money) : unit.money);
			HangarChanged();
		});
	}

	/// <summary>
	/// A pack bought for real money: its gold or money.
	/// </summary>
	public void ApplyGold(Offer offer, string localPrice, string currency, string data)
	{
		if (offer.gold)
		{
			CurrentUser.gold += offer.goodsNum + offer.goodsBonus;
		}
		else
		{
			CurrentUser.AddMoney(offer.goodsNum + offer.goodsBonus);
		}
	}

	/// <summary>
	/// Sends the action with its item's id ("i") and count ("n"); apply gets the reply's data before
	/// the money notice and onPurchaseComplete.
	/// </summary>
	private void Send(string method, int id, int count, Action requestComplete, Action<string> onPurchaseComplete, Action<string> apply)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("i", id.ToString());
		data.Add("n", count.ToString());
		NetworkHelper.SendReceiveData<string>(method, JsonHelper.ToJson(data), delegate(string result, string str)
		{
			apply(str);
			MoneyChanged();
			onPurchaseComplete(null);
		}, delegate(RequestResult error)
		{
			onPurchaseComplete(error.ErrorKey);
		}, onPurchaseComplete);
		if (requestComplete != null)
		{
			requestComplete();
		}
	}
}
