/*
 * Drives the building popups, map tiles and campaign widgets with clicks and frames. It then
 * checks both the client's Query.instance and a fresh Load() of the server, so every change is
 * seen on both sides. The constructor starts the host, builds the UI root and the top menu, and
 * makes the loaded player Query.instance before any test body runs. Each popup gets Refresh as its
 * success callback, so the refreshes counter tells how many times a popup reported a finished
 * action. Until waits on a condition and then runs one more frame before the next assertion.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;
using Xunit;

// The building popups and widgets against the server stand-in, started fresh from its seed for each
// test: the player has 25000 coins, 120 gold, 2 workers, a headquarters (1) whose storage of 30000
// is the money limit, a market (2), a factory under construction (3), a locked market plot (4) and
// open ground (5).
public class BuildingsTests : GameTest
{
	/// <summary>
	/// Counts calls to Refresh. xUnit makes a new test-class instance for every test, so it starts
	/// at zero each time and checks for 0 or 1 are exact.
	/// </summary>
	private int refreshes;

	public BuildingsTests()
	{
		// The top menu is created under the root made here, so Start and Root must run before it.
		Start();
		Root();
		UIMenu.Create<UIRoot, TopMenu>("GUI/TopMenu");
		// Set last, after the UI exists; every helper below reads the player through this
		// instance.
		Query.instance = Load();
	}

	private static UserBuilding Building(Query query, int id)
	{
		// Find returns null when no building has the id, so a wrong id fails later as a null
		// reference rather than here.
		return query.userBuildings.Find(b => b.id == id);
	}

	/// <summary>
	/// Reads the client's copy; pass a freshly loaded Query to the other overload to read what the
	/// server saved.
	/// </summary>
	private static UserBuilding Building(int id)
	{
		return Building(Query.instance, id);
	}

	private static Building Config(BuildingType type, int level)
	{
		// GetBuildingByLevel takes the level first and the type second, the reverse of this
		// helper's parameters.
		return Query.instance.GetBuildingByLevel(level, type);
	}

	private static void Until(Func<bool> condition)
	{
		// Host.Until returns false when the condition never came true in time, which fails the
		// test here instead of in a later, less clear assertion.
		Assert.True(Host.Until(condition));
		// One more frame lets the popups react to the changed state before the caller asserts on
		// what is shown.
		Host.Frame();
	}

	private static void Build(int id, BuildingType type)
	{
		// The callback reports success with null, so "none" marks "no reply yet". Waiting for any
		// other value catches both success and an error string, and Assert.Null then requires
		// success.
		string result = "none";
		Query.instance.Build(Building(id), type, r => result = r);
		Until(() => result != "none");
		Assert.Null(result);
	}

	private void Refresh()
	{
		refreshes++;
	}

	[Fact]
	public void PredefinedPopupBuildsOnTheSlot()
	{
		BuildingBuildPredefinedPopup.Show(Config(BuildingType.Market, 1), Building(5), Refresh);
		Host.Frame();
		// A level-1 market is listed with its build time and then its price: 10 minutes and 1000
		// coins.
		Assert.Contains("\"10m 00s\"\n\"1000\"", Shown());
		Assert.Contains("\"Production an hour\"\n\"1800\"", Shown());

		Click("buildButton");
		Until(() => refreshes == 1);

		// 25000 coins minus the market's 1000 leaves 24000.
		Assert.Equal(24000, Query.instance.CurrentUser.money);
		Assert.Equal(BuildingType.Market, Building(5).type);
		Assert.True(Building(5).IsUnderConstruction());
		// The build button no longer appears after a successful build.
		Assert.DoesNotContain("buildButton", Shown());
		// A fresh Load reads the server's saved state, proving the build was stored and not only
		// applied on the client.
		Query server = Load();
		Assert.Equal(24000, server.CurrentUser.money);
		Assert.True(Building(server, 5).IsUnderConstruction());
	}

	[Fact]
	public void SelectPopupBuildsTheBuildingPickedWithTheArrowsOrAClick()
	{
		BuildingBuildSelectPopup.Show(new List<Building> { Config(BuildingType.Market, 1), Config(BuildingType.Factory, 1) }, Building(5), Refresh);
		Host.Frame();
		Assert.Contains("\"Makes coins\"", Shown());
		// Market is shown first; right moves to the factory, listed at 15 minutes and 1500 coins.
		Click("right");
		Assert.Contains("\"15m 00s\"\n\"1500\"", Shown());
		// Clicking the first child of the centering grid selects the market again.
		Host.Click(UnityEngine.Object.FindObjectOfType<UICenterOnChildExt>().transform.GetChild(0).gameObject);
		Assert.Contains("\"10m 00s\"\n\"1000\"", Shown());
		// A final right selects the factory once more, so the factory is what gets built.
		Click("right");

		Click("buildButton");
		Until(() => refreshes == 1);

		// 25000 minus the factory's 1500 leaves 23500.
		Assert.Equal(23500, Query.instance.CurrentUser.money);
		Assert.Equal(BuildingType.Factory, Building(Load(), 5).type);
	}

	[Fact]
	public void BuildChecksTheMoneyLimitBeforeTheQueueAndTheQueueBeforeTheMoney()
	{
		// The factory under construction already holds one of the 2 workers; this market takes the
		// other, so the queue is full for the rest of the test.
		Build(5, BuildingType.Market);
		BuildingBuildPredefinedPopup.Show(Config(BuildingType.BattleArena, 2), Building(4), Refresh);
		Host.Frame();
		Click("buildButton");
		// A level-2 arena is refused for going past the 30000 money limit even though the queue is
		// also full, so the limit is checked first.
		Assert.Contains("more than your headquarters can hold", Shown());
		Click("close");

		BuildingBuildPredefinedPopup.Show(Config(BuildingType.BattleArena, 1), Building(4), Refresh);
		Host.Frame();
		Click("buildButton");
		// With a level-1 arena only the busy-workers message appears and no shortfall, so the
		// queue is checked before the money.
		Assert.Contains("\"All workers are busy\"", Shown());
		Assert.DoesNotContain("coins short", Shown());
		// Neither refusal reported success to the popup.
		Assert.Equal(0, refreshes);
	}

	[Fact]
	public void TooLittleMoneyBuildsWithTheShortfallInGold()
	{
		BuildingBuildPredefinedPopup.Show(Config(BuildingType.BattleArena, 1), Building(5), Refresh);
		Host.Frame();
		Click("buildButton");
		// 25000 coins in hand and 3000 short means the arena costs 28000; the offer is to cover
		// the gap with 30 gold.
		Assert.Contains("\"You are 3000 coins short.\"\n[button labelAction] \"Build\"\n\"30\"", Shown());

		Click("labelAction");
		Until(() => refreshes == 1);

		Query server = Load();
		// All coins go to the build and the rest comes from gold: money ends at 0 and gold at 120
		// − 30 = 90, on the server and on the client alike.
		Assert.Equal(0, server.CurrentUser.money);
		Assert.Equal(90, server.CurrentUser.gold);
		Assert.Equal(90, Query.instance.CurrentUser.gold);
		Assert.Equal(BuildingType.BattleArena, Building(server, 5).type);
	}

	[Fact]
	public void AnErrorFromTheServerShowsAWarningAndDoesNotRefresh()
	{
		// Asks for level 2 of the existing market, which the headquarters level does not allow;
		// the server's refusal is what is tested.
		BuildingBuildPredefinedPopup.Show(Config(BuildingType.Market, 2), Building(2), Refresh);
		Host.Frame();

		Click("buildButton");
		Until(() => Shown().Contains("Your headquarters level is too low"));

		Assert.Equal(0, refreshes);
		// The server's money is untouched at 25000, and no refresh happened.
		Assert.Equal(25000, Load().CurrentUser.money);
		Assert.DoesNotContain("buildButton", Shown());
	}

	[Fact]
	public void QueueFullOffersAWorkerBelowThreeWorkersAndTheCheapestQueuedBuildingAtThree()
	{
		// With both workers busy, the headquarters upgrade below cannot start.
		Build(5, BuildingType.Market);
		BuildingUpgradePopup.Show(Building(1), Refresh);
		Host.Frame();
		Click("upgradeButton");
		// With 2 of the 3 possible workers hired, the popup offers another worker for 40 gold
		// instead of a queued building.
		Assert.Contains("[button addWorkerByGoldContainer] \"Hire a worker for gold:\"\n  \"40\"", Shown());

		Click("addWorkerByGoldContainer");
		Until(() => Query.instance.CurrentUser.workers == 3);
		// 120 − 40 = 80 gold on the server.
		Assert.Equal(80, Load().CurrentUser.gold);
		// This fills the third worker, so the next build meets a full queue at three workers.
		Build(1, BuildingType.HeadQuarters);
		Click("close");

		BuildingBuildPredefinedPopup.Show(Config(BuildingType.Market, 1), Building(4), Refresh);
		Host.Frame();
		Click("buildButton");
		// At three workers the popup lists the queued factory instead of a worker offer.
		Assert.Contains("\"Construction queue\"\n[button defaultContainer]\n  (Factory_building_01)", Shown());
		Assert.Contains("\"Free workers: 0 of 3\"", Shown());
		// Clicking the queued building closes the queue popup and opens its finish-build popup.
		Click("defaultContainer");
		Assert.DoesNotContain("Construction queue", Shown());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuildingFinishBuildPopup>());
	}

	[Fact]
	public void UpgradePopupShowsTheBonusesNowAndNextAndUpgrades()
	{
		BuildingUpgradePopup.Show(Building(1), Refresh);
		Host.Frame();
		// The headquarters' money limit now and at the next level: 30000 and 60000.
		Assert.Contains("\"Money limit\"\n\"30000\"\n\"60000\"", Shown());
		// Requirements for the next level: headquarters level 1, one hour, 5000 coins.
		Assert.Contains("\"Needs headquarters level 1\"\n\"1h 00m\"\n\"5000\"", Shown());
		// The headquarters popup has no collect or demolish button.
		Assert.DoesNotContain("collect", Shown());
		Assert.DoesNotContain("demolish", Shown());

		Click("upgradeButton");
		Until(() => refreshes == 1);

		// 25000 − 5000 leaves 20000, and the server marks the headquarters as under construction.
		Assert.Equal(20000, Query.instance.CurrentUser.money);
		Assert.True(Building(Load(), 1).IsUnderConstruction());
	}

	[Fact]
	public void UpgradeBelowTheHeadquartersLevelOnlyTellsIt()
	{
		BuildingUpgradePopup.Show(Building(2), Refresh);
		Host.Frame();
		// Level 2 of the market needs headquarters level 2, which the player lacks.
		Assert.Contains("\"Needs headquarters level 2\"", Shown());

		Click("upgradeButton");

		// The refusal is shown by the client itself.
		Assert.Contains("\"Your headquarters level is too low\"", Shown());
		// No server warning appears within one second, and the server's market is not under
		// construction, so no request was sent.
		Assert.False(Host.Until(() => Shown().Contains("Attention"), 1f));
		Assert.False(Building(Load(), 2).IsUnderConstruction());
	}

	[Fact]
	public void CollectTakesWhatTheMarketMadeAndAFullStorageSaysSo()
	{
		// Waits until the market has produced at least one coin, so collecting has something to
		// take.
		Until(() => Building(2).CollectableResourses()[0] >= 1);
		BuildingUpgradePopup.Show(Building(2), Refresh);
		Host.Frame();
		// Setting the client's money to the 30000 limit makes collect report a full storage; the
		// money is restored before the real collect.
		Query.instance.CurrentUser.money = 30000;
		Click("collect");
		Assert.Contains("\"Your storage is full\"", Shown());
		Query.instance.CurrentUser.money = 25000;

		Click("collect");
		Until(() => Query.instance.CurrentUser.money > 25000);
		// The amount produced depends on elapsed time, so the expected message is built from the
		// actual gain.
		int collected = Query.instance.CurrentUser.money - 25000;
		Assert.Contains("\"Collected " + collected + " coins\"", Shown());
		Assert.Equal(25000 + collected, Load().CurrentUser.money);
	}

	[Fact]
	public void DemolishTurnsTheBuildingToGroundAndBackReopensTheUpgradePopup()
	{
		BuildingUpgradePopup.Show(Building(2), Refresh);
		Host.Frame();
		Click("demolish");
		// The demolish view lists the storage values before confirming.
		Assert.Contains("\"Storage\"\n\"3000\"\n\"6000\"", Shown());
		// Back returns to the upgrade popup with its upgrade button.
		Click("back");
		Assert.Contains("[button upgradeButton]", Shown());

		// The first click opens the demolish view and the second confirms it.
		Click("demolish");
		Click("demolish");
		Until(() => refreshes == 1);

		Assert.Equal(BuildingType.Ground, Building(2).type);
		// The demolished building becomes ground at level 0, on the client and on the server.
		Assert.Equal(0, Building(Load(), 2).level);
	}

	[Fact]
	public void FinishBuildPopupFinishesForGoldOrOpensTheGoldShop()
	{
		BuildingFinishBuildPopup.Show(Building(3), Refresh);
		Host.Frame();
		UserBuilding factory = Building(3);
		int price = factory.GetAccelerationPrice();
		// The remaining time is shown in the format BuildingHelper.FormatTime gives for
		// milliseconds.
		Assert.Contains("\"" + BuildingHelper.FormatTime(factory.SecondsLeftToNextLevel() * 1000) + "\"", Shown());
		// The factory takes 15 minutes (900 seconds), so the bar shows the share already done, to
		// two decimal places.
		Assert.Equal(1f - (float)factory.SecondsLeftToNextLevel() / 900f, UnityEngine.Object.FindObjectOfType<BuildingFinishBuildPopup>().buildProgressBar.value, 2);

		// With no gold, finishing opens the gold shop; the gold is restored to 120 before the real
		// finish.
		Query.instance.CurrentUser.gold = 0;
		Click("finishButton");
		Assert.Contains("\"100 gold + 0 bonus", Shown());
		Query.instance.CurrentUser.gold = 120;

		Click("finishButton");
		Until(() => refreshes == 1);
		Assert.Equal(1, Load().userBuildings.Find(b => b.id == 3).level);
		// The acceleration price is read before finishing, because the building's remaining time
		// changes after it.
		Assert.Equal(120 - price, Query.instance.CurrentUser.gold);
		Assert.DoesNotContain("finishButton", Shown());
	}

	[Fact]
	public void CancelGivesHalfThePriceBackWithTheLimitWarningWhenItOverflows()
	{
		BuildingFinishBuildPopup.Show(Building(3), Refresh);
		Host.Frame();
		// 29500 plus half the factory's 1500, which is 750, makes 30250, over the 30000 limit, so
		// a warning says part of the refund is lost.
		Query.instance.CurrentUser.money = 29500;
		Click("cancel");
		Assert.Contains("the rest is lost", Shown());
		Click("No");
		// At 25000 the refund fits under the limit, so the warning is not shown.
		Query.instance.CurrentUser.money = 25000;
		Click("cancel");
		Assert.DoesNotContain("the rest is lost", Shown());

		Click("Yes");
		Until(() => refreshes == 1);

		// 25000 + 750 = 25750, and the server's factory is no longer under construction.
		Assert.Equal(25750, Query.instance.CurrentUser.money);
		Assert.False(Building(Load(), 3).IsUnderConstruction());
	}

	[Fact]
	public void SpeedUpItemTakesItsMinutesOffAndAnInstantOneShowsTheCompletion()
	{
		BuildingFinishBuildPopup.Show(Building(3), Refresh);
		Host.Frame();
		Click("speedUpButton");
		// The first item is selected, with an amount of two; the instant item follows it.
		Assert.Contains("[x] ItemRenderer(Clone)\n  (speedup_30)\n  \"Speed-up 30 minutes\"\n  \"x2\"\n[ ] ItemRenderer(Clone)\n  (speedup_instant)\n  \"Instant construction\"", Shown());
		Assert.Contains("\"-30m 00s\"", Shown());

		// Selects the second item in the centering grid, the instant one.
		Host.Click(UnityEngine.Object.FindObjectOfType<UICenterOnChildExt>().transform.GetChild(1).gameObject);
		Host.Frame();
		Assert.Contains("\"Finishes at once\"", Shown());
		Click("use");
		Until(() => refreshes == 1);

		// An instant item completes the building, and the completion popup appears.
		Assert.Contains("\"Construction complete\"", Shown());
		Assert.Equal(1, Building(3).level);
		// Item 2 is used up on the client and on the server.
		Assert.Equal(0f, Query.instance.userItems.Find(i => i.itemId == 2).amount);
		Query server = Load();
		Assert.Equal(1, Building(server, 3).level);
		Assert.Equal(0f, server.userItems.Find(i => i.itemId == 2).amount);
	}

	[Fact]
	public void FinishUpgradePopupCollectsAndADeclinedCancelReopensIt()
	{
		// Builds the headquarters and finishes it at once so the market may go to level 2.
		Build(1, BuildingType.HeadQuarters);
		string result = "none";
		Query.instance.Accelerate(Building(1), r => result = r);
		Until(() => result == null);
		// Waits until the market holds at least one unit of its second resource, so the collect
		// below has something to take.
		Until(() => Building(2).CollectableResourses()[1] >= 1);
		Build(2, BuildingType.Market);

		BuildingFinishUpgradePopup.Show(Building(2), Refresh);
		Host.Frame();
		Assert.Contains("\"Storage\"\n\"3000\"\n\"6000\"", Shown());
		Click("collect");
		// Collecting does not close the popup, so refreshes stays 0 while the result is shown.
		Until(() => refreshes == 0 && Shown().Contains("Collected"));
		Assert.True(Load().CurrentUser.money > 17500);

		// Declining the cancel question returns to the upgrade-finish popup and does not open the
		// build-finish popup.
		Click("cancel");
		Click("No");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuildingFinishUpgradePopup>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<BuildingFinishBuildPopup>());
	}

	[Fact]
	public void UnlockGroundPopupOpensThePlotAndIsDisabledWithoutTheMoney()
	{
		// 400 coins is below the plot's unlock price of 500, so the unlock button is disabled.
		Query.instance.CurrentUser.money = 400;
		BuildingUnlockGroundPopup.Show(Building(4), Refresh);
		Host.Frame();
		Assert.Contains("[button unlockButton] (disabled)", Shown());
		Click("close");
		Query.instance.CurrentUser.money = 25000;

		BuildingUnlockGroundPopup.Show(Building(4), Refresh);
		Host.Frame();
		Assert.Contains("\"Unlock the ground to build a Market here\"", Shown());
		// The unlock costs 500 coins, and the market afterwards costs 1000.
		Assert.Contains("\"500\"\n\"Then build for\"\n\"1000\"", Shown());
		Click("unlockButton");
		Until(() => refreshes == 1);

		// The unlocked plot is level 0, and 25000 − 500 leaves 24500 on the server.
		Assert.Equal(0, Building(4).level);
		Assert.Equal(24500, Load().CurrentUser.money);
	}

	[Fact]
	public void UnlockSlotPopupBuysTheZonesInTurnAndStopsAtTheFirstError()
	{
		// Opens the unlock for zone 3, which is listed as "District 2".
		BuildingUnlockSlotPopup.Show(3, Refresh);
		Host.Frame();
		Assert.Contains("\"District 2\"", Shown());
		Assert.Contains("  \"Factory\"\n(plus)\n[button BuildingRenderer(Clone)]\n  <Market>", Shown());
		Assert.Contains("\"Required level:\"\n\"8\"\n[button unlockForGoldButton] \"Unlock for gold:\"\n\"90\"", Shown());
		Assert.DoesNotContain("Complete campaign", Shown());

		Click("unlockForGoldButton");
		// Buying runs zone by zone; two refreshes come before the next zone is refused.
		Until(() => refreshes == 2);

		Assert.Contains("\"Your level is too low\"", Shown());
		// The wait message is gone once the run has stopped.
		Assert.DoesNotContain("Please wait", Shown());
		Query server = Load();
		// The server keeps zone 2's two buildings and 90 gold, and nothing in zone 3; the client
		// agrees on zone 2.
		Assert.Equal(90, server.CurrentUser.gold);
		Assert.Equal(2, server.GetUserBuildingsByZone(2).Count);
		Assert.Empty(server.GetUserBuildingsByZone(3));
		Assert.Equal(2, Query.instance.GetUserBuildingsByZone(2).Count);
	}

	[Fact]
	public void CompleteCampaignSwitchesTheCampaignMapToTheZone()
	{
		// The main screen must exist first, because completing the campaign switches its map.
		MainScreen.Show();
		BuildingUnlockSlotPopup.Show(2, Refresh);
		Host.Frame();
		// Zone 2 offers the campaign as an alternative to buying.
		Assert.Contains("\"or\"\n[button complete] \"Complete campaign\"", Shown());

		Click("complete");

		// The click points the main screen's campaign map at zone 2 and shows it, closing the
		// popup.
		Assert.Equal(2, MainScreen.instance.campaignZone);
		Assert.True(MainScreen.instance.campaignMap.activeSelf);
		Assert.DoesNotContain("Complete campaign", Shown());
	}

	private static MapBuildingRenderer Tile()
	{
		// Each call instantiates a new tile from the prefab.
		return Add<MapBuildingRenderer>("GUI/elements/buildings/MapBuildingRenderer");
	}

	[Fact]
	public void MapTileShowsLevelUpgradeAndResourceBadgesLockAndArenaRating()
	{
		UserBuilding clicked = null;
		// Clearing the fight cache makes the arena tile fetch its rating from the server.
		FightService.Instance.RemoveAllCache();
		MapBuildingRenderer headQuarters = Tile();
		headQuarters.SetData(Building(1), (b, go) => clicked = b, Refresh);
		MapBuildingRenderer market = Tile();
		market.SetData(Building(2), (b, go) => clicked = b, Refresh);
		MapBuildingRenderer full = Tile();
		// A market whose last collect was 6,000,000 ms (100 minutes) ago shows a full resource
		// badge; a fresh market does not.
		full.SetData(new UserBuilding { id = 8, type = BuildingType.Market, level = 1, collectTime = Query.LocalTimeToServer(Query.GetTimeNow()) - 6000000d }, null, Refresh);
		MapBuildingRenderer plot = Tile();
		plot.SetData(Building(4), (b, go) => clicked = b, Refresh);
		MapBuildingRenderer arena = Tile();
		arena.SetData(new UserBuilding { id = 9, type = BuildingType.BattleArena, level = 1 }, (b, go) => clicked = b, Refresh);
		// The arena's rating arrives asynchronously, so the test waits for the label before
		// checking the others.
		Until(() => arena.battleArenaRatingLabel.text == "1350");

		// Only the headquarters tile shows the upgrade icon; the market's next level is blocked by
		// the headquarters level.
		Assert.True(headQuarters.potentialUpgradeIcon.gameObject.activeSelf);
		Assert.False(market.potentialUpgradeIcon.gameObject.activeSelf);
		Assert.Equal("1", market.levelLabel.text);
		Assert.False(market.resourceContainer.gameObject.activeSelf);
		Assert.True(full.resourceContainer.gameObject.activeSelf);
		// The locked plot shows the lock and hides the building image.
		Assert.True(plot.lockIcon.gameObject.activeSelf);
		Assert.False(plot.image.gameObject.activeSelf);
		// The fetched rating is also stored in the fight cache.
		Assert.Equal(1350, FightService.Instance.GetCache<UserBattleStateRequestResult>().rating);
		// Clicking the tile's button passes the same UserBuilding object to the click callback.
		Host.Click(market.GetComponentInChildren<UIButton>().gameObject);
		Assert.Same(Building(2), clicked);
	}

	[Fact]
	public void MapTileCountsTheConstructionDownAndRefreshesWhenItEnds()
	{
		MapBuildingRenderer tile = Tile();
		// The refresh callback sets the tile's data again, so the tile reads the updated building
		// when the countdown ends.
		tile.SetData(Building(3), null, () => tile.SetData(Building(3), null, Refresh));
		Assert.True(tile.statusContainer.gameObject.activeSelf);
		// While building, the status shows the remaining time in the same format.
		Assert.Equal(BuildingHelper.FormatTime(Building(3).SecondsLeftToNextLevel() * 1000), tile.statusLabel.text);

		string result = "none";
		Query.instance.Accelerate(Building(3), r => result = r);
		Until(() => result == null);
		// After the server finishes the build, one second of frames lets the countdown notice the
		// end and call its refresh.
		Host.Seconds(1f);

		Assert.False(tile.statusContainer.gameObject.activeSelf);
		Assert.Equal("1", tile.levelLabel.text);
		Assert.Contains("\"Construction complete\"", Shown());
	}

	[Fact]
	public void AQueueRowHidesWhenItsBuildingReachesTheTopLevel()
	{
		Build(1, BuildingType.HeadQuarters);
		ConstructionQueueRenderer row = Add<ConstructionQueueRenderer>("GUI/elements/buildings/ConstructionQueueRenderer");
		row.SetData(Building(1));
		string result = "none";
		Query.instance.Accelerate(Building(1), r => result = r);
		Until(() => result == null);
		// Once the headquarters is finished at its top level, the queue row hides itself within
		// about a second.
		Host.Seconds(1.1f);

		Assert.False(row.gameObject.activeSelf);
	}

	[Fact]
	public void MapTileOfACampaignZoneShowsTheZoneAndItsLevel()
	{
		int zone = 0;
		MapBuildingRenderer tile = Tile();
		// This overload shows a campaign zone: level 1, zone 2, a zone callback and the refresh.
		tile.SetData(Config(BuildingType.Market, 1), 1, 2, z => zone = z, Refresh, false);

		Assert.Equal("1", tile.campaignLevelLabel.text);
		// The player level label reads "Level 5" for this zone, and the building level is hidden.
		Assert.Equal("Level 5", tile.campaignPlayerLevelLabel.text);
		Assert.Equal("campaign_back_03", tile.campaignContainer.spriteName);
		Assert.False(tile.levelContainer.gameObject.activeSelf);
		Host.Click(tile.GetComponentInChildren<UIButton>().gameObject);
		// Clicking reports the zone number to the callback.
		Assert.Equal(2, zone);
	}

	private static T Widget<T>(string path) where T : Component
	{
		// Prefixes the path with the elements folder of the prefabs.
		return Add<T>("GUI/elements/" + path);
	}

	[Fact]
	public void CampaignWidgetsShowWhatTheyAreGiven()
	{
		CampaignMenuItemRenderer money = Widget<CampaignMenuItemRenderer>("campaign/CampaignMenuItemRenderer");
		// Each bonus type chooses a different look: money shows its amount, the crew shows its
		// icon without an amount, and an item shows its item renderer.
		money.SetData(BonusType.Money, 500, 0);
		CampaignMenuItemRenderer crew = Widget<CampaignMenuItemRenderer>("campaign/CampaignMenuItemRenderer");
		crew.SetData(BonusType.Crew, 1, 1);
		CampaignMenuItemRenderer item = Widget<CampaignMenuItemRenderer>("campaign/CampaignMenuItemRenderer");
		item.SetData(BonusType.Item, 3, 1);
		CampaignProgressControl progress = Widget<CampaignProgressControl>("campaign/CampaignProgressControl");
		// With 4 steps and step 2 current, the blocks read enabled, current, disabled, disabled,
		// and then a star.
		progress.Set(4, 2);
		Widget<CampaignMapZoneInfoBuildingSlot>("campaign/CampaignMapZoneInfoBuildingSlot").SetData(true);
		Widget<CampaignMapZoneInfoResourceRenderer>("campaign/CampaignMapZoneInfoResourceRenderer").SetData("bonus_parts", false);

		Assert.Equal("bonus_money", money.icon.spriteName);
		Assert.Equal("500", money.labelAmount.text);
		Assert.Equal("Ivanov", crew.icon.spriteName);
		Assert.False(crew.labelAmount.gameObject.activeSelf);
		Assert.Equal("Speed-up 30 minutes", item.itemRenderer.labelName.text);
		Assert.False(item.defaultContainer.activeSelf);
		Assert.Contains("(block_enabled)\n(block_current)\n(block_disabled)\n(block_disabled)\n(star)", Shown());
		// The enabled line is 200 wide for this progress.
		Assert.Equal(200, progress.lineEnabled.width);
		Assert.Contains("(slot_busy)", Shown());
		Assert.Contains("(bonus_parts)\n(resource_process)", Shown());
	}

	[Theory]
	[InlineData(1, UpgradeType.range, "\"Range +15\"\n[button upgrade] \"Upgrade for gold:\"\n\"1\"")]
	[InlineData(1, UpgradeType.minAccuracy, "\"Accuracy +6.9%\"\n[button upgrade] \"Upgrade for gold:\"\n\"5\"")]
	[InlineData(2, UpgradeType.speed, "\"Speed +3\"\n[button upgrade] \"Upgrade for gold:\"\n\"14\"")]
	public void UpgradeForGoldScreenPricesTheMissingPartsAndShowsTheIncrement(int unit, UpgradeType type, string shown)
	{
		bool used = false;
		// The callback is the only sign the upgrade was accepted; the screen closes after it.
		UpgradeForGoldScreen.Show(Query.instance.Units.Find(u => u.id == unit), type, () => used = true);
		Host.Frame();
		Assert.Contains(shown, Shown());

		Click("upgrade");

		Assert.True(used);
		Assert.DoesNotContain("Upgrade for gold", Shown());
	}

	[Fact]
	public void UpgradesResetScreenOffersGoldOrFree()
	{
		bool? forGold = null;
		// The callback gets true for gold and false for free.
		UpgradesResetScreen.Show(g => forGold = g);
		Host.Frame();
		Assert.Contains("\"Reset all upgrades for 25 gold, or for free.\"\n[button goldButton] \"Reset for gold:\"\n\"25\"", Shown());
		Click("free");
		Assert.False(forGold);

		// 20 gold is below the 25-gold price, so the gold button is disabled.
		Query.instance.CurrentUser.gold = 20;
		UpgradesResetScreen.Show(g => forGold = g);
		Host.Frame();
		Assert.Contains("[button goldButton] (disabled)", Shown());
	}
}
