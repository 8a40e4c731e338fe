using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using Tanks.Utility;

/// <summary>
/// The client's copy of the catalogue and of the player's state, loaded from the game server.
/// Times from the server are server time in ms; ServerTimeToLocal and LocalTimeToServer convert
/// by the clock difference measured at the load.
/// </summary>
public partial class Query
{
	private class ClientData
	{
		public double time;
		public int QuestWaitingTime;
		public double Quest4GoldPercent;
		public DefaultUnit[] tanks;
		public List<Crew> crews;
		public List<ShellShop> shells;
		public List<PowerUp> powerUps;
		public List<Building> buildings;
		public List<Zone> zones;
		public List<Quest> quests;
		public List<Skills> skills;
		public List<BlindBuy> blindBuys;
		public List<Offer> offers;
		public List<SlotPrice> slotPrices;
		public List<Upgrade> upgrades;
		public List<Zone> zoneConfigs;
		public Dictionary<int, ItemParameters> items;
		public Dictionary<string, object> settings;
	}

	private class UserData
	{
		public User user;
		public Clan clan;
		public List<UserUnit> units;
		public List<UserCrew> crews;
		public List<UserShell> shells;
		public List<UserPowerUp> powerUps;
		public List<UserBuilding> buildings;
		public List<UserItem> items;
		public List<UserQuest> quests;
		public List<UserAction> actions;
		public List<EventService.MissionEvent> events;
		public Bonus[] bonuses;
		public int day;
	}

	public static Query instance = new Query();

	/// <summary>
	/// Raised by MoneyChanged().
	/// </summary>
	public static event Action onMoneyChanged;

	public static event Action onLevelChanged;

	/// <summary>
	/// Raised by HangarChanged().
	/// </summary>
	public static event Action onHangarChanged;

	/// <summary>
	/// Raised by BuildingQueueChanged().
	/// </summary>
	public static event Action onBuildingQueueChanged;

	private static double serverTimeOffset;

	public bool ClientLoaded;

	public bool UserLoaded;

	public DefaultUnit[] shopTanks;
	public List<Crew> crews;
	public List<ShellShop> shopShells;
	public List<PowerUp> shopPower;
	public List<Building> buildings;
	public List<Zone> zones;
	public List<Quest> quests;
	public List<Skills> skills;
	public List<BlindBuy> Reinforcements;
	public List<Offer> shopOffers;
	public List<SlotPrice> slotPrices;
	/// <summary>Hours before a finished quest's slot gets a new quest.</summary>
	public int QuestWaitingTime;
	public double Quest4GoldPercent;

	public User CurrentUser;
	public Clan clan;
	public List<HangarUnit> Units;
	public List<UserCrew> userCrews;
	public List<UserShell> userShells;
	public List<HangarPowerUp> userPowerUps;
	public List<UserBuilding> userBuildings;
	public List<UserItem> userItems;
	public List<UserQuest> userQuests;
	public List<UserAction> userActions;

	/// <summary>
	/// The start-up load: the catalogue and the settings (ClientLoaded), then the player
	/// (UserLoaded) with the daily rewards shown, then onComplete.
	/// </summary>
	public void Load(Action onComplete = null, Action<RequestResult> onError = null, Action<string> onFail = null)
	{
		NetworkHelper.SendReceiveData<ClientData>("LoadClient", "{}", delegate(ClientData client, string str)
		{
			SetClient(client);
			NetworkHelper.SendReceiveData<UserData>("LoadUser", "{}", delegate(UserData user, string userStr)
			{
				SetUser(user);
				DailyRewardsMenu.Show(user.bonuses, user.day);
				if (onComplete != null)
				{
					onComplete();
				}
			}, onError, onFail);
		}, onError, onFail);
	}

	private void SetClient(ClientData data)
	{
		serverTimeOffset = data.time - GetTimeNow();
		shopTanks = data.tanks;
		crews = data.crews;
		shopShells = data.shells;
		shopPower = data.powerUps;
		buildings = data.buildings;
		zones = data.zones;
		quests = data.quests;
		skills = data.skills;
		Reinforcements = data.blindBuys;
		shopOffers = data.offers;
		slotPrices = data.slotPrices;
		QuestWaitingTime = data.QuestWaitingTime;
		Quest4GoldPercent = data.Quest4GoldPercent;
		upgrades = data.upgrades;
		zoneConfigs = data.zoneConfigs;
		ItemService.Instance.items = data.items;
		Settings.values = data.settings;
		ClientLoaded = true;
	}

