/*
 * Tests the tank evolution menu, the officer school, crew info and tooltips, and the hangar
 * widgets. Each change is checked on the client's Query.instance and, through Ask("LoadUser") or a
 * fresh Load, on the server. The constructor empties the undo actions, builds a UI root kept as
 * the parent for tooltips, and loads the player. Unit, Card and SelectOffer find the unit, the
 * officer-school card or the evolution offer to act on. Purchases complete asynchronously, so
 * tests wait for ShopPurchaseComplete or WarningMenu before reading the results.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tanks;
using UnityEngine;
using Xunit;

// The crew and evolution screens against the server stand-in, started fresh for each test; the
// server's state is read back with its LoadUser method.
public class CrewsTests : GameTest
{
	/// <summary>
	/// Parent passed to LockedSkillTooltip.Show.
	/// </summary>
	private readonly GameObject root;

	public CrewsTests()
	{
		Start();
		// The undo service is reached through a shared Instance, so its actions are emptied before
		// each test.
		UIUndoService.Instance.actions.Clear();
		// Root(true) is kept because the tooltip tests need a parent object.
		root = Root(true);
		Query.instance = Load();
	}

	private static HangarUnit Unit(int id)
	{
		return Query.instance.Units.Single(u => u.id == id);
	}

	private static void SelectOffer(string name)
	{
		// Single fails if no offer, or more than one, has the name.
		EvolveTankRenderer offer = UnityEngine.Object.FindObjectsOfType<EvolveTankRenderer>().Single(r => r.labelName.text == name);
		// The offers start on the frame after the menu's first; a click comes after that.
		Host.Frame();
		Host.Click(offer.gameObject);
		Host.Frame();
	}

	private static OfficerSchoolCrew Card(int crewId)
	{
		// The card is matched by the crew id it reports, not by its position.
		return UnityEngine.Object.FindObjectsOfType<OfficerSchoolCrew>().Single(c => c.GetId() == crewId);
	}

	[Fact]
	public void EvolveMenuImprovesTheModification()
	{
		HangarUnit changed = null;
		EvolveMenu.Show(Unit(1), u => changed = u);
		Host.Frame();
		Assert.Contains("\"Improve T-34 to modification II\"", Shown());
		// Modification II costs 3000 coins and 2 parts, and both requirements are met.
		Assert.Contains("(money)\n(components_ok_01)\n\"3000\"\n(item_engine)\n(components_ok_01)\n\"2\"", Shown());
		// Clicking a required item shows its description.
		Host.Click(UnityEngine.Object.FindObjectsOfType<EvolveRequiredItem>().Single(r => r.icon.spriteName == "item_engine").gameObject);
		Assert.Contains("\"A part for improving tanks\"", Shown());

		Click("buttonImprove");
		// The improvement finishes asynchronously; the purchase-complete popup marks its end.
		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<ShopPurchaseComplete>() != null));
		Host.Frame();

		Assert.Contains("\"Tank improved!\"", Shown());
		Assert.Contains("\"Improve T-34 to modification III\"", Shown());
		// The next modification is blocked by the headquarters level and by missing parts.
		Assert.Contains("(status_hq_01)\n(status_components_01)", Shown());
		Click("buttonStatus");
		Assert.Contains("\"Headquarters level 1/2\"\n\"Not enough parts\"", Shown());
		Assert.Same(Unit(1), changed);
		Assert.Equal(5, Unit(1).unit.id);
		// 25000 − 3000 leaves 22000. The unit's definition becomes 5, on the client and on the
		// server.
		Assert.Equal(22000, Query.instance.CurrentUser.money);
		Assert.Equal(0, Query.instance.userItems.Single(i => i.itemId == 4).amount);
		JObject state = Ask("LoadUser");
		Assert.Equal(5, (int)state["units"][0]["u"]);
		Assert.Equal(22000, (int)state["user"]["money"]);
		Assert.Equal(0, Load().userItems.Single(i => i.itemId == 4).amount);
	}

	[Fact]
	public void TheArrowsMoveAlongTheHangarByPower()
	{
		List<HangarUnit> shown = new List<HangarUnit>();
		// Every change of the shown unit is passed to the callback.
		EvolveMenu.Show(Unit(1), shown.Add);
		Host.Frame();

		Click("buttonLeft");
		Assert.Contains("\"Evolve Old Bessie to tier III\"", Shown());
		Click("buttonLeft");
		Click("buttonRight");

		Assert.Contains("\"Improve T-34 to modification II\"", Shown());
		// The first entry comes from showing unit 1. Three clicks add only two entries, so one
		// click did not change the unit, and the menu ends on T-34.
		Assert.Equal(new[] { 1, 2, 1 }, shown.Select(u => u.id));
	}

	[Fact]
	public void EvolveMenuAtTheTopModificationChangesTierToTheSelectedOffer()
	{
		EvolveMenu.Show(Unit(2), null);
		Host.Frame();
		string shown = Shown();
		Assert.Contains("\"Evolve Old Bessie to tier III\"", shown);
		// Offers are grouped under a recommended heading, then the elite heading, in that order.
		Assert.True(shown.IndexOf("\"Tier III: recommended\"") < shown.IndexOf("\"Panther\""));
		Assert.True(shown.IndexOf("\"Panther\"") < shown.IndexOf("\"T-44\""));
		Assert.True(shown.IndexOf("\"T-44\"") < shown.IndexOf("\"Tier III: elite, for gold\""));
		// The first recommended offer is selected when the menu opens.
		Assert.Contains("[x] EvolveTankRenderer(Clone)\n  (recommended_01)", shown);

		Click("buttonImprove");
		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<ShopPurchaseComplete>() != null));
		Host.Frame();

		Assert.Contains("\"Tank improved!\"", Shown());
		Assert.Equal("Panther", Unit(2).unit.name);
		Assert.Equal(460, Unit(2).power);
		// Changing tier to the Panther costs 6000: 25000 − 6000 = 19000. The server's second unit
		// now has definition 7.
		Assert.Equal(19000, Query.instance.CurrentUser.money);
		JObject state = Ask("LoadUser");
		Assert.Equal(7, (int)state["units"][1]["u"]);
		Assert.Equal(19000, (int)state["user"]["money"]);

		// Panther is at the top tier: no offer, so nothing to improve to or to count again.
		Host.Invoke(UnityEngine.Object.FindObjectOfType<EvolveMenu>(), "OnBtnClickImprove");
		Query.instance.MoneyChanged();
		// No wait screen appears.
		Assert.Null(UnityEngine.Object.FindObjectOfType<ActionScreen>());
	}

	[Fact]
	public void ChangingClassWithTooLittleGoldAsksForGoldAndSendsNothing()
	{
		EvolveMenu.Show(Unit(2), null);
		Host.Frame();
		SelectOffer("T-44");
		// The T-44 costs 300 gold and the player has 120, so the requirement shows as lacking.
		Assert.Contains("(gold_01)\n(components_lack_01)\n\"120/300\"", Shown());

		Click("buttonImprove");
		Assert.Contains("\"Not enough resources: this costs 300 gold. Get more?\"", Shown());
		// Only the offer to get more gold is shown; no wait screen appears, so no request starts.
		Assert.Null(UnityEngine.Object.FindObjectOfType<ActionScreen>());
		Host.Seconds(0.5f);

		// Half a second later the server still has definition 3 for the unit.
		Assert.Equal(3, (int)Ask("LoadUser")["units"][1]["u"]);
		Assert.Equal("Tiger", Unit(2).unit.name);
	}

	[Fact]
	public void AServerRefusalShowsItsWarningAndChangesNothing()
	{
		EvolveMenu.Show(Unit(2), null);
		Host.Frame();
		SelectOffer("King Tiger");
		// The King Tiger's 100 gold is affordable, but its headquarters requirement is not.
		Assert.Contains("(gold_01)\n(components_ok_01)\n\"100\"", Shown());
		Assert.Contains("(status_hq_01)", Shown());

		Click("buttonImprove");
		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<WarningMenu>() != null));
		Host.Frame();

		Assert.Contains("\"Your headquarters level is too low\"", Shown());
		// The wait message is gone once the warning is shown.
		Assert.DoesNotContain("Please wait...", Shown());
		Assert.Equal("Tiger", Unit(2).unit.name);
		// The refusal leaves the gold at 120 on the client and on the server.
		Assert.Equal(120, Query.instance.CurrentUser.gold);
		Assert.Equal(120, (int)Ask("LoadUser")["user"]["gold"]);
	}

	[Theory]
	[InlineData(true, EvolveService.Category.RecommendedClass)]
	[InlineData(false, EvolveService.Category.EliteClass)]
	public void AnEliteTankKeepsItsClassEliteAtTheNextTierWithoutGold(bool isElite, EvolveService.Category category)
	{
		// Lists the heavy offers for the next tier after tier 1; the flag says whether the current
		// tank is elite.
		Dictionary<EvolveService.Category, List<DefaultUnit>> offers = EvolveService.Instance.ListNewTierOffers((int)TankType.Heavy, 1, isElite);
		DefaultUnit is2 = Query.instance.GetDefaultUnit(4);

		Assert.Contains(is2, offers[category]);
		// Gold is required only when the unit falls in the elite class.
		Assert.Equal(category == EvolveService.Category.EliteClass, EvolveService.Instance.IsGoldRequiredByClass(is2, offers));
		// Either way, Tiger is the only other recommended offer.
		Assert.Equal(new[] { "Tiger" }, offers[EvolveService.Category.RecommendedClass].Where(u => u != is2).Select(u => u.name));
	}

	[Fact]
	public void TheCostIsWhatTheNextRequirementsAddAndTheEliteDiscountHalvesItRoundingUp()
	{
		// Unit 9's requirements minus unit 5's give 13000 and 1.
		List<Bonus> cost = EvolveService.Instance.SubtractRequirements(Query.instance.GetDefaultUnit(5).requirements, Query.instance.GetDefaultUnit(9).requirements);
		Assert.Equal(new[] { 13000f, 1f }, cost.Select(b => b.num));

		// A 50% discount halves 13000 to 6500; half of 1 rounds up to 1.
		EvolveService.Instance.ApplyDiscountForRequirements(ref cost, 50);

		Assert.Equal(new[] { 6500f, 1f }, cost.Select(b => b.num));
		// The discounted requirements are priced at 65 gold.
		Assert.Equal(65, EvolveService.Instance.GetGoldPriceByRequirements(cost));
	}

	[Fact]
	public void OfficerSchoolPromotesThePrimaryCrewWithASecondaryOfItsTier()
	{
		OfficerSchoolWindow.Show();
		Host.Frame();
		// The counter reads 4 of 5 before the promotion.
		Assert.Contains("\"4/5\"", Shown());
		// Crew 1's card cannot be picked.
		Assert.False(Card(1).collider.enabled);

		Host.Click(Card(2).collider.gameObject);
		// Once crew 2 is the primary pick, crew 4's card is disabled, and the promote button waits
		// for a second pick.
		Assert.False(Card(4).collider.enabled);
		Assert.False(UIPrinter.FindButton("promoteButton").GetComponent<UIButton>().isEnabled);
		// The promotion costs 1000 coins.
		Assert.Contains("\"1000\"", Shown());
		Host.Click(Card(3).collider.gameObject);
		Click("promoteButton");
		Assert.True(Host.Until(() => UnityEngine.Object.FindObjectOfType<ShopPurchaseComplete>() != null));
		Host.Frame();

		Assert.Contains("\"Miller\"\n\"II\"\n\"Level 11\"\n(flag_2)\n[button buttonOk] \"OK\"\n\"Crew promoted!\"", Shown());
		Assert.Contains("\"3/5\"", Shown());
		UserCrew miller = Query.instance.GetUserCrew(2);
		Assert.Equal(2, miller.tier);
		Assert.Equal(11, miller.level);
		Assert.Null(Query.instance.GetUserCrew(3));
		// The second pick, crew 3, is used up. Miller rises to tier II and level 11, and 25000 −
		// 1000 leaves 24000.
		Assert.Equal(24000, Query.instance.CurrentUser.money);
		JObject state = Ask("LoadUser");
		// The server keeps crews 1, 2 and 4, with crew 2 at tier 2.
		Assert.Equal(new[] { 1, 2, 4 }, state["crews"].Select(c => (int)c["i"]));
		Assert.Equal(2, (int)state["crews"][1]["t"]);
		Assert.Equal(24000, (int)state["user"]["money"]);
	}

	[Fact]
	public void RemovingThePicksEmptiesTheSlotsAndLocksAgain()
	{
		OfficerSchoolWindow window = (OfficerSchoolWindow)OfficerSchoolWindow.Show();
		Host.Frame();
		Host.Click(Card(2).collider.gameObject);
		Host.Click(Card(3).collider.gameObject);
		Assert.True(window.promoteButton.isEnabled);

		// Removing the second pick disables promote and makes its card pickable again.
		Host.Click(Card(3).buttonContainer.gameObject);
		Assert.False(window.promoteButton.isEnabled);
		Assert.False(window.promoteSecondaryCrew.gameObject.activeSelf);
		Assert.True(Card(3).collider.enabled);

		// Clicking the primary slot empties it, hides the cost and re-enables crew 4's card; crew
		// 1's card stays disabled.
		Host.Click(window.promotePrimaryCrew.gameObject);
		Assert.False(window.promotePrimaryCrew.gameObject.activeSelf);
		Assert.False(window.promoteCostLabel.gameObject.activeSelf);
		Assert.True(Card(4).collider.enabled);
		Assert.False(Card(1).collider.enabled);
	}

	[Fact]
	public void TheDetailsTabShowsThePickedCrewAndALongTapOpensItsCard()
	{
		OfficerSchoolWindow.Show();
		Host.Frame();
		Host.Invoke(UnityEngine.Object.FindObjectOfType<OfficerSchoolWindow>(), "OnDetailsTabClick");
		// Before any pick, the details tab shows Wittmann.
		Assert.Contains("\"Wittmann\"\n\"II\"\n\"10\"", Shown());

		Host.Click(Card(1).collider.gameObject);
		Assert.Contains("\"Ivanov\"\n\"I\"\n\"2\"", Shown());
		// Picking Ivanov replaces Wittmann's details.
		Assert.DoesNotContain("\"Wittmann\"\n\"II\"\n\"10\"\n(flag", Shown());

		// A long tap on crew 4's card opens the crew info screen for Wittmann.
		Host.Invoke(Card(4), "LongTap");
		Host.Frame();
		Assert.Equal("Wittmann", UnityEngine.Object.FindObjectOfType<CrewInfoScreen>().crewInfo.nameLabel.text);
	}

	[Fact]
	public void CrewInfoScreenShowsTheSkillsAndALockedOnesTooltipUntilItsTime()
	{
		CrewInfoScreen.Show(Query.instance.GetUserCrew(1));
		Host.Frame();
		// Crew 1's learned skill is listed with its bonus and level.
		Assert.Contains("\"Accuracy\"\n\"+10\"\n\"Sniper\"\n\"Level 1\"", Shown());
		// The mechanic skill is locked until tier II.
		Assert.Contains("\"Mechanic\"\n\"Opens at tier II\"", Shown());

		// Clicking a locked active skill opens its tooltip.
		Host.Click(UnityEngine.Object.FindObjectOfType<ActiveSkillDescriptionRenderer>().gameObject);
		Host.Frame();
		Assert.Contains("\"Repairs 15 hit points every 30 seconds\"", UIPrinter.Print(UnityEngine.Object.FindObjectOfType<LockedSkillTooltip>().gameObject));
		Assert.Contains("\"Unlocks at tier II\"", Shown());
		// The tooltip closes by itself within 3.1 seconds.
		Host.Seconds(3.1f);

		Assert.Null(UnityEngine.Object.FindObjectOfType<LockedSkillTooltip>());
	}

	[Fact]
	public void TheSkillTooltipClosesOnATapOrForAMissingSkill()
	{
		LockedSkillTooltip.Show(1, 2, 1, root);
		Host.Frame();
		// Both bonuses sit in one label; the printer shows the newline between them escaped.
		Assert.Contains("\"Accuracy\\nDamage\"", Shown());
		Assert.Contains("\"+15\\n+5\"", Shown());
		// A tap on the tooltip closes it.
		Host.Click(UnityEngine.Object.FindObjectOfType<LockedSkillTooltip>().gameObject);
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<LockedSkillTooltip>());

		// Skill 99 has no data, so the tooltip closes by itself within two frames.
		LockedSkillTooltip.Show(99, 1, 1, root);
		Host.Frame();
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<LockedSkillTooltip>());
	}

	[Fact]
	public void APassiveSkillAtItsTopLevelShowsTheTopLevelInItsColour()
	{
		PassiveSkillDescriptionRenderer row = Add<PassiveSkillDescriptionRenderer>("GUI/popups/crewInfoScreen/PassiveSkillDescriptionRenderer");
		// Skill 1 at level 4 is its top level, so a frame and the top-level text replace the
		// progress bar.
		row.SetData(1, 4, 1);

		Assert.Equal("Top level", row.levelLabel.text);
		Assert.Equal((Color)new Color32(173, 208, 63, 255), row.levelLabel.color);
		Assert.True(row.maxLevelFrame.gameObject.activeSelf);
		Assert.False(row.progressBar.gameObject.activeSelf);
	}

	[Fact]
	public void HangarCrewSelectedCountsTheWoundDownAndStopsAtZero()
	{
		HangarCrewSelected panel = Add<HangarCrewSelected>("GUI/popups/hangar/HangarCrewSelected");
		double now = Query.LocalTimeToServer(Query.GetTimeNow());
		// 65.5 seconds are left, shown as "01:05".
		Unit(1).crew.wounds.Add(new BattleWound { timeEnd = now + 65500 });
		panel.SetTank(Unit(1));
		Assert.Contains("(Ivanov)", Shown());
		Assert.Contains("\"01:05\"", Shown());
		// The countdown is measured against the real clock, so real time must pass; Host.Seconds
		// then runs the frames that redraw it, giving "01:04".
		System.Threading.Thread.Sleep(1000);
		Host.Seconds(1.1f);
		Assert.Contains("\"01:04\"", Shown());

		// A wound that already ended shows "00:00", not a negative time.
		Unit(1).crew.wounds[0].timeEnd = now - 10000;
		panel.SetTank(Unit(1));

		Assert.Contains("\"00:00\"", Shown());
	}

	[Fact]
	public void HangarTankStatsFollowTheTank()
	{
		HangarTankStats stats = Add<HangarTankStats>("GUI/popups/hangar/HangarTankStats");
		stats.SetTank(Unit(2));
		Assert.Equal("500", stats.health.text);
		Assert.Equal("100 / 80 / 60", stats.armor.text);
		Assert.Equal("20-30", stats.damagePrimary.text);
		// Unit 2 has no secondary gun, shown as "-".
		Assert.Equal("-", stats.damageSecondary.text);
		stats.SetTank(Unit(1));
		Assert.Equal("25-45", stats.damageSecondary.text);
		Assert.Equal("300", stats.health.text);
		// A second panel on unit 2 checks that the first panel still follows its own tank.
		Add<HangarTankStats>("GUI/popups/hangar/HangarTankStats").SetTank(Unit(2));

		bool done = false;
		// An empty cost list; the panel set to unit 1 picks up the new modification's health and
		// armour.
		EvolveService.Instance.ChangeModification(Query.instance.CurrentUser, Unit(1), new List<Bonus>(), null, u => done = true, null);
		Assert.True(Host.Until(() => done));

		Assert.Equal("340", stats.health.text);
		Assert.Equal("55 / 45 / 20", stats.armor.text);
	}

	[Fact]
	public void HangarTankStatsAddTheTanksUpgradeGains()
	{
		HangarTankStats stats = Add<HangarTankStats>("GUI/popups/hangar/HangarTankStats");
		stats.SetTank(Unit(1));
		// Primary and secondary range, accuracy and the aiming bar for unit 1.
		Assert.Equal("315 265 63.9 64", stats.rangePrimary.text + " " + stats.rangeSecondary.text + " " + stats.accuracy.text + " " + stats.barAiming.labelValue.text);
		stats.SetTank(Unit(2));
		Assert.Equal("330 7.5", stats.rangePrimary.text + " " + stats.view.text);
		Unit(2).upgradesSet = new int[5];
		stats.SetTank(Unit(2));
		// Zeroing unit 2's upgrades drops range from 330 to 300 and view from 7.5 to 7, so the
		// upgrades add 30 and 0.5.
		Assert.Equal("300 7", stats.rangePrimary.text + " " + stats.view.text);
	}

	[Theory]
	[InlineData(1, "T-34", true)]
	[InlineData(2, "Old Bessie", false)]
	public void TankRenameHandsTheTypedNameOnAndCloses(int unit, string name, bool free)
	{
		string renamed = null;
		TankRename.Show(Unit(unit), n => renamed = n);
		Host.Frame();
		TankRename rename = UnityEngine.Object.FindObjectOfType<TankRename>();
		// Unit 1 gets the free button and unit 2 the gold one; the other button is hidden.
		UIButton button = free ? rename.buttonForFree : rename.buttonForGold;
		Assert.Equal(name, rename.inputName.value);
		Assert.False((free ? rename.buttonForGold : rename.buttonForFree).gameObject.activeSelf);
		Assert.Equal("100", rename.labelButtonPrice.text);
		// The button stays disabled while the name is unchanged or empty, and is enabled for a new
		// name.
		Assert.False(button.isEnabled);

		rename.inputName.value = string.Empty;
		Assert.False(button.isEnabled);
		rename.inputName.value = "Rusty";
		Assert.True(button.isEnabled);
		Host.Click(button.gameObject);
		Host.Frame();

		Assert.Equal("Rusty", renamed);
		Assert.Null(UnityEngine.Object.FindObjectOfType<TankRename>());
	}

	[Theory]
	[InlineData(0, true, "The first change is free; later ones cost 50 gold")]
	[InlineData(2, false, "Changing the name costs gold")]
	public void ProfileMenuRenameHandsTheNewNameOn(int flags, bool free, string hint)
	{
		// With flags 0 the free button is offered; with flags 2 the gold one.
		Query.instance.CurrentUser.flags = flags;
		string renamed = null;
		ProfileMenuRename.Show(n => renamed = n);
		Host.Frame();
		ProfileMenuRename rename = UnityEngine.Object.FindObjectOfType<ProfileMenuRename>();
		UIButton button = free ? rename.buttonForFree : rename.buttonForGold;
		Assert.Contains("input inputName: \"Commander\"", Shown());
		Assert.Contains("\"" + hint + "\"", Shown());
		Assert.True(button.gameObject.activeSelf);
		// The button starts disabled until the name changes.
		Assert.False(button.isEnabled);

		rename.inputName.value = "Major";
		Host.Click(button.gameObject);
		Host.Frame();

		Assert.Equal("Major", renamed);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ProfileMenuRename>());
	}

	[Fact]
	public void LogMenuTierRendererShowsTierModificationAndClass()
	{
		LogMenuTierRenderer tier = Add<LogMenuTierRenderer>("GUI/popups/log/LogMenuTierRenderer");
		tier.SetData(TankType.Heavy, 2, 1);

		// Tier 2 gives the "tier_02" sprite and the numeral "II".
		Assert.Equal("tier_02", tier.icon.spriteName);
		Assert.Equal("II", tier.labelTier.text);
		// The numeral's colour is taken from MODIFICATION_COLORS by modification 1.
		Assert.Equal(HangarTankRenderer.MODIFICATION_COLORS[1], tier.labelTier.color);
		Assert.Equal("Heavy tank", tier.labelType.text);
	}
}
