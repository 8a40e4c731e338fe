using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;

/// <summary>
/// Tank evolution. A hangar tank moves up its modifications (basic, modified, elite: the premium of
/// its catalogue tank); from the top one it changes to a tank of the next tier. Each step costs
/// what the new tank's requirements add to those of the old one.
/// </summary>
public class EvolveService : AbstractService
{
	public enum Category
	{
		RecommendedClass,
		EliteClass
	}

	public const int ELITE = 2;

	private static EvolveService instance;

	public static EvolveService Instance
	{
		get { return instance ?? (instance = new EvolveService()); }
	}

	protected EvolveService()
	{
	}

	public DefaultUnit GetCurrentConfig(int unitId)
	{
		return Query.instance.GetDefaultUnit(unitId);
	}

	/// <summary>
	/// The same tank at the modification; null past its top modification.
	/// </summary>
	public DefaultUnit GetConfigByModification(DefaultUnit config, int modification)
	{
		return Query.instance.shopTanks.FirstOrDefault(u => u.name == config.name && u.tier == config.tier && u.premium == modification);
	}

	public bool IsMaxModification(DefaultUnit config)
	{
		return GetConfigByModification(config, config.premium + 1) == null;
	}

	public bool IsEliteModification(DefaultUnit config)
	{
		return config.premium == ELITE;
	}

	public List<Bonus> GetRequirements(DefaultUnit config)
	{
		return config.requirements;
	}

	/// <summary>
	/// What each of the next requirements adds to the spent ones: 5000 money after 3000 spent is 2000;
	/// it is 0 or less when nothing more is needed.
	/// </summary>
	public List<Bonus> SubtractRequirements(List<Bonus> spent, List<Bonus> next)
	{
		return next.Select(b => new Bonus
		{
			type = b.type,
			item = b.item,
			num = b.num - spent.Where(s => s.type == b.type && s.item == b.item).Sum(s => s.num)
		}).ToList();
	}

	/// <summary>
	/// Takes the percent off each requirement, rounded up: 50 off 5 leaves 3.
	/// </summary>
	public void ApplyDiscountForRequirements(ref List<Bonus> requirements, int percent)
	{
		requirements = requirements.Select(b => new Bonus
		{
			type = b.type,
			item = b.item,
			num = (float)Math.Ceiling(b.num * (100 - percent) / 100d)
		}).ToList();
	}

	/// <summary>
	/// Whether the player has the money and the items.
	/// </summary>
	public bool HasRequirements(User user, List<Bonus> requirements)
	{
		foreach (Bonus requirement in requirements)
		{
			UserItem item = requirement.type == BonusType.Money ? null : ItemService.Instance.GetUserItemByItemId(requirement.item);
			float has = requirement.type == BonusType.Money ? user.GetMoney() : item == null ? 0 : item.amount;
			if (requirement.num > 0 && has < requirement.num)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The elite offers of another class (offers' EliteClass) are paid in gold besides.
	/// </summary>
	public bool IsGoldRequiredByClass(DefaultUnit next, Dictionary<Category, List<DefaultUnit>> offers)
	{
		List<DefaultUnit> elite;
		return offers != null && offers.TryGetValue(Category.EliteClass, out elite) && elite.Contains(next);
	}

	/// <summary>
	/// One gold for each EvolveMoneyPerGold of the money asked, rounded up.
	/// </summary>
	public int GetGoldPriceByRequirements(List<Bonus> requirements)
	{
		float money = requirements.Where(b => b.type == BonusType.Money && b.num > 0).Sum(b => b.num);
		return (int)Math.Ceiling(money / Settings.Get<int>(Def.EvolveMoneyPerGold));
	}

	/// <summary>
	/// Changing to a tank of another class costs gold by the new tier.
	/// </summary>
	public bool IsGoldRequiredByChangeTier(DefaultUnit current, DefaultUnit next)
	{
		return next.type != current.type;
	}

	public int GetGoldPriceByTier(DefaultUnit next)
	{
		return next.tier * Settings.Get<int>(Def.EvolveGoldPerTier);
	}

	/// <summary>
	/// The HQ level the tank asks and the player's highest HQ level; true while the player's is lower.
	/// </summary>
	public bool IsHqLevelRequired(DefaultUnit next, out int required, out int current)
	{
		required = next.hqLevel;
		current = Query.instance.userBuildings.Where(b => b.type == BuildingType.HeadQuarters).Select(b => b.level).DefaultIfEmpty(0).Max();
		return current < required;
	}

	/// <summary>
	/// The next tier's tanks that a tank of the class, tier and eliteness may change to: the basic
	/// ones, and for an elite tank the elite ones of its class, are recommended; the other elite ones
	/// cost gold for their class. Modified tanks are reached only by modification.
	/// </summary>
	public Dictionary<Category, List<DefaultUnit>> ListNewTierOffers(int clas, int tier, bool isElite)
	{
		Dictionary<Category, List<DefaultUnit>> offers = new Dictionary<Category, List<DefaultUnit>>();
		offers[Category.RecommendedClass] = new List<DefaultUnit>();
		offers[Category.EliteClass] = new List<DefaultUnit>();
		foreach (DefaultUnit unit in Query.instance.shopTanks)
		{
			if (unit.tier == tier + 1 && (unit.premium == 0 || IsEliteModification(unit)))
			{
				bool recommended = unit.premium == 0 || isElite && (int)unit.type == clas;
				offers[recommended ? Category.RecommendedClass : Category.EliteClass].Add(unit);
			}
		}
		return offers;
	}

	public void ChangeModification(User user, HangarUnit unit, List<Bonus> subtotal, Action onComplete, Action<HangarUnit> onSuccess, Action<RequestResult> onError)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("u", string.Empty + unit.id);
		Send("ChangeModification", data, user, unit, subtotal, 0, onComplete, onSuccess, onError);
	}

	public void ChangeTier(User user, HangarUnit unit, DefaultUnit next, List<Bonus> subtotal, int goldPrice, Action onComplete, Action<HangarUnit> onSuccess, Action<RequestResult> onError)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("u", string.Empty + unit.id);
		data.Add("t", string.Empty + next.id);
		Send("ChangeTier", data, user, unit, subtotal, goldPrice, onComplete, onSuccess, onError);
	}

	/// <summary>
	/// On success the hangar tank takes the server's tank and the player pays the requirements and
	/// the gold; a lost connection reaches onError as ERRNET.
	/// </summary>
	private void Send(string method, Dictionary<string, string> data, User user, HangarUnit unit, List<Bonus> subtotal, int goldPrice,
		Action onComplete, Action<HangarUnit> onSuccess, Action<RequestResult> onError)
	{
		NetworkHelper.SendReceiveData<UserUnit>(method, JsonHelper.ToJson(data), delegate(UserUnit result, string str)
		{
			ProcessAction(onComplete);
			unit.unit = Query.instance.GetDefaultUnit(result.unit);
			unit.power = result.power;
			unit.upgradesSet = result.upgrades;
			foreach (Bonus requirement in subtotal.Where(b => b.num > 0))
			{
				if (requirement.type == BonusType.Money)
				{
					user.money -= (int)requirement.num;
				}
				else
				{
					ItemService.Instance.GetUserItemByItemId(requirement.item).amount -= (int)requirement.num;
				}
			}
			user.gold -= goldPrice;
			Query.instance.MoneyChanged();
			ProcessAction(unit.onChanged);
			ProcessAction(onSuccess, unit);
		}, onError, delegate(string error)
		{
			ProcessAction(onError, new RequestResult { ErrorKey = "ERRNET" });
		});
	}
}
