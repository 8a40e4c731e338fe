/*
 * Drives the shop, the storage menu, purchase popups and the purchase services through clicks or
 * direct calls, then checks what is shown (via Shown), the player's resources and, after Load,
 * what the server stored. The constructor changes the seed before starting: storage is capped just
 * above the starting money, a single crew remains, there are three hangar slots, and only the
 * Tiger defends, so money caps, crew limits and the sale rules can all be reached. Static payment
 * flags are reset for each test because they outlive a single test. Money and gold assertions
 * trace straight from the seed, for example 25000 less a 600 crew or order gives 24400.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tanks;
using UnityEngine;
using Xunit;

// The shop, storage and purchases against the server stand-in (seed: money 25000 of at most 25400,
// gold 120, T-34 with Ivanov and the arena defender Tiger in 3 hangar slots, an order for
// order_tank_3, 3 repair kits, 1 of 3 supply slots).
public class ShopTests : GameTest
{
	public ShopTests()
	{
		// The headquarters holds 25400, just above the seed's 25000, so both sides of the money limit are reached.
		JObject seed = JObject.Parse(Seed().Replace("\"productionInSeconds\": 0, \"storageSize\": 30000", "\"productionInSeconds\": 0, \"storageSize\": 25400"));
		// Ivanov is the only crew and there are 3 hangar slots, so crews can be hired up to the limit of one a slot;
		// the Tiger alone defends in the arena, so the T-34 can be sold.
		seed["player"]["crews"] = new JArray(seed["player"]["crews"].First);
		seed["player"]["user"]["slots"] = 3;
		seed["player"]["user"]["battleSquad"] = new JArray(2);
		// The seed must be started before Root and Load, which read the player state it sets up.
		Start(seed.ToString());
		Root();
		Query.instance = Load();
		// These flags are static and keep their value across tests, so each test starts with no
		// purchase in progress, the store not connected and payments not marked as paid.
		PaymentManager.IsProcessing = false;
		AndroidInAppPurchaseManager.instance.IsConnectd = false;
		AndroidInAppPurchaseManager.instance.answerPaid = false;
		MainScreen.Show();
		Host.Frame();
	}

	/// <summary>
	/// Waits until a T exists, then gives it two more frames before returning it, so callers read a
	/// screen whose texts have been filled in.
	/// </summary>
	private static T Until<T>() where T : Component
	{
		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<T>() != null));
		Host.Frames(2);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// The hangar callback only logs, because these tests never leave the shop through it; the tab
	/// is then clicked by object name.
	/// </summary>
	private static ShopMenu OpenShop(string tab)
	{
		ShopMenu shop = ShopMenu.Show(() => Debug.Log("hangar"));
		Host.Frame();
		Click(tab);
		return shop;
	}

	[Fact]
	public void BuyingAReinforcementUsesTheOrderSeatsTheCrewAndSelectsTheFirstLeft()
	{
		// Level 7 is the level at which the next reinforcement tier opens.
		Player.level = 7;
		ShopMenu shop = OpenShop("filterButtonTanks");
		Assert.Equal("Ordered reinforcement", shop.reinforcementsContainer.title.text);
		Click("buttonBuy");
		// The purchase confirmation has the common crew toggle checked, so the new tank comes with
		// a freshly hired crew.
		Assert.Contains("[x] toggleCommonCrew", Shown());

		Click("buttonYes");
		Until<ShopPurchaseComplete>();

		Assert.Contains("\"Purchase complete\"", Shown());
		HangarUnit tank = Query.instance.Units.Last();
		Assert.Equal("Tiger", tank.unit.name);
		Assert.Same(Query.instance.userCrews.Last(), tank.crew);
		// The ordered reinforcement costs 600 money: 25000 becomes 24400.
		Assert.Equal(24400, Player.money);
		// The order is used up, so there are no orders left and the container falls back to the
		// basic reinforcement.
		Assert.Equal(0, Query.instance.GetBlindBuyOrdersCount(string.Empty));
		Assert.Equal("Basic reinforcement", shop.reinforcementsContainer.title.text);
		Query saved = Load();
		Assert.Equal(3, saved.Units.Count);
		Assert.Equal(tank.crew.id, saved.Units.Last().crew.id);
		Assert.Equal(24400, saved.CurrentUser.money);
		// After reload the order is gone from storage, and the new tank keeps the crew assigned to
		// it.
		Assert.Empty(saved.CurrentUser.storage);
	}

	[Fact]
	public void TheReinforcementListPutsOrdersFirstKeepsToTheTierAndPreviewsTheNextTier()
	{
		ShopMenu shop = OpenShop("filterButtonTanks");

		List<Transform> items = shop.uiGrid.GetChildList();
		// The first tile previews the next tier; after it, the order comes before the tier's own
		// reinforcements.
		Assert.NotNull(items[0].GetComponent<ShopNextReinforcementTierRenderer>());
		Assert.Equal(new[] { "order_tank_3", "basic_tank_1", "elite_tank_2" }, items.Skip(1).Select(i => i.GetComponent<ShopReinforcementRenderer>().getBlindBuy().ident));
		Assert.Contains("\"Tier 4 reinforcement\"", Shown());
		Assert.Contains("\"Opens at level 7\"", Shown());
	}

	[Fact]
	public void TheShopsStorageButtonOpensTheStorage()
	{
		OpenShop("buttonStorage");
		Host.Frame();

		Assert.Contains("[button Tanks] (tab_selected) \"Tanks\"", Shown());
		Assert.Contains("\"Old Bessie\"", Shown());
	}

	[Theory]
	[InlineData("reinforcement003", "\"Gold\"", "\"100 gold + 0 bonus: $0.99\"")]
	[InlineData("reinforcement002", "\"Money\"", "\"10000 money + 0 bonus: $0.99\"")]
	public void TooLittleGoldOrMoneyForAReinforcementLeadsToThatShop(string reinforcement, string title, string pack)
	{
		// 50 gold and 1000 money are too little for either reinforcement, so the refusal offers
		// the matching currency shop, and no tank is added.
		Player.gold = 50;
		Player.money = 1000;
		OpenShop("filterButtonTanks");
		Click(reinforcement);
		Click("buttonBuy");
		Click("buttonYes");
		Assert.Contains("Not enough resources", Shown());

		Click("Yes");

		Assert.Contains(title, Shown());
		Assert.Contains(pack, Shown());
		Assert.Equal(2, Query.instance.Units.Count);
	}

	[Fact]
	public void AFullHangarOffersTheHangarInsteadOfBuying()
	{
		// Two slots with two tanks make the hangar full, so buying offers the hangar instead of
		// the crew toggle.
		Player.slots = 2;
		bool visited = false;
		ShopMenu.Show(() => visited = true);
		Host.Frame();
		Click("filterButtonTanks");

		Click("buttonBuy");
		Assert.Contains("All your hangar slots are taken", Shown());
		Click("buttonVisitHangar");

		Assert.True(visited);
		Assert.DoesNotContain("toggleCommonCrew", Shown());
	}

	[Fact]
	public void ReinforcementDetailsListTheChancesShowTheChosenTanksStatsAndBuy()
	{
		ShopMenu shop = OpenShop("filterButtonTanks");
		Click("reinforcement003");
		// OnInfoClick is invoked by name to open the details screen for the selected
		// reinforcement.
		Host.Invoke(shop.reinforcementsContainer, "OnInfoClick");
		ReinforcementDetailsScreen details = Until<ReinforcementDetailsScreen>();
		// The two possible tanks are listed with 75% and 25% chances. Clicking the second item
		// switches the stats, and its durability goes from 500 to 550.
		Assert.Contains("\"75.0%\"", Shown());
		Assert.Contains("\"25.0%\"", Shown());
		Assert.Equal("25-45     -", details.tankStats.labelDamage.text);
		Assert.Equal("500", details.tankStats.labelDurability.text);

		Host.Click(details.itemGrid.GetChild(1).gameObject);
		Assert.Equal("550", details.tankStats.labelDurability.text);
		Click("goldButton");

		Assert.Contains("[button buttonYes]", Shown());
	}

	[Fact]
	public void CrewsAreBoughtForMoneyAtOnceAndForGoldAtTheOffersPriceAfterAsking()
	{
		ShopMenu shop = OpenShop("filterButtonCrews");
		// The common crew is bought for money without confirmation: 25000 less 600 gives 24400,
		// and one money attempt is counted.
		Click("buttonBuy");
		Until<ShopPurchaseComplete>().OnBtnClickOk();
		Assert.Equal(2, Query.instance.userCrews.Count);
		Assert.Equal(24400, Player.money);
		Assert.Equal(1, Player.GetBlindByAttemts().totalAttemptsByMoneyForCrew);

		Click("veteranCrewBlockContainer");
		// The veteran crew costs 15 gold; it needs a confirmation and leaves 105 gold.
		Assert.Equal("15", shop.crewContainer.buttonBuy.labelCost.text);
		Click("buttonBuy");
		Assert.Contains("Hire this crew for gold?", Shown());
		Click("Yes");
		Until<ShopPurchaseComplete>();

		Assert.Contains("\"Wittmann\"", Shown());
		Assert.Equal(105, Player.gold);
		// After the purchase the offer price doubles to 30, and the crew_veteran_1 action is gone
		// from the saved state.
		Assert.Equal("30", shop.veteranCrewBlockContainer.labelPrice.text);
		Query saved = Load();
		Assert.Equal(3, saved.userCrews.Count);
		Assert.Equal(105, saved.CurrentUser.gold);
		Assert.Null(saved.GetUserActionByIdent("crew_veteran_1"));
	}

	[Fact]
	public void ACrewHiredForGoldStartsAtItsTiersFirstLevel()
	{
		bool bought = false;
		// Hiring the veteran crew through the service, then opening its card, checks that it
		// starts at level 1.
		BlindBuyService.Instance.BuyCrew("crew_veteran_1", () => bought = true);
		Assert.True(Host.Until(() => bought));
		CrewInfoScreen.Show(Query.instance.userCrews.Last());
		Host.Frame();
		Assert.Equal("1", UnityEngine.Object.FindObjectOfType<CrewInfoScreen>().crewInfo.levelLabel.text);
	}

	[Fact]
	public void AnOrderedTankShowsItsUpgradeForGold()
	{
		bool bought = false;
		BlindBuyService.Instance.PurchaseBlindBuy("order_tank_3", string.Empty, () => bought = true);
		Assert.True(Host.Until(() => bought));
		UpgradeForGoldScreen.Show(Load().Units.Last(), UpgradeType.minAccuracy);
		Host.Frame();
		Assert.Contains("[button upgrade] \"Upgrade for gold:\"", Shown());
	}

	[Fact]
	public void BuyingACrewChecksTheLimitThePriceShownAndTheMoney()
	{
		ShopMenu shop = OpenShop("filterButtonCrews");
		BlindBuy common = Query.instance.GetBlindBuyByIdent("crew_common_1");

		// 500 differs from the current price, so the purchase stops with a price-changed message.
		shop.OnBtnClickBuyCrew(common, 500, 0, true);
		Assert.Contains("The price of a crew has changed.", Shown());
		Click("OK");

		// The price passed now matches, but 100 money is below 600, so the purchase is refused.
		Player.money = 100;
		shop.OnBtnClickBuyCrew(common, 600, 0, true);
		Assert.Contains("Not enough resources: this costs 600 money.", Shown());
		Click("No");

		// One slot and one crew reach the limit of one crew per slot, so nothing is hired and only
		// Ivanov remains after reload.
		Player.slots = 1;
		shop.OnBtnClickBuyCrew(common, 600, 0, true);
		Assert.Contains("You have as many crews as you can keep.", Shown());
		Assert.Single(Load().userCrews);
	}

	[Fact]
	public void PowerUpsOpenAfterTwoEasyEpisodesAndSellAtTheOffersPrice()
	{
		// The first number in the episode entry counts finished easy episodes: with 1 the tab
		// stays locked and empty, with 2 it opens.
		Player.episodes = new[] { new[] { 1, 0, 0 } };
		ShopMenu shop = OpenShop("filterButtonPowerUps");
		Assert.Contains("Finish two episodes", Shown());
		Assert.Empty(shop.uiGrid.GetChildList());

		Player.episodes = new[] { new[] { 2, 0, 0 } };
		// Switching tabs rebuilds the power-up list, so the change to episodes is picked up.
		Click("filterButtonTanks");
		Click("filterButtonPowerUps");
		Click("powerUp001");
		// Two adds raise the amount from 1 to 3, costing 12 gold in all: 120 becomes 108, and
		// power-up 2 reaches 3.
		Click("buttonAdd");
		Click("buttonAdd");
		Assert.Equal("12", shop.powerUpsContainer.buttonBuy.labelCost.text);
		Click("buttonBuy");
		Click("Yes");
		Until<ShopPurchaseComplete>();

		Assert.Contains("\"x3\"", Shown());
		Assert.Equal(3, Query.instance.GetUserPowerUp(2).num);
		Assert.Equal(108, Player.gold);
		Query saved = Load();
		Assert.Equal(3, saved.GetUserPowerUp(2).num);
		Assert.Equal(108, saved.CurrentUser.gold);
	}

	[Fact]
	public void SupplySlotsAreBoughtUpToThreeAndTheTileGoes()
	{
		ShopMenu shop = OpenShop("filterButtonPowerUps");
		Assert.Contains("\"Supply slots: 1 of 3\"", Shown());
		// Two adds select 2 slots, taking the player from 1 to the limit of 3 for 40 gold (120 to
		// 80); the slot tile then disappears.
		Click("buttonAdd");
		Click("buttonAdd");
		Assert.Equal("2", shop.labelPowerUpPurchaseCount.text);
		Click("buttonBuy");
		Click("Yes");

		Assert.True(Host.Until(() => Player.powerSlots == 3));
		Host.Frame();
		Assert.DoesNotContain("powerUpSlot", Shown());
		Assert.Equal(80, Player.gold);
		string error = null;
		// A further slot is refused by the server with ERRPOWERSLOTLIMIT, and the stored count
		// stays at 3.
		Query.instance.BuyPowerSlot(1, null, e => error = e);
		Assert.True(Host.Until(() => error != null));
		Assert.Equal("ERRPOWERSLOTLIMIT", error);
		Assert.Equal(3, Load().CurrentUser.powerSlots);
	}

	[Fact]
	public void SellingATankOverTheMoneyLimitAsksTwiceAndKeepsTheLimit()
	{
		StorageMenu.Show();
		Host.Frame();
		Assert.Contains("\"T-34\"", Shown());
		// Selling the T-34 would take money above the 25400 storage limit, so a second
		// confirmation warns that the excess is lost.
		Click("buttonSell");
		Click("Yes");
		Assert.Contains("the rest is lost", Shown());

		Click("Yes");
		Until("\"Sold\"");

		Assert.DoesNotContain("T-34", Shown());
		// Money ends exactly at the 25400 limit, and one tank remains after reload.
		Assert.Equal(25400, Player.money);
		Assert.Contains("\"25400\"", Shown());
		Query saved = Load();
		Assert.Single(saved.Units);
		Assert.Equal(25400, saved.CurrentUser.money);
	}

	[Fact]
	public void TheLastTankAndArenaDefendersAreNotSold()
	{
		bool toArena = false;
		StorageMenu.Show(null, () => toArena = true);
		Host.Frame();
		StorageTankItemRenderer[] rows = UnityEngine.Object.FindObjectsOfType<StorageTankItemRenderer>();
		// The second row is sold here; the warning that it defends in the arena means that row is
		// the Tiger, and the second Yes runs the arena callback.
		rows[1].OnBtnClickSell();
		Click("Yes");
		Assert.Contains("defends you in the arena", Shown());
		Click("Yes");
		Assert.True(toArena);

		string error = null;
		// The server refuses the defender sale too, with ERRDEFENDER.
		Query.instance.SellTank(Query.instance.Units[1], null, e => error = e);
		Assert.True(Host.Until(() => error != null));
		Assert.Equal("ERRDEFENDER", error);

		// The Tiger is removed only from the client list, so the storage menu sees a single tank
		// and shows the last-tank message.
		Query.instance.Units.RemoveAt(1);
		StorageMenu.Show();
		Host.Frame();
		Click("buttonSell");
		Click("Yes");
		Assert.Contains("You cannot sell your last tank.", Shown());
	}

	[Fact]
	public void AFreeCrewIsSoldASeatedOneIsNotAndALongTapShowsItsCard()
	{
		// A second crew is hired so there is one seated crew and one free crew.
		bool bought = false;
		BlindBuyService.Instance.BuyCrew("crew_common_1", () => bought = true);
		Assert.True(Host.Until(() => bought));
		StorageMenu menu = StorageMenu.Show();
		Host.Frame();
		Click("Crew");
		StorageCrewItemRenderer[] rows = UnityEngine.Object.FindObjectsOfType<StorageCrewItemRenderer>();
		Assert.Contains("\"In a tank\"", Shown());

		// The long tap is invoked by name on the seated crew's row and shows its tank.
		Host.Invoke(rows[0], "OnLongTap");
		Host.Frame();
		Assert.Contains("\"In the tank T-34\"", Shown());
		RequestResult refused = null;
		// Crew 1 is seated, so the server refuses to sell it with ERRCREWINTANK.
		BlindBuyService.Instance.SellCrew(1, null, null, e => refused = e);
		Assert.True(Host.Until(() => refused != null));
		Assert.Equal("ERRCREWINTANK", refused.ErrorKey);

		rows[1].OnBtnClickSell();
		Click("Yes");
		Assert.True(Host.Until(() => Query.instance.userCrews.Count == 1));
		// Selling the free crew leaves one crew, and money ends at 24800 once the hire and the
		// sale are both counted.
		Assert.Equal(24800, Player.money);
		Query saved = Load();
		Assert.Single(saved.userCrews);
		Assert.Equal(24800, saved.CurrentUser.money);
	}

	[Fact]
	public void PowerUpsSellOneAtATimeAndGoldShellsAskFirst()
	{
		StorageMenu.Show();
		Host.Frame();
		Click("PowerUps");
		// Power-ups sell one at a time: 3 becomes 2.
		Click("buttonSell");
		Assert.True(Host.Until(() => Query.instance.GetUserPowerUp(1).num == 2));
		Host.Frame();
		Assert.Contains("\"2\"", Shown());

		Click("Ammo");
		// The second ammo row is a shell bought for gold, so selling it asks for confirmation
		// first.
		UnityEngine.Object.FindObjectsOfType<StorageAmmoItemRenderer>()[1].OnBtnClickSell();
		Assert.Contains("bought for gold", Shown());
		Click("Yes");
		Assert.True(Host.Until(() => Query.instance.GetUserShell(2) == null));

		// The two sales together add 250 to the 25000 money.
		Assert.Equal(25250, Player.money);
		Query saved = Load();
		Assert.Equal(2, saved.GetUserPowerUp(1).num);
		Assert.Null(saved.GetUserShell(2));
		Assert.Equal(25250, saved.CurrentUser.money);
	}

	[Fact]
	public void TheShopLobbyOpensItsSectionsAndTellsOrdersAndFreeSlots()
	{
		List<string> opened = new List<string>();
		ShopLobbyMenu.Show(() => opened.Add("tanks"), () => opened.Add("crews"), () => opened.Add("powerUps"));
		Host.Frame();
		Assert.Contains("\"Orders: 1\"", Shown());
		// With one free slot and the info panel closed, neither the no-slot warning nor the crew
		// info text is shown.
		Assert.DoesNotContain("No free hangar slot", Shown());
		Assert.DoesNotContain("common crews for money", Shown());

		Click("iconTanks");
		Click("iconCrews");
		Click("iconPowerUps");
		Click("buttonInfo");
		Assert.Equal(new[] { "tanks", "crews", "powerUps" }, opened);
		Assert.Contains("common crews for money", Shown());

		// Storage is opened and the slots reduced to 2 before closing it, so on return the lobby
		// reports that no hangar slot is free and the info text is hidden again.
		Click("buttonStorage");
		Player.slots = 2;
		Click("buttonClose");
		Assert.Contains("No free hangar slot", Shown());
		Assert.DoesNotContain("common crews for money", Shown());
	}

	[Fact]
	public void ShopPopupsShowTheirTextsAndTheirButtonsAnswer()
	{
		List<string> answers = new List<string>();
		// Each popup's confirming button runs its callback once, and the callbacks are recorded in
		// the order they run.
		ShopSlotOffer.Show(new SlotPrice { gold = 50, money = 500 }, () => answers.Add("slot"));
		Host.Frame();
		Assert.Contains("\"Open a new slot for 50 gold, 500 money?\"", Shown());
		Click("buttonConfirm");

		ShopCrewOffer.Show(() => answers.Add("crews"), UnitSide.None);
		Host.Frame();
		Assert.Contains("<crew_recommend_01>", Shown());
		Click("buttonShop");

		SlotLimitPopup.Show(null, () => answers.Add("cancel"));
		Host.Frame();
		Click("buttonCancel");

		// With 0 gold and 900 money only the money button is shown; the player already holds 2 of
		// item 1.
		ComponentShopPurchaseConfirmationPopup.Show(new UserMarket { itemId = 1, count = 3, gold = 0, money = 900 }, () => answers.Add("item"));
		Host.Frame();
		string shown = Shown();
		Assert.Contains("\"Speed-up\"", shown);
		Assert.Contains("\"Takes 30 minutes off a construction.\"", shown);
		Assert.Contains("\"You have:\"\n\"2\"", shown);
		Assert.Contains("[button moneyButton] (money)\n  \"900\"", shown);
		Assert.DoesNotContain("goldButton", shown);
		Click("moneyButton");

		Assert.Equal(new[] { "slot", "crews", "cancel", "item" }, answers);
		Assert.DoesNotContain("moneyButton", Shown());
	}

	[Fact]
	public void EveryCatalogueItemShowsItsNameTitleAndDescription()
	{
		// A text beginning with item. would be an unresolved localization key shown as it stands,
		// so every catalogue id must produce only localized texts.
		foreach (int id in ItemService.Instance.items.Keys)
		{
			ComponentShopPurchaseConfirmationPopup.Show(new UserMarket { itemId = id, count = 1, money = 100 }, null);
			Host.Frame();
			Assert.DoesNotContain("\"item.", Shown());
		}
	}

	[Fact]
	public void BlindBuyServiceBuysByIdentAndTheCrewPriceGrowsWithTheDaysAttempts()
	{
		BlindBuy.Result result = null;
		// The elite reinforcement costs 60 gold, yields unit 3 or 4, and fills the third slot.
		BlindBuyService.Instance.PurchaseBlindBuyByIdent("elite_tank_2", null, r => result = r);
		Assert.True(Host.Until(() => result != null));
		Assert.Contains(result.tank.unit, new[] { 3, 4 });
		Assert.Equal(60, 120 - Player.gold);
		Assert.Equal(3, Query.instance.Units.Count);
		Assert.Equal(60, Load().CurrentUser.gold);

		BlindBuy daily = Query.instance.GetBlindBuyByIdent("crew_common_2");
		BlindBuy lasting = Query.instance.GetBlindBuyByIdent("crew_common_1");
		BlindBuyAttempts attempts = new BlindBuyAttempts();
		// A fresh attempts record gives the daily crew its base price of 800. One attempt at 800
		// raises it to 2262 and the lasting crew to 1697.
		Assert.Equal(800, BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(daily, attempts));
		attempts.UpdateTotalAttempts(daily, 800);
		Assert.Equal(2262, BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(daily, attempts));
		Assert.Equal(1697, BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(lasting, attempts));
		// Moving the stamp back two days resets the daily crew to 800, while the lasting crew
		// stays at 1697.
		attempts.crewBuyByMoneyStamp -= 2 * 86400000d;
		Assert.Equal(800, BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(daily, attempts));
		Assert.Equal(1697, BlindBuyService.Instance.GetCrewBlindBuyMoneyPrice(lasting, attempts));
	}

	[Fact]
	public void TheServerRefusesAReinforcementWithoutTheGoldOrASlot()
	{
		bool bought = false;
		// This purchase spends all the gold and fills the third slot, so both later requests fail.
		BlindBuyService.Instance.PurchaseBlindBuy("basic_tank_4", "crew_veteran_2", () => bought = true);
		Assert.True(Host.Until(() => bought));
		List<string> errors = new List<string>();
		BlindBuyService.Instance.PurchaseBlindBuy(null, "crew_veteran_1", null, null, e => errors.Add(e.ErrorKey));
		Assert.True(Host.Until(() => errors.Count == 1));
		BlindBuyService.Instance.PurchaseBlindBuy("basic_tank_1", string.Empty, null, null, e => errors.Add(e.ErrorKey));
		Assert.True(Host.Until(() => errors.Count == 2));

		// The errors come back in the order of the requests, and the saved state shows that
		// neither request changed anything.
		Assert.Equal(new[] { "ERRNOTENOUGHGOLD", "ERRSLOTLIMIT" }, errors);
		Query saved = Load();
		Assert.Equal(3, saved.Units.Count);
		Assert.Equal(2, saved.userCrews.Count);
		Assert.Equal(0, saved.CurrentUser.gold);
		Assert.Equal(25000, saved.CurrentUser.money);
	}

	[Fact]
	public void StorePurchasesAreRefusedUnpaidAndOffersAreBoughtForGold()
	{
		List<string> answers = new List<string>();
		PurchaseMenu.Show(true);
		Host.Frame();
		// With the store not connected the purchase shows the connection message, and no purchase
		// is left in progress.
		Click(PaymentManager.GOLD_PACK_01);
		Assert.Equal("Google Play is not connected. Try again later.", AndroidMessage.last.message);
		Assert.False(PaymentManager.IsProcessing);

		AndroidInAppPurchaseManager.instance.IsConnectd = true;
		PaymentManager.BuyItem(PaymentManager.GOLD_PACK_01, null, r => answers.Add("paid"), e => answers.Add(e.ErrorKey));
		// Once connected, a purchase stays in progress. A second request made meanwhile never
		// answers, so "again" never appears.
		Assert.True(PaymentManager.IsProcessing);
		PaymentManager.BuyItem(PaymentManager.GOLD_PACK_01, null, r => answers.Add("paid"), e => answers.Add("again"));
		Host.Frames(3);
		Assert.False(PaymentManager.IsProcessing);
		AndroidInAppPurchaseManager.instance.answerPaid = true;
		// Even with answerPaid set, the first and third purchases both end with ERRNOTPAID, and
		// gold stays at 120.
		PaymentManager.BuyItem(PaymentManager.GOLD_PACK_01, null, r => answers.Add("paid"), e => answers.Add(e.ErrorKey));
		Assert.True(Host.Until(() => answers.Count == 2));
		Assert.Equal(new[] { "ERRNOTPAID", "ERRNOTPAID" }, answers);
		Assert.Equal(120, Player.gold);

		PaymentManager.PurchaseResult bought = null;
		// The Wittmann offer costs 72 gold (120 to 48) and adds a second crew.
		PaymentManager.PurchaseForGold("offer_wittmann", null, r => bought = r);
		Assert.True(Host.Until(() => bought != null));
		Assert.Equal("Wittmann", bought.crew.Single().name);
		Query saved = Load();
		Assert.Equal(48, saved.CurrentUser.gold);
		Assert.Equal(2, saved.userCrews.Count);
	}

	[Fact]
	public void AVipSubscriptionTakesTheOffersGoldAndRunsAWeekLonger()
	{
		Assert.False(VIPService.Instance.HasActiveSubscription());
		for (int i = 1; i <= 2; i++)
		{
			int bought = 0;
			// Each 7-day subscription costs 45 gold (120 to 30), and the second one extends the
			// first, so it ends 14 days from now in server milliseconds.
			VIPService.Instance.BuySubscription(VIPdata.GoldFor7Day, () => bought = i);
			Assert.True(Host.Until(() => bought == i));
		}

		Assert.True(VIPService.Instance.HasActiveSubscription());
		Assert.Equal(30, Player.gold);
		double end = Query.LocalTimeToServer(Query.GetTimeNow()) + 14 * 86400000d;
		// The client knows the server's time only to the offset measured at load, within a second.
		Assert.InRange(Player.VIPsubscription, end - 60000, end + 1000);
		Query saved = Load();
		Assert.Equal(30, saved.CurrentUser.gold);
		// The reloaded end time is checked within a minute on either side, because the reload
		// measures its time offset again.
		Assert.InRange(saved.CurrentUser.VIPsubscription, end - 60000, end + 60000);
	}

	[Fact]
	public void APurchaseCompleteShowsTheTankAndCrewOrTheAmountAndOkCloses()
	{
		bool closed = false;
		// Coins are shown with the gold icon and the amount as x50, and Ok runs the close
		// callback.
		ShopPurchaseComplete.ShowResource(ItemType.Coins, 50, "Your reward", () => closed = true);
		Host.Frame();
		Assert.Contains("\"Your reward\"", Shown());
		Assert.Contains("(gold)\n\"x50\"", Shown());
		Click("buttonOk");
		Assert.True(closed);

		// The tank-and-crew form shows the unit, its attack bar and the crew, and not the amount
		// from the previous popup.
		ShopPurchaseComplete.ShowTankAndCrew(Query.instance.Units[0], Query.instance.userCrews[0], "Purchase complete");
		Host.Frame();
		string shown = Shown();
		Assert.Contains("\"T-34\"", shown);
		Assert.Contains("bar progressBarAttack: 1.00", shown);
		Assert.Contains("\"Ivanov\"", shown);
		Assert.DoesNotContain("x50", shown);
	}

	[Fact]
	public void AShopTankTileBuysItsTankWhenClicked()
	{
		ShopTankRenderer tile = Add<ShopTankRenderer>("Elements/Shop/ShopTankRenderer");
		// The default unit 2 is the M4 Sherman, priced at 1200 money.
		tile.SetTank(Query.instance.GetDefaultUnit(2), false, null, true, true);
		Host.Frame();
		Assert.Contains("\"M4 Sherman\"", Shown());
		Assert.Equal("1200", tile.costLabel.text);

		// Clicking the tile buys the tank at once: 25000 less 1200 gives 23800, and the server
		// stores the same amount.
		Host.Click(tile.gameObject);
		Until("\"success\"");

		Assert.Equal("M4 Sherman", Query.instance.Units.Last().unit.name);
		Assert.Equal(23800, Player.money);
		Assert.Equal(23800, Load().CurrentUser.money);
	}
}