	private void SetUser(UserData data)
	{
		CurrentUser = data.user;
		clan = data.clan;
		userCrews = data.crews;
		Units = data.units.Select(UnitConvert).ToList();
		userShells = data.shells;
		userPowerUps = data.powerUps.Select(p => new HangarPowerUp { id = p.id, power = GetPowerUp(p.power), num = p.num }).ToList();
		userBuildings = data.buildings;
		userItems = data.items;
		userQuests = data.quests;
		foreach (UserQuest userQuest in userQuests)
		{
			userQuest.quest = quests.Find(q => q.id == userQuest.questId);
		}
		userActions = data.actions;
		EventService.Instance.events = data.events;
		UserLoaded = true;
		MoneyChanged();
		if (onLevelChanged != null)
		{
			onLevelChanged();
		}
	}

	/// <summary>
	/// The device's clock in ms.
	/// </summary>
	public static double GetTimeNow()
	{
		return TimeUtility.GetMs();
	}

	public static double ServerTimeToLocal(double serverTime)
	{
		return serverTime - serverTimeOffset;
	}

	public static double LocalTimeToServer(double localTime)
	{
		return localTime + serverTimeOffset;
	}

	public void MoneyChanged()
	{
		if (onMoneyChanged != null)
		{
			onMoneyChanged();
		}
	}

	public void HangarChanged()
	{
		if (onHangarChanged != null)
		{
			onHangarChanged();
		}
	}

	public void BuildingQueueChanged()
	{
		if (onBuildingQueueChanged != null)
		{
			onBuildingQueueChanged();
		}
	}

	public HangarUnit UnitConvert(UserUnit unit)
	{
		return new HangarUnit
		{
			id = unit.id,
			unit = GetDefaultUnit(unit.unit),
			name = unit.name,
			crew = GetUserCrew(unit.crew),
			upgradesSet = unit.upgrades,
			power = unit.power,
			shell_type = shopShells.Find(s => s.id == unit.shell),
			extra_shell_type = shopShells.Find(s => s.id == unit.extraShell)
		};
	}

	public DefaultUnit GetDefaultUnit(int id)
	{
		return shopTanks.FirstOrDefault(u => u.id == id);
	}

	public UserCrew GetUserCrew(int id)
	{
		return userCrews.Find(c => c.id == id);
	}

	public PowerUp GetPowerUp(int id)
	{
		return shopPower.Find(p => p.id == id);
	}

	public Building GetBuildingByLevel(int level, BuildingType type)
	{
		return buildings.Find(b => b.typeEnum == type && b.bLevel == level);
	}

	/// <summary>
	/// The player's buildings in a zone; zone 0 gives those of every zone.
	/// </summary>
	public List<UserBuilding> GetUserBuildingsByZone(int zone)
	{
		return userBuildings.FindAll(b => zone == 0 || b.zone == zone);
	}

	/// <summary>
	/// What the zone's buildings hold ready to collect and can hold: money (markets) at 0 and 1, parts
	/// (factories) at 2 and 3; 4 and 5 stay 0, as no building type here makes a third resource.
	/// </summary>
	public int[] ZoneData(int zone)
	{
		int[] data = new int[6];
		foreach (UserBuilding building in GetUserBuildingsByZone(zone))
		{
			int index = building.type == BuildingType.Market ? 0 : building.type == BuildingType.Factory ? 2 : -1;
			Building config = building.GetBuilding();
			if (index < 0 || config == null)
			{
				continue;
			}
			data[index] += building.CollectableResourses()[0];
			data[index + 1] += (int)config.storageSize;
		}
		return data;
	}

	/// <summary>
	/// The running discount offer for an item of the type; byCount matches the offer's amount (such
	/// as the days of a VIP subscription) instead of the item's id.
	/// </summary>
	public UserAction GetUserActionByItem(ItemType type, int item, bool byCount = false)
	{
		double now = LocalTimeToServer(GetTimeNow());
		return userActions.Find(a => a.type == type && (byCount ? a.num : a.item) == item && a.startTime <= now && now < a.endTime);
	}

	/// <summary>
	/// Whether a device's mask of the tanks it fits takes this type (bit type) and size (bit 16 + size).
	/// </summary>
	public static bool HasTypeSize(TankType type, TankSize size, int types)
	{
		return (types & (1 << (int)type)) != 0 && (types & (1 << (16 + (int)size))) != 0;
	}
}
