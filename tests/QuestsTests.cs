/*
 * Exercises PvP quest slots, daily missions, daily rewards, clan panels, chat history and push
 * notices end to end: each test drives a screen through clicks or direct method calls, waits with
 * Host.Until or Until for the server's answer, and asserts both what the screen shows and what
 * Query.instance now holds. Every test relies on the starting state described below, because xUnit
 * builds a new QuestsTests for each test and its constructor loads that state again. Several tests
 * also change statics such as Heap.pushSettings, Push.SECONDS_TO_NOTIFY and
 * TutorialLauncher.launchPaused, so they set those values explicitly before asserting on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chat;
using Chat.Message;
using Tanks;
using UnityEngine;
using Xunit;

// PvP quests, daily missions and rewards, the clan panels, the chat history and the notices, against the server
// stand-in started for each test with its seed: slot 0 empty, slot 1 in progress (1/3), slot 2 completed (a gold quest);
// clan "Steel Wolves" with 12 places, treasury 5000, the player its owner with two members.
public class QuestsTests : GameTest
{
	public QuestsTests()
	{
		Root();
		StartAndLoad();
	}

	/// <summary>
	/// Runs one frame so that a screen opened by the previous click exists, then returns the first
	/// live instance of T and fails the test at once if there is none; with several instances,
	/// which one comes back is up to FindObjectOfType.
	/// </summary>
	private static T Open<T>() where T : Component
	{
		Host.Frame();
		T shown = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		Assert.NotNull(shown);
		return shown;
	}

	/// <summary>
	/// Forwards to the GameObject overload, so labels, buttons and transforms found on a screen can
	/// be clicked directly.
	/// </summary>
	private static void Click(Component button)
	{
		Click(button.gameObject);
	}

	/// <summary>
	/// Returns null for an empty slot, which the tests use to detect a cancel or skip.
	/// SingleOrDefault throws if the slot holds more than one quest, as slot 0 does while an offer
	/// is open, so callers first wait until the count is 1.
	/// </summary>
	private static UserQuest Quest(int slot)
	{
		return Query.instance.QuestsBySlot(slot).SingleOrDefault();
	}

	[Fact]
	public void DailyMissionsMenuShowsTheSlotsAndTheOfferedQuestChosenFillsTheSlot()
	{
		DailyMissionsMenu menu = DailyMissionsMenu.Show(null);
		// One frame lets the menu lay out its three cards before they are inspected.
		Host.Frame();
		Assert.True(menu.slot0.newObjectiveContainer.gameObject.activeSelf);
		Assert.Equal("Deathmatch veteran", menu.slot1.labelNameNormal.text);
		Assert.Equal("1/3", menu.slot1.labelProgress.text.Trim());
		// The quest in slot 1 carries two rewards, so its reward container has two children.
		Assert.Equal(2, menu.slot1.rewardContainer.GetChildList().Count);
		Assert.True(menu.slot2.acceptRewardTopButton.gameObject.activeInHierarchy);
		Assert.False(menu.dailyQuestsContainer.activeSelf);

		// Choosing on the empty slot charges gold and opens the offer popup. The Until lambda
		// assigns the popup as it polls, so offer can be used after the wait.
		Click(menu.slot0.chooseCostLabel);
		PremiumQuestsOfferPopup offer = null;
		Assert.True(Host.Until(() => (offer = UnityEngine.Object.FindObjectOfType<PremiumQuestsOfferPopup>()) != null));
		Host.Frame();
		// 120 seed gold less 15 for the choice gives 105.
		Assert.Equal(120 - 15, Query.instance.CurrentUser.gold);
		// While the offer is open, slot 0 lists several offered quests. The test treats index 1 as
		// the quest shown by item2, so the chosen id must be read before clicking.
		int chosen = Query.instance.QuestsBySlot(0)[1].questId;
		Click(offer.item2.selectQuestButton);

		// Picking one quest leaves exactly one in the slot, so Quest(0) becomes safe to call.
		Assert.True(Host.Until(() => Query.instance.QuestsBySlot(0).Count == 1));
		Assert.Equal(chosen, Quest(0).questId);
		// A timeComplete of 0 marks a quest that has not been completed yet.
		Assert.Equal(0, Quest(0).timeComplete);
		Assert.Null(UnityEngine.Object.FindObjectOfType<PremiumQuestsOfferPopup>());
		Assert.Equal(Localization.Get("pvpQuests." + chosen), menu.slot0.labelNameNormal.text);

		// The daily quests container is only asserted active after the query is reloaded.
		Load(Query.instance);
		Assert.True(menu.dailyQuestsContainer.activeSelf);
	}

	[Fact]
	public void TheCardClaimsTheRewardSkipsTheWaitAndTakesARandomQuest()
	{
		DailyMissionsMenu menu = DailyMissionsMenu.Show(null);
		Host.Frame();
		User user = Query.instance.CurrentUser;

		// Slot 2 holds the completed gold quest, so its claim block pays out the reward and starts
		// the wait for a new quest.
		Click(menu.slot2.claimRewardBlock.GetComponent<UIButton>());
		Assert.True(Host.Until(() => Quest(2).timeComplete > 0));
		// The reward adds 960 to the 25000 money and 60 to the 40 details.
		Assert.Equal(25000 + 960, user.money);
		Assert.Equal(40 + 60, user.details);
		Assert.True(menu.slot2.waitingContainer.gameObject.activeSelf);
		// The countdown is in milliseconds: 4 hours is 4 × 3,600,000 = 14,400,000, with 5 seconds
		// either way for the time the test itself takes.
		Assert.InRange(Quest(2).NewQuestCountdown(), 4 * 3600000 - 5000, 4 * 3600000 + 5000);
		Assert.Contains("CompletePvPQuest 2", AnaliticsManager.events);

		// Skipping the wait costs 20 gold (120 down to 100) and empties the slot, which brings
		// back the new objective choice.
		Click(menu.slot2.waitingSkipCostLabel);
		Assert.True(Host.Until(() => Quest(2) == null));
		Assert.Equal(120 - 20, user.gold);
		Assert.True(menu.slot2.newObjectiveContainer.gameObject.activeSelf);

		// The randomObjective child asks for a random quest without an offer, so no gold is
		// asserted for it.
		Click(menu.slot2.newObjectiveContainer.transform.Find("randomObjective"));
		Assert.True(Host.Until(() => Quest(2) != null));
		Assert.Equal(2, Quest(2).quest.slot);
		Assert.Equal(Localization.Get("pvpQuests." + Quest(2).questId), menu.slot2.labelNameNormal.text);
	}

	[Fact]
	public void CancellingIsFreeTheFirstTimeThenCostsGold()
	{
		DailyMissionsMenu menu = DailyMissionsMenu.Show(null);
		Host.Frame();
		Click(menu.slot1.cancelQuestButton);
		QuestCancelConfirmScreen confirm = Open<QuestCancelConfirmScreen>();
		// On the first cancel only the free button is shown, and its hint names the 10 gold that
		// later cancels will cost.
		Assert.True(confirm.buttonForFree.gameObject.activeSelf);
		Assert.Contains("cost 10 gold", confirm.labelHintForFree.text);

		Click(confirm.buttonForFree);
		Assert.True(Host.Until(() => Quest(1) == null));
		// A free cancel leaves gold at 120 and sets Flags.QuestDropped; that flag is what switches
		// the next confirmation to the gold button.
		Assert.Equal(120, Query.instance.CurrentUser.gold);
		Assert.True(Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped));

		Click(menu.slot1.newObjectiveContainer.transform.Find("randomObjective"));
		Assert.True(Host.Until(() => Quest(1) != null));
		// A new random quest fills the slot first, because the cancel button needs a quest in slot
		// 1.
		Click(menu.slot1.cancelQuestButton);
		confirm = Open<QuestCancelConfirmScreen>();
		Assert.True(confirm.buttonForGold.gameObject.activeSelf);
		Assert.Equal("10", confirm.labelButtonPrice.text);
		Click(confirm.buttonForGold);
		Assert.True(Host.Until(() => Quest(1) == null));
		// The paid cancel takes the 10 gold shown on the button: 120 down to 110.
		Assert.Equal(110, Query.instance.CurrentUser.gold);
	}

	[Fact]
	public void ARefusedQuestActionShowsTheWarningAndChangesNothing()
	{
		DailyMissionsMenu menu = DailyMissionsMenu.Show(null);
		Host.Frame();
		// The slot's methods are invoked by name against slot 1, which holds an unfinished quest
		// (1/3). Each request is refused, and Until waits for the matching localized warning.
		Host.Invoke(menu.slot1, "GenerateRandomObjective");
		Until(Localization.Get("ERRQUESTSLOTBUSY"));
		Assert.Equal(1, Quest(1).questId);

		Host.Invoke(menu.slot1, "FinishQuest");
		Until(Localization.Get("ERRQUESTNOTCOMPLETED"));
		Host.Invoke(menu.slot1, "CancelWaiting");
		Until(Localization.Get("ERRQUESTNOTWAITING"));
		// The refusals must leave money, gold and the quest's completion time exactly as the seed
		// had them.
		Assert.Equal(25000, Query.instance.CurrentUser.money);
		Assert.Equal(120, Query.instance.CurrentUser.gold);
		Assert.Equal(0, Quest(1).timeComplete);
	}

	[Fact]
	public void BattleResultListsTheActiveQuestsWithProgressOrClaim()
	{
		BattleResultQuestContainer container = Add<BattleResultQuestContainer>("GUI/popups/battle/BattleResultQuestContainer");
		bool claimed = false;

		// With a null first argument the container lists the player's active quests; the claim
		// callback only records that it ran.
		container.SetData(null, () => claimed = true);
		Click("buttonClaim");

		// The rows follow the slots: the in-progress quest shows 1/3 with a progress icon and no
		// claim button, and the completed Hunter quest offers a claim.
		Assert.Equal("Deathmatch veteran", container.quests[0].labelQuestTitle.text);
		Assert.Equal("1/3", container.quests[0].labelQuestData.text);
		Assert.Equal("progress_icons_01", container.quests[0].iconQuest.spriteName);
		Assert.False(container.quests[0].claimButtonContainer.gameObject.activeSelf);
		Assert.Equal("Hunter", container.quests[1].labelQuestTitle.text);
		Assert.True(container.quests[1].claimButtonContainer.gameObject.activeSelf);
		// Only two slots hold quests, so the third row's container is hidden.
		Assert.False(container.quests[2].container.activeSelf);
		Assert.True(claimed);
	}

	[Fact]
	public void TheDailyMissionCardShowsTheMissionAndStartsTheBattle()
	{
		SingleBattleItem card = Add<SingleBattleItem>("GUI/daily/SingleBattleItem");
		// reward2Num is 0, so that gold reward is expected to be left out; the power-up reward is
		// drawn with the supply icon.
		DailyMission mission = new DailyMission { name = "forest", difficulty = Difficulty.Hard, goal = Goal.DestroyAllEnemies, unitPower = 340,
			reward1Type = BonusType.Money, reward1Num = 100, reward2Type = BonusType.Gold, reward2Num = 0,
			reward3Type = BonusType.PowerUp, reward3Item = 1, reward3Num = 2 };
		int battles = 0;

		// The callback counts battle starts, so the count shows whether a click on the battle
		// button started a battle.
		card.SetData(mission, () => battles++);
		Host.Frame();
		Click(card.battleButton);

		Assert.Equal("Hard", card.labelDifficult.text);
		Assert.Equal("Destroy all enemies", card.labelGoal.text);
		Assert.Equal("340", card.power.text);
		// Only the money and supply rewards get icons, in reward order, because the zero-amount
		// gold reward is dropped.
		Assert.Equal(new[] { "reward_money_01", "supply" }, card.rewardContainer.GetChildList().Select(r => r.GetComponent<RewardBattleItem>().iconSprite.spriteName));
		Assert.False(card.widgetCompleted.gameObject.activeSelf);
		Assert.Equal(1, battles);

		// Once the mission is marked complete, the card shows the completed widget and the battle
		// click no longer starts a battle, so battles stays 1.
		mission.complete = true;
		card.SetData(mission, () => battles++);
		Host.Frame();
		Click(card.battleButton);
		Assert.Equal(2, card.rewardContainer.GetChildList().Count);
		Assert.True(card.widgetCompleted.gameObject.activeSelf);
		Assert.Equal(1, battles);
	}

	[Fact]
	public void DailyRewardsShowTheWeekAndTheClaimShowsTheRewardThenResumesTheTutorial()
	{
		// Builds a week of seven bonuses: days 1 to 6 pay d × 100 money, and day 7 pays 700 gold
		// and is special, which is what puts a ribbon on its tile.
		Bonus[] week = Enumerable.Range(1, 7).Select(d => new Bonus { id = d, type = d == 7 ? BonusType.Gold : BonusType.Money, num = d * 100, special = d == 7 }).ToArray();
		// Pausing the tutorial first lets the test check that the claim flow resumes it only when
		// the reward popup is dismissed.
		TutorialLauncher.Instance().launchPaused = true;

		// With the value 9 passed here, days 1 and 2 show as collected, day 3 as today with the
		// glow, and later days by number.
		DailyRewardsMenu.Show(week, 9);
		DailyRewardsMenu menu = Open<DailyRewardsMenu>();
		DailyRewardItem[] days = menu.uiGrid.GetChildList().Select(t => t.GetComponent<DailyRewardItem>()).ToArray();
		Assert.Equal(7, days.Length);
		Assert.Equal(new[] { true, true, false, false, false, false, false }, days.Select(d => d.collectedContainer.gameObject.activeSelf));
		Assert.Equal("Today", days[2].labelDay.text);
		Assert.True(days[2].glow.gameObject.activeSelf);
		Assert.Equal("Day 4", days[3].labelDay.text);
		Assert.True(days[6].ribbon.gameObject.activeSelf);

		Click(menu.claimRewardButton);
		ShopPurchaseComplete reward = Open<ShopPurchaseComplete>();
		// The claimed reward is day 3: 3 × 100 = 300 money, shown as x300.
		Assert.Equal("x300", reward.labelItemAmount.text);
		Assert.Equal("Your daily reward", reward.labelTitle.text);
		Assert.Equal("money", reward.itemIcon.spriteName);
		// The tutorial stays paused while the reward popup is open; it is resumed by the Ok
		// button, not by the claim.
		Assert.True(TutorialLauncher.Instance().launchPaused);
		Click(reward.transform.Find("buttonOk"));

		Assert.False(TutorialLauncher.Instance().launchPaused);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardsMenu>());
	}

	[Fact]
	public void NoDailyRewardsOpenNothingAndResumeTheTutorial()
	{
		TutorialLauncher.Instance().launchPaused = true;
		// An empty week and a null week both open no menu and still resume the tutorial, so a
		// missing reward list cannot leave the tutorial paused.
		DailyRewardsMenu.Show(new Bonus[0], 3);
		Host.Frame();
		Assert.False(TutorialLauncher.Instance().launchPaused);
		TutorialLauncher.Instance().launchPaused = true;
		DailyRewardsMenu.Show(null, 3);
		Host.Frame();
		Assert.False(TutorialLauncher.Instance().launchPaused);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardsMenu>());
	}

	[Fact]
	public void TheAcceptedRewardCountsUpAndClosesOnAClickOrEscape()
	{
		int completed = 0;
		DailyRewardAcceptMenu.Show(new Bonus { type = BonusType.Gold, num = 200 }, () => completed++);
		DailyRewardAcceptMenu menu = Open<DailyRewardAcceptMenu>();
		// After 5 frames the label is still counting up, so it sits strictly between 0 and 200;
		// the 10 to 190 range allows for frame timing.
		Host.Frames(5);
		Assert.InRange(int.Parse(menu.rewardLabel.text.TrimStart('+')), 10, 190);
		// 30 more frames are enough for the count to reach the full +200.
		Host.Frames(30);
		Assert.Equal("+200", menu.rewardLabel.text);
		Assert.Equal("gold", menu.rewardIcon.spriteName);
		// A click anywhere on the menu closes it and calls the completion callback exactly once.
		Host.Click(menu.gameObject);
		Host.Frame();
		Assert.Equal(1, completed);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardAcceptMenu>());

		DailyRewardAcceptMenu.Show(new Bonus { type = BonusType.Money, num = 50 }, () => completed++);
		Open<DailyRewardAcceptMenu>();
		// Escape is the second way to close; the second increment of completed proves that its
		// callback ran as well.
		Input.PressKey(KeyCode.Escape);
		Host.Frame();
		Host.Frame();
		Assert.Equal(2, completed);
	}

	/// <summary>
	/// Opens the member tab for the seeded clan and waits for the first member row, because the
	/// list arrives from the server after Show returns.
	/// </summary>
	private static ClanProfileInfoContainerRenderer ShowMembers()
	{
		ClanProfileInfoContainerRenderer panel = Add<ClanProfileInfoContainerRenderer>("GUI/popups/clan/ClanProfileInfoContainer");
		panel.Show(true, Query.instance.clan);
		Assert.True(Host.Until(() => panel.gridClanPlayers.transform.childCount > 0));
		return panel;
	}

	/// <summary>
	/// Finds a member row by the name it displays; Single fails the test if no row or more than one
	/// row shows that name.
	/// </summary>
	private static ClanProfileClanMemberRenderer Row(ClanProfileInfoContainerRenderer panel, string name)
	{
		return panel.gridClanPlayers.GetComponentsInChildren<ClanProfileClanMemberRenderer>().Single(r => r.labelName.text == name);
	}

	[Fact]
	public void ClanMembersAreListedAKickReloadsThemAndAPlaceIsBoughtFromTheTreasury()
	{
		ClanProfileInfoContainerRenderer panel = ShowMembers();
		// Owner plus two members in 12 places gives 3/12. The owner's own row has no kick button.
		Assert.Equal("3/12", panel.labelClanPlaces.text);
		Assert.Equal("Owner", Row(panel, "Commander").labelRank.text);
		Assert.False(Row(panel, "Commander").buttonKick.gameObject.activeSelf);

		ClanProfileClanMemberRenderer row = Row(panel, "Private");
		// The row's expand button reveals its action buttons; kick is only reachable once they are
		// shown.
		Click(row.GetComponentsInChildren<UIButton>().Single(b => b.name == "buttonExpand"));
		Assert.True(row.actions.activeSelf);
		Click(row.buttonKick);
		// Kicking reloads the list from the server, so the test waits for the count to drop to
		// 2/12 and for two rows to remain.
		Assert.True(Host.Until(() => panel.labelClanPlaces.text == "2/12"));
		Assert.Equal(2, panel.gridClanPlayers.transform.childCount);

		Click(panel.transform.Find("buttonExpand"));
		ClanExpandMenu expand = Open<ClanExpandMenu>();
		// One more place costs 600 from the treasury, so 5000 becomes 4400 and the 12 places
		// become 13.
		Assert.Equal("600", expand.labelPrice.text);
		Assert.Equal("Places after expanding: 13", expand.labelMaxExpandMembersCount.text);
		Click(expand.transform.Find("buttonExpand"));
		Assert.True(Host.Until(() => panel.labelClanPlaces.text == "2/13"));
		Assert.Equal("4400", panel.labelClanTreasery.text);
		Assert.Equal(4400, Query.instance.clan.treasury);
		Assert.Contains("The clan has one more place", Shown());

		// Reloading checks that the server stored the new treasury and place count, not only the
		// client.
		Load(Query.instance);
		Assert.Equal(4400, Query.instance.clan.treasury);
		Assert.Equal(13, Query.instance.clan.places);
	}

	[Fact]
	public void OnlyOfficersExpandOrInviteAndTheServerHoldsThemToTheirRank()
	{
		ClanProfileInfoContainerRenderer panel = ShowMembers();
		// With clan_position set to 3, both the expand and the invite handlers refuse on the
		// client: neither menu opens, and one rank popup appears for each.
		Query.instance.CurrentUser.clan_position = 3;
		panel.OnBtnClickExpand();
		panel.OnBtnClickInvite();
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<ClanExpandMenu>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<ClanInviteMenu>());
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<FastPopup>().Count(p => p.labelText.text == "Your rank in the clan is too low"));

		// With clan_position 1 the player can hand ownership to Sergeant, after which the player's
		// own position becomes 2.
		Query.instance.CurrentUser.clan_position = 1;
		ClanProfileClanMemberRenderer row = Row(panel, "Sergeant");
		Click(row.transform.Find("buttonExpand"));
		Click(row.buttonChangeOwner);
		Assert.True(Host.Until(() => Query.instance.CurrentUser.clan_position == 2));
		// The kick button is still on the row, but the server refuses at the new rank with the
		// same text, and all three members remain.
		Click(row.buttonKick);
		WarningMenu warning = null;
		Assert.True(Host.Until(() => (warning = UnityEngine.Object.FindObjectOfType<WarningMenu>()) != null));
		Assert.Equal("Your rank in the clan is too low", warning.labelText.text);
		Assert.Equal(3, panel.gridClanPlayers.transform.childCount);
	}

	[Fact]
	public void TheInviteMenuSendsTheInvitationOrShowsWhyNot()
	{
		ClanProfileInfoContainerRenderer panel = ShowMembers();
		panel.OnBtnClickInvite();
		ClanInviteMenu invite = Open<ClanInviteMenu>();
		// Inviting a current member is refused with a message; inviting a new name succeeds and
		// closes the menu on the next frame.
		invite.inputName.value = "Sergeant";
		invite.OnBtnClickInvite();
		Until("The player is already in your clan");

		invite.inputName.value = "Rookie";
		invite.OnBtnClickInvite();
		Until("Invitation sent to Rookie");
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<ClanInviteMenu>());

		// Opening the menu already filled with Rookie and inviting again is refused, because the
		// earlier invitation is still pending.
		ClanInviteMenu.Show("Rookie");
		Open<ClanInviteMenu>().OnBtnClickInvite();
		Until("The player is already invited");
	}

	[Fact]
	public void AFailedMemberListShowsInTheLoadingBlock()
	{
		// The server is stopped before the panel asks for members, so the request fails; the
		// failure text has to appear in the loading block, and no rows may be added.
		server.Stop();
		ClanProfileInfoContainerRenderer panel = Add<ClanProfileInfoContainerRenderer>("GUI/popups/clan/ClanProfileInfoContainer");
		panel.Show(true, Query.instance.clan);
		Assert.True(Host.Until(() => panel.loadingBlock.labelFail.gameObject.activeSelf));
		Assert.NotEmpty(panel.loadingBlock.labelFail.text);
		Assert.Equal(0, panel.gridClanPlayers.transform.childCount);
	}

	[Fact]
	public void ADonationSpendsTheMoneyAndRaisesTheTreasury()
	{
		ClanProfileSettingsContainerRenderer panel = Add<ClanProfileSettingsContainerRenderer>("GUI/popups/clan/ClanProfileSettingsContainer");
		panel.Show(true);
		Host.Frame();
		ClanProfileClanSettingsRenderer[] rows = panel.gridClanInvest.GetComponentsInChildren<ClanProfileClanSettingsRenderer>();
		// In gold mode the four rows invest 100, 500, 1000 and 5000 gold, and the first row gives
		// the treasury 1000.
		Assert.Equal(new[] { "100", "500", "1000", "5000" }, rows.Select(r => r.labelGoldToInvest.text));
		Assert.Equal("1000", rows[0].labelAmountToGet.text);

		// The money button rebuilds the rows, so they are fetched again before they are read.
		Click(panel.moneyButton);
		rows = panel.gridClanInvest.GetComponentsInChildren<ClanProfileClanSettingsRenderer>();
		Assert.Equal("5000", rows[1].labelMoneyToInvest.text);
		Assert.Equal("500", rows[1].labelAmountToGet.text);
		// The second money row costs 5000 money and adds 500: money goes from 25000 to 20000, and
		// the treasury from 5000 to 5500.
		Click(rows[1].moneyButton);

		Until("Donation made");
		Assert.Equal(20000, Query.instance.CurrentUser.money);
		Assert.Equal(5500, Query.instance.clan.treasury);
		Assert.Equal("5500", panel.labelClanTreasery.text);

		Click(panel.goldButton);
		// The handler is called directly with 500 gold, more than the player's 120, so it is
		// refused and neither gold nor treasury changes.
		panel.OnBtnClickInvest(500, true);
		Until("Not enough gold");
		Assert.Equal(120, Query.instance.CurrentUser.gold);
		Assert.Equal(5500, Query.instance.clan.treasury);
	}

	[Fact]
	public void TheChatHistoryKeepsTheGlobalAndTheClanChannel()
	{
		// The history is cleared so that only the two messages posted here can be counted.
		ChatManager.Instance.history.Clear();
		List<ChatMessage> received = new List<ChatMessage>();
		int posted = 0;
		ChatService.Instance.PostChatMessage(ChatService.CHAT_CHANNEL_GLOBAL, "hello all", delegate { posted++; });
		ChatService.Instance.PostChatMessage(ChatService.CHAT_CHANNEL_CLAN, "hello clan", delegate { posted++; });
		Assert.True(Host.Until(() => posted == 2));

		// The channel keys passed are the global channel name without its first character and "7";
		// the history is then keyed "0" and "7", each holding the single message posted to that
		// channel.
		ChatManager.Instance.GetChatHistory(new[] { ChatManager.GetGlobalChannel().Remove(0, 1), "7" }, received.AddRange, null, null);

		Assert.True(Host.Until(() => received.Count == 2));
		Assert.True(ChatManager.Instance.IsConnected());
		Assert.Equal("hello all", ChatManager.Instance.history["0"].Single().message);
		Assert.Equal("hello clan", ChatManager.Instance.history["7"].Single().message);
	}

	/// <summary>
	/// Selects the scheduled notices whose text matches a localization key; building notices are
	/// matched by their full localized text instead.
	/// </summary>
	private static List<AndroidNotificationManager.Notification> Scheduled(string key)
	{
		return AndroidNotificationManager.instance.scheduled.Where(n => n.message == Localization.Get(key)).ToList();
	}

	/// <summary>
	/// Whole seconds from now until the given time, rounded to the nearest second; the result is
	/// negative for past times.
	/// </summary>
	private static int SecondsTo(DateTime time)
	{
		return (int)Math.Round((time - DateTime.Now).TotalSeconds);
	}

	[Fact]
	public void PauseSchedulesTheNoticesWithTheirTimes()
	{
		// All five notice switches are on, so every kind of notice may be scheduled.
		Heap.pushSettings = new[] { 1, 1, 1, 1, 1 };
		Push.GetEventsForPush();

		// The tournament notice must match the time until the next tournament within 2 seconds,
		// because a little time passes between scheduling and asserting.
		Assert.InRange(Scheduled("PUSH_TOURNAMENT").Single().seconds, TournamentService.Instance.GetTimeUntilNextTournament() - 2, TournamentService.Instance.GetTimeUntilNextTournament() + 2);
		// Daily notices are compared in whole hours after rounding: 8, 16, 24, 40 and 72 hours
		// from now.
		Assert.Equal(new[] { 8, 16, 24, 40, 72 }, Scheduled("PUSH_DAILY").Select(n => (int)Math.Round(n.seconds / 3600.0)));
		Assert.InRange(Scheduled("PUSH_EVENT").Single().seconds, 48 * 3600 - 5, 48 * 3600 + 5);
		// The retention notice is exactly 15 × 86400 = 1,296,000 seconds away.
		Assert.Equal(15 * 86400, Scheduled("PUSH_RETENTION").Single().seconds);
		DateTime built = DateTime.Now.AddSeconds(600);
		// A construction ending 600 seconds from now is expected to move out of the quiet hours.
		// At 21:55 it would end at 22:05 (hour 22), so it moves to 9:00 the next day, about 39,300
		// seconds ahead. At 08:30 it would end at 08:40 (hour 8), so it moves to 9:00 the same
		// day. Any other hour keeps 600.
		int expected = built.Hour >= 22 ? SecondsTo(built.Date.AddDays(1).AddHours(9)) : built.Hour <= 8 ? SecondsTo(built.Date.AddHours(9)) : 600;
		Assert.InRange(Scheduled("Construction finished: Factory").Single().seconds, expected - 3, expected + 3);
	}

	[Fact]
	public void BuildingNoticesInTheQuietHoursMoveToNineInTheMorning()
	{
		// The notice window and the switches are statics shared by all tests, so the old window is
		// saved here and both are reset in the finally block below.
		int limit = Push.SECONDS_TO_NOTIFY;
		// A two-day window makes sure every chosen end time, up to a day and a half ahead, is
		// still scheduled.
		Push.SECONDS_TO_NOTIFY = 2 * 86400;
		// Only the last switch is on, so the only notices added are the construction ones.
		Heap.pushSettings = new[] { 0, 0, 0, 0, 1 };
		DateTime today = DateTime.Today;
		// Each time uses today's slot if it is more than 5 minutes away and tomorrow's otherwise,
		// so all three end times lie in the future.
		DateTime late = today.AddHours(23.5) > DateTime.Now.AddMinutes(5) ? today.AddHours(23.5) : today.AddDays(1).AddHours(23.5);
		DateTime early = today.AddHours(3) > DateTime.Now.AddMinutes(5) ? today.AddHours(3) : today.AddDays(1).AddHours(3);
		DateTime day = today.AddHours(15) > DateTime.Now.AddMinutes(5) ? today.AddHours(15) : today.AddDays(1).AddHours(15);
		// End times are stored in server time, so local times are converted with
		// Query.LocalTimeToServer before they are given to the buildings.
		Query.instance.userBuildings = new[] { late, early, day }.Select(end => new UserBuilding { type = BuildingType.Factory,
			endTime = Query.LocalTimeToServer(new DateTimeOffset(end).ToUnixTimeMilliseconds()) }).ToList();
		try
		{
			Push.GetEventsForPush();
		}
		finally
		{
			Push.SECONDS_TO_NOTIFY = limit;
			Heap.pushSettings = new[] { 1, 1, 1, 1, 1 };
		}

		// The notices are checked in the same order as the buildings: 23:30 moves to 9:00 the next
		// day, 03:00 moves to 9:00 the same day, and 15:00 is kept.
		int[] seconds = Scheduled("Construction finished: Factory").Select(n => n.seconds).ToArray();
		Assert.Equal(3, seconds.Length);
		Assert.InRange(seconds[0], SecondsTo(late.Date.AddDays(1).AddHours(9)) - 3, SecondsTo(late.Date.AddDays(1).AddHours(9)) + 3);
		Assert.InRange(seconds[1], SecondsTo(early.Date.AddHours(9)) - 3, SecondsTo(early.Date.AddHours(9)) + 3);
		Assert.InRange(seconds[2], SecondsTo(day) - 3, SecondsTo(day) + 3);
	}

	[Fact]
	public void NoticesSwitchedOffOrWithoutAClanAreNotScheduled()
	{
		// With every switch off, only the retention notice is scheduled, so it does not depend on
		// these settings.
		Heap.pushSettings = new[] { 0, 0, 0, 0, 0 };
		Push.GetEventsForPush();
		Assert.Equal(new[] { Localization.Get("PUSH_RETENTION") }, AndroidNotificationManager.instance.scheduled.Select(n => n.message));

		// Only the first switch is on, and the player is in no clan, so no tournament notice is
		// scheduled. The switches are restored before the assertion, so a failed assertion cannot
		// leave them off.
		Heap.pushSettings = new[] { 1, 0, 0, 0, 0 };
		Query.instance.CurrentUser.clan_id = 0;
		Push.GetEventsForPush();
		Heap.pushSettings = new[] { 1, 1, 1, 1, 1 };
		Assert.Empty(Scheduled("PUSH_TOURNAMENT"));
	}
}
