/*
 * Builds behaviour trees in code from single tutorial tasks, runs them frame by frame through
 * Host, and checks both their TaskStatus and what they leave in the scene. That covers lifted UI
 * elements, highlights, arrows, buttons, stored tree variables and saved tutorial status. Tree
 * makes each new tree TutorialService's current tutorial, so the last tree built is the current
 * one when a task or highlight runs. Element adds a TutorialElement under a shared root so tasks
 * can find objects by id. A tree ending in Hold stays Running, so whatever an earlier task set up
 * stays in place until the tree is disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Tanks;
using UnityEngine;
using Xunit;

// The tutorial tasks run in trees built here, as the tutorial's tree asset would hold them; the
// player's state comes from the server stand-in, the done tutorials from PlayerPrefs in a folder of
// the test's own.
public class TutorialTests : GameTest
{
	/// <summary>The tree's next step, waiting.</summary>
	private class Hold : BehaviorDesigner.Runtime.Tasks.Action
	{
		/// <summary>
		/// Returning Running on every update means a tree ending here never reaches Success.
		/// </summary>
		public override TaskStatus OnUpdate()
		{
			return TaskStatus.Running;
		}
	}

	private readonly GameObject root;

	public TutorialTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tanks-tutorial-" + Guid.NewGuid().ToString("N"));
		root = Root();
		// Cleared because HasPowerUps reads this static selection and some tests set it.
		Heap.selectedPowerUps = null;
	}

	public override void Dispose()
	{
		base.Dispose();
		// Tree sets this static field, so it is emptied after each test to keep the tree from
		// outliving the test.
		TutorialService.Instance.CurrentTutorialTree = null;
	}

	private static BehaviorTree Tree(params Task[] tasks)
	{
		BehaviorTree tree = new GameObject("tutorial").AddComponent<BehaviorTree>();
		foreach (Task task in tasks)
		{
			tree.AddTask(task);
		}
		TutorialService.Instance.CurrentTutorialTree = tree;
		return tree;
	}

	/// <summary>
	/// Builds a one-task tree, advances the given number of frames and reports the tree's status.
	/// Some tasks need a second frame before they settle.
	/// </summary>
	private static TaskStatus Run(Task task, int frames = 1)
	{
		BehaviorTree tree = Tree(task);
		Host.Frames(frames);
		return tree.ExecutionStatus;
	}

	/// <summary>
	/// A zero size, the default, adds no BoxCollider. With a collider, a highlight takes its size
	/// from it, as traced in the ElementHighlightInit test.
	/// </summary>
	private GameObject Element(string id, Vector3 colliderSize = default(Vector3))
	{
		GameObject go = Child(root, id);
		go.AddComponent<TutorialElement>().id = id;
		if (colliderSize != Vector3.zero)
		{
			go.AddComponent<BoxCollider>().size = colliderSize;
		}
		return go;
	}

	private static TutorialMenu Menu()
	{
		return UnityEngine.Object.Instantiate(Resources.Load("GUI/Tutorial/TutorialMenu") as GameObject).GetComponent<TutorialMenu>();
	}

	/// <summary>
	/// Children created inactive let a test check that a task turns them on.
	/// </summary>
	private static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	private static SharedGameObject Shared(GameObject go)
	{
		return new SharedGameObject { Value = go };
	}

	[Fact]
	public void BringToFrontLiftsTheElementWithAHighlightAndSetsButtonsTextAndNarrator()
	{
		TutorialMenu menu = Menu();
		GameObject element = Element("Shop_BtnBuy", new Vector3(100f, 40f, 0f));
		GameObject next = Child(menu.gameObject, "next");
		GameObject skip = Child(menu.gameObject, "skip", false);
		GameObject label = Child(menu.gameObject, "label");
		label.AddComponent<UILabel>();
		BringToFront task = new BringToFront { targetName = "Shop_BtnBuy", enableOnClick = false, needSkipButton = true, labelText = "tutorial.tutorial_base_ui.step1", narratorPos = new Vector2(10f, 20f), narrator = TutorialMenu.NarratorType.Engineer };
		task.nextButton = Shared(next);
		task.skipButton = Shared(skip);
		task.blockerLabel = Shared(label);
		BehaviorTree tree = Tree(task, new Hold());
		tree.SetVariable("Narrator", new SharedTransform { Value = menu.transform });
		Host.Frame();

		// The element is lifted with a UIPanel at depth 751 and a DepthSkipLayer, and the
		// highlight sprite takes the collider's width of 100.
		Assert.Equal(751, element.GetComponent<UIPanel>().depth);
		Assert.NotNull(element.GetComponent<DepthSkipLayer>());
		ElementHighlightInit highlight = element.GetComponentInChildren<ElementHighlightInit>();
		Assert.Equal(100, highlight.sprite.width);
		Assert.True(highlight.clickBlocker.GetComponent<BoxCollider>().enabled);
		// needNextButton is left unset and needSkipButton is set, so next is turned off and skip,
		// created inactive, is turned on.
		Assert.False(next.activeSelf);
		Assert.True(skip.activeSelf);
		Assert.Equal("This is your money. Buildings, tanks and upgrades are paid with it.", label.GetComponent<UILabel>().text);
		Assert.Equal(new Vector3(10f, 20f, 0f), menu.transform.localPosition);
		Assert.Equal("narrator_engineer", menu.portrait.spriteName);
		Assert.Same(element, tree.GetVariable("TutorialElement").GetValue());

		// Disabling the tree ends the task, and after one frame the highlight it added is
		// destroyed.
		tree.DisableBehavior();
		Host.Frame();
		Assert.True(highlight == null);
	}

	[Fact]
	public void BringToFrontWithoutElementOnlySetsButtonsAndTextAndClearsTheElement()
	{
		TutorialMenu menu = Menu();
		GameObject next = Child(menu.gameObject, "next", false);
		BringToFront task = new BringToFront { needNextButton = true, narrator = TutorialMenu.NarratorType.General };
		task.nextButton = Shared(next);
		BehaviorTree tree = Tree(task);
		// Set beforehand so the assertion below shows that the task clears it when no target is
		// named.
		tree.SetVariable("TutorialElement", Shared(next));
		Host.Frame();

		Assert.Equal(TaskStatus.Success, tree.ExecutionStatus);
		Assert.True(next.activeSelf);
		Assert.Equal("narrator_general", menu.portrait.spriteName);
		Assert.Null(tree.GetVariable("TutorialElement").GetValue());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ElementHighlightInit>());
	}

	[Fact]
	public void BringToFrontFailsOnAnElementWithAPanelAndGivesUpAfter35Seconds()
	{
		Element("HasPanel").AddComponent<UIPanel>().depth = 3;
		// An element that already has a UIPanel makes the task fail and keeps its depth of 3
		// instead of lifting it.
		Assert.Equal(TaskStatus.Failure, Run(new BringToFront { targetName = "HasPanel" }));
		Assert.Equal(3, TutorialUtils.getTutorialElementById("HasPanel").GetComponent<UIPanel>().depth);

		// With no element of that id the task keeps waiting: it is still Running at 34 seconds and
		// has failed by 36.
		BehaviorTree waiting = Tree(new BringToFront { targetName = "Missing" });
		Host.Seconds(34f);
		Assert.Equal(TaskStatus.Running, waiting.ExecutionStatus);
		Host.Seconds(2f);
		Assert.Equal(TaskStatus.Failure, waiting.ExecutionStatus);
	}

	[Fact]
	public void BringToFrontArrowPointsAtTheElementAndHidesWhenTheTaskEnds()
	{
		GameObject element = Element("Map_Zone2");
		element.transform.localPosition = new Vector3(200f, 100f, 0f);
		BehaviorTree tree = Tree(new BringToFrontArrow { TutorialElementId = "Map_Zone2", ArrowDirection = UIArrowController.ArrowDirection.Left, offset = 50f });
		Host.Frames(3);

		UIArrowController arrow = root.GetComponentInChildren<UIArrowController>();
		// The controller sits on the element's position. Left with offset 50 puts the arrow 50
		// along local x, rotated to 270 degrees about z.
		Assert.Equal(new Vector3(200f, 100f, 0f), arrow.transform.position);
		Assert.Equal(new Vector3(50f, 0f, 0f), arrow.arrow.transform.localPosition);
		Assert.Equal(new Vector3(0f, 0f, 270f), arrow.arrow.transform.localEulerAngles);
		Assert.Equal(751, element.GetComponent<UIPanel>().depth);
		Assert.Same(element, tree.GetVariable("TutorialElement").GetValue());
		Assert.Contains("(tutorial_arrow)", Shown());

		tree.DisableBehavior();
		// The arrow is hidden as soon as the tree is disabled, without waiting for a frame.
		Assert.False(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void ColliderActionSetsTheColliderAndFailsWithoutOne()
	{
		BoxCollider collider = new GameObject("button").AddComponent<BoxCollider>();

		Assert.Equal(TaskStatus.Success, Run(new ColliderAction { ObjectCollider = collider, enabled = false }));
		Assert.False(collider.enabled);
		// Without a collider the task fails rather than skipping the step.
		Assert.Equal(TaskStatus.Failure, Run(new ColliderAction { enabled = true }));
	}

	[Fact]
	public void EnableDisableGOReachesTheObjectDirectlyByVariableOrByElementId()
	{
		GameObject direct = Child(root, "direct");
		GameObject saved = Child(root, "saved");
		GameObject element = Element("Base_BtnShop");
		// The first three tasks leave enabled unset and turn off their object, found directly,
		// through the Saved variable and by element id. The fourth names an id with no element
		// yet, so the tree stays Running while it waits.
		BehaviorTree tree = Tree(
			new EnableDisableGO { go = direct },
			new EnableDisableGO { sharedGameObjectName = "Saved" },
			new EnableDisableGO { tutorialElementId = "Base_BtnShop" },
			new EnableDisableGO { tutorialElementId = "Later", enabled = true });
		// The variable is set after the tree is built but before its first frame runs the tasks.
		tree.SetVariable("Saved", Shared(saved));
		Host.Frame();

		Assert.False(direct.activeSelf);
		Assert.False(saved.activeSelf);
		Assert.False(element.activeSelf);
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);
	}

	[Fact]
	public void SaveGameObjectToVariablesStoresTheElementAndFailsWithoutIt()
	{
		GameObject element = Element("Hangar_Tank1");
		BehaviorTree tree = Tree(new SaveGameObjectToVariables { saveAs = "Tank", tutorialElementId = "Hangar_Tank1" });
		Host.Frame();

		Assert.Same(element, tree.GetVariable("Tank").GetValue());
		Assert.Equal(TaskStatus.Failure, Run(new SaveGameObjectToVariables { saveAs = "Tank", tutorialElementId = "Missing" }));
	}

	[Fact]
	public void MoveMainBaseKeepsTheBaseScrolling()
	{
		// Without a MainBase_ScrollView element the task keeps Running instead of failing.
		BehaviorTree tree = Tree(new MoveMainBase { position = new Vector3(-30f, 0f, 0f) });
		Host.Frame();
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);

		GameObject view = Element("MainBase_ScrollView");
		view.AddComponent<UIScrollView>();
		// Once the view exists it is moved past -30 on x, and the task keeps running so the base
		// keeps scrolling.
		Host.Frames(10);

		Assert.True(view.transform.localPosition.x < -30f);
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);
	}

	[Fact]
	public void LoadNextTutorialMarksItsTutorialDoneAndStartsTheNextNotDone()
	{
		BehaviorTree radar = Tree(new LoadNextTutorial());
		radar.name = "tutorial_radar";
		BehaviorTree skipped = Tree(new Hold());
		skipped.name = "tutorial_shop";
		BehaviorTree last = Tree(new Hold());
		last.name = "tutorial_crew";
		// All three trees start disabled and none is current, so only the launcher starts them.
		// Its launch is still paused, which is why radar is Inactive after a frame.
		radar.enabled = skipped.enabled = last.enabled = false;
		TutorialService.Instance.CurrentTutorialTree = null;
		TutorialManager.SaveTutorialStatus("tutorial_shop", TutorialManager.TutorialStatus.DONE);
		TutorialLauncher.Instance().tutorials = new[] { radar, skipped, last };
		Host.Frame();
		Assert.Equal(TaskStatus.Inactive, radar.ExecutionStatus);

		// Unpausing starts the first tutorial that is not yet done.
		TutorialLauncher.Instance().UnpauseTutorialLaunch();
		Assert.Same(radar, TutorialService.Instance.CurrentTutorialTree);
		// Within two frames LoadNextTutorial marks radar done and starts crew, skipping shop
		// because its DONE status was saved above.
		Host.Frames(2);

		Assert.True(TutorialManager.IsTutorialFinished("tutorial_radar"));
		Assert.Same(last, TutorialService.Instance.CurrentTutorialTree);
		Assert.Equal(TaskStatus.Running, last.ExecutionStatus);
		Assert.Equal(TaskStatus.Inactive, skipped.ExecutionStatus);
	}

	[Fact]
	public void TheDaysFirstLoadShowsTheWeekWithTodaysRewardPaidAndEachLoadUnpausesTheLaunch()
	{
		server.Start(0);
		NetworkHelper.serverUrl = server.url;
		// The day's first load opens the daily rewards week with today's reward of 5 glowing. Gold
		// already reads 125 before the claim button is pressed.
		Load(Query.instance = new Query());
		Until("\"Today\"\n(glow)\n(gold)\n\"5\"");

		Assert.Equal(125, Player.gold);
		Assert.True(TutorialLauncher.Instance().launchPaused);
		Click("claimRewardButton");
		Until("Your daily reward");
		Click("buttonOk");
		// Closing the reward popup unpauses the tutorial launch.
		Assert.False(TutorialLauncher.Instance().launchPaused);

		// Pausing again shows that a later load also unpauses the launch, pays nothing more and
		// opens no rewards menu.
		TutorialLauncher.Instance().launchPaused = true;
		Assert.Equal(125, Load().CurrentUser.gold);
		Assert.False(TutorialLauncher.Instance().launchPaused);
		Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardsMenu>());
	}

	[Fact]
	public void BuildingConditionsFollowThePlayersBuildings()
	{
		StartAndLoad();
		// The loaded player has a Market but no Factory or BattleArena, so DoesntHasRadar
		// succeeds.
		Assert.Equal(TaskStatus.Success, Run(new DoesntHasRadar()));
		Assert.Equal(TaskStatus.Success, Run(new HasBuilding { buildingType = BuildingType.Market }));
		Assert.Equal(TaskStatus.Failure, Run(new HasBuilding { buildingType = BuildingType.Factory }));
		Assert.Equal(TaskStatus.Failure, Run(new HasBuilding { buildingType = BuildingType.BattleArena }));

		// An arena whose endTime is 60000 ahead of the current server time is still being built,
		// and it is already enough to make DoesntHasRadar fail.
		UserBuilding arena = new UserBuilding { id = 9, zone = 1, slot = 3, type = BuildingType.BattleArena, endTime = Query.LocalTimeToServer(Query.GetTimeNow()) + 60000d };
		Query.instance.userBuildings.Add(arena);
		Assert.Equal(TaskStatus.Failure, Run(new DoesntHasRadar()));

		// Level 1 with endTime 0 is a finished arena, which HasBuilding counts. Pushing endTime
		// ahead again makes HasBuilding fail.
		arena.level = 1;
		arena.endTime = 0d;
		Assert.Equal(TaskStatus.Failure, Run(new DoesntHasRadar()));
		Assert.Equal(TaskStatus.Success, Run(new HasBuilding { buildingType = BuildingType.BattleArena }));

		arena.endTime = Query.LocalTimeToServer(Query.GetTimeNow()) + 60000d;
		Assert.Equal(TaskStatus.Failure, Run(new HasBuilding { buildingType = BuildingType.BattleArena }));
	}

	[Fact]
	public void ItemConditionsFollowThePlayersItemsAndChosenPowerUps()
	{
		StartAndLoad();
		// HasItem compares the held amount with count: for item 1, count 2 passes and count 3
		// fails.
		Assert.Equal(TaskStatus.Success, Run(new HasItem { itemId = 1, count = 2 }));
		Assert.Equal(TaskStatus.Failure, Run(new HasItem { itemId = 1, count = 3 }));
		Assert.Equal(TaskStatus.Failure, Run(new HasItem { itemId = 3 }));

		Assert.Equal(TaskStatus.Failure, Run(new HasPowerUps { powerUpId = 2 }));
		UserItem smoke = new UserItem { id = 5, itemId = 3, userId = 1001, amount = 1 };
		// HasPowerUps reads Heap.selectedPowerUps. With the selected item of itemId 3 it passes
		// for powerUpId 2 only, and the item no longer counts once its amount is 0.
		Heap.selectedPowerUps = new List<UserItem> { smoke };
		Assert.Equal(TaskStatus.Success, Run(new HasPowerUps { powerUpId = 2 }));
		Assert.Equal(TaskStatus.Failure, Run(new HasPowerUps { powerUpId = 1 }));
		smoke.amount = 0;
		Assert.Equal(TaskStatus.Failure, Run(new HasPowerUps { powerUpId = 2 }));

		// The loaded data holds order_tank_3 once, so count 1 passes and count 2 fails.
		Assert.Equal(TaskStatus.Success, Run(new HasShopOrder { orderId = "order_tank_3", count = 1 }));
		Assert.Equal(TaskStatus.Failure, Run(new HasShopOrder { orderId = "order_tank_3", count = 2 }));
	}

	[Fact]
	public void HasPowerUpsSeesThePowerUpChosenForBattle()
	{
		StartAndLoad();
		// Opening the battle selection screen is enough for power-up 1, shown as three repair
		// kits, to count as chosen.
		SelectionUnits.Show();
		Assert.Equal(TaskStatus.Success, Run(new HasPowerUps { powerUpId = 1 }));
		Assert.Contains("(powerup_1)\n\"Repair kit\"\n\"3\"", Shown());
	}

	[Fact]
	public void HasVehicleLooksForTheTankByName()
	{
		StartAndLoad();
		Assert.Equal(TaskStatus.Success, Run(new HasVehicle { itemName = "Tiger" }));
		Assert.Equal(TaskStatus.Failure, Run(new HasVehicle { itemName = "IS-2" }));
	}

	[Fact]
	public void SceneConditionsFollowTheElementsAndTheirChildren()
	{
		GameObject element = Element("Storage_Grid");
		Child(element, "new");
		Child(element, "sold", false);
		Assert.Equal(TaskStatus.Success, Run(new IsGuiActive { target = "Storage_Grid" }));
		// HasActiveChildInGO is given two frames. An inactive child counts as absent.
		Assert.Equal(TaskStatus.Success, Run(new HasActiveChildInGO { tutorialElementId = "Storage_Grid", childName = "new" }, 2));
		Assert.Equal(TaskStatus.Failure, Run(new HasActiveChildInGO { tutorialElementId = "Storage_Grid", childName = "sold" }, 2));

		element.SetActive(false);
		// On an inactive element IsGuiActive keeps waiting, unless inCycle is false, in which case
		// it fails at once.
		Assert.Equal(TaskStatus.Running, Run(new IsGuiActive { target = "Storage_Grid" }));
		Assert.Equal(TaskStatus.Failure, Run(new IsGuiActive { target = "Storage_Grid", inCycle = false }));
	}

	private List<GameObject> Buttons(params string[] names)
	{
		List<GameObject> buttons = new List<GameObject>();
		foreach (string name in names)
		{
			GameObject go = Child(root, name);
			go.AddComponent<UIButton>();
			buttons.Add(go);
		}
		return buttons;
	}

	private void ShowLayer(string id, List<GameObject> objects)
	{
		// The layer is created inactive and only activated once its id and objects are set, so it
		// sees them when it turns on. A frame then runs.
		GameObject layer = Child(root, "layer", false);
		UITutorialLayer tutorial = layer.AddComponent<UITutorialLayer>();
		tutorial.id = id;
		tutorial.objects = objects;
		layer.SetActive(true);
		Host.Frame();
	}

	[Fact]
	public void UITutorialShowsEachStepLiftingItsObjectAndEndsDoneAfterTheLast()
	{
		StartAndLoad();
		List<GameObject> buttons = Buttons("btnMap", "btnShop");
		ShowLayer("tutorial_global_map_ui", buttons);

		Assert.Contains("\"1/2\"\n\"This is the global map. Each zone has a campaign of its own.\"", Shown());
		UITutorialMenu popup = UnityEngine.Object.FindObjectOfType<UITutorialMenu>();
		// The current step's object is lifted one depth above the popup's reference panel and its
		// button is disabled.
		Assert.Equal(popup.referencePanel.depth + 1, buttons[0].GetComponent<UIPanel>().depth);
		Assert.False(buttons[0].GetComponent<UIButton>().isEnabled);

		popup.OnBtnClickNext();
		Host.Frame();
		Assert.Contains("\"2/2\"\n\"Finish a zone's campaign to open the next zone.\"", Shown());
		// Moving on removes the panel that was added and enables the previous button again before
		// the next object is lifted.
		Assert.Null(buttons[0].GetComponent<UIPanel>());
		Assert.True(buttons[0].GetComponent<UIButton>().isEnabled);
		Assert.NotNull(buttons[1].GetComponent<DepthSkipLayer>());

		popup.OnBtnClickNext();
		Host.Frame();
		// After the last step the popup is destroyed and the tutorial is saved as finished.
		Assert.True(popup == null);
		Assert.Null(buttons[1].GetComponent<UIPanel>());
		Assert.True(TutorialManager.IsTutorialFinished("tutorial_global_map_ui"));
	}

	[Fact]
	public void UITutorialSkipEndsItDoneAndAShownAgainLayerReturnsTheLiftedObject()
	{
		StartAndLoad();
		List<GameObject> buttons = Buttons("btnBattles", "btnMoney");
		UIPanel own = buttons[1].AddComponent<UIPanel>();
		ShowLayer("tutorial_base_ui", buttons);
		// Showing the same id again with only the second button returns the first one, no longer
		// lifted, and restarts the count at 1/1.
		ShowLayer("tutorial_base_ui", new List<GameObject> { buttons[1] });
		Assert.Null(buttons[0].GetComponent<UIPanel>());
		Assert.True(buttons[0].GetComponent<UIButton>().isEnabled);
		Assert.Contains("\"1/1\"", Shown());

		UnityEngine.Object.FindObjectOfType<UITutorialMenu>().OnBtnClickSkip();
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType<UITutorialMenu>());
		Assert.True(buttons[1].GetComponent<UIButton>().isEnabled);
		// The button's own UIPanel is kept, not removed, when the tutorial ends.
		Assert.Same(own, buttons[1].GetComponent<UIPanel>());
		Assert.True(TutorialManager.IsTutorialFinished("tutorial_base_ui"));

		// A finished tutorial shows no popup when its layer appears again.
		ShowLayer("tutorial_base_ui", buttons);
		Assert.Null(UnityEngine.Object.FindObjectOfType<UITutorialMenu>());
	}

	[Fact]
	public void UITutorialStartsOnlyForKnownIdsBetweenZone1AndTheFirstMissionOfZone2()
	{
		StartAndLoad();
		// None of the three cases shows a popup: an id the UI tutorial doesn't start, and two
		// campaign values for which it isn't offered.
		ShowLayer("tutorial_hangar_ui", Buttons("btnHangar"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<UITutorialMenu>());

		Query.instance.CurrentUser.campaign = new[] { 3, 1 };
		ShowLayer("tutorial_base_ui", Buttons("btnBase"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<UITutorialMenu>());

		Query.instance.CurrentUser.campaign = new[] { 2 };
		ShowLayer("tutorial_global_map_ui", Buttons("btnZone"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<UITutorialMenu>());
	}

	[Fact]
	public void AnAllyOrEnemyResumeZoneResumesTheScenarioWithoutATutorialRunner()
	{
		TriggerScenario scenario = new GameObject("scenario").AddComponent<TriggerScenario>();
		foreach (TriggerClass.Side side in new[] { TriggerClass.Side.Ally, TriggerClass.Side.Enemy })
		{
			TriggerZone zone = new GameObject("zone").AddComponent<TriggerZone>();
			zone.eventType = TriggerClass.EventType.ResumeScenario;
			zone.onContact = side;
			zone.time = 0;
			// Adding the side gives each pass a different expected task, so a nextTask left over
			// from the first pass can't satisfy the second.
			zone.taskID = 5 + (int)side;
			// The Ally zone is fired with a unit in contact, the Enemy zone with none.
			if (side == TriggerClass.Side.Ally)
				zone.Execute(new GameObject("unit").AddComponent<UnitTower>());
			else
				zone.Execute();
			Assert.Equal(zone.taskID, scenario.nextTask);
		}
	}

	[Fact]
	public void ElementHighlightInitSizesToTheElementBlocksClicksAsContinueAndPulses()
	{
		Menu();
		BehaviorTree tree = Tree(new Hold());
		GameObject element = Element("Base_BtnBuild", new Vector3(100f, 40f, 0f));
		ElementHighlightInit highlight = NGUITools.AddChild(element, Resources.Load<GameObject>("GUI/Tutorial/Highlight")).GetComponent<ElementHighlightInit>();
		// With the 100 by 40 collider, the border's x and z add 20 to the width and its y and w
		// add 10 to the height, giving 120 by 50.
		highlight.sprite.border = new Vector4(10f, 5f, 10f, 5f);
		highlight.SetData(true);

		Assert.Equal(120, highlight.sprite.width);
		Assert.Equal(50, highlight.sprite.height);
		Assert.Equal(752, highlight.panel.depth);
		// With SetData(true), a click on the blocker sets the current tree's Continue variable.
		Host.Click(highlight.clickBlocker.gameObject);
		Assert.Equal(true, tree.GetVariable("Continue").GetValue());

		Host.Frames(3);
		// The alpha pulses between 0 and 1 at three times the rate of unscaled time; it is checked
		// to three decimals.
		Assert.Equal(Mathf.PingPong(Time.unscaledTime * 3f, 1f), highlight.sprite.alpha, 3);

		// SetData(false) turns the blocker's collider off. Under root, which has no collider,
		// SetData() falls back to a width of 5000.
		highlight.SetData(false);
		Assert.False(highlight.clickBlocker.GetComponent<BoxCollider>().enabled);
		highlight.transform.parent = root.transform;
		highlight.SetData();
		Assert.Equal(5000, highlight.sprite.width);
	}

	[Fact]
	public void AirStrikeClickRemovesTheHighlightAndMarksTheTree()
	{
		Scenario_c01_m03 scenario = new GameObject("c01_m03").AddComponent<Scenario_c01_m03>();
		BehaviorTree tree = Tree(new Hold());
		tree.transform.parent = scenario.transform;
		// Registered first, so the click handler has a SharedBool to set to true.
		tree.SetVariable(Scenario_c01_m03.AIRSTRIKE_SELECTED, new SharedBool());
		GameObject highlight = NGUITools.AddChild(Element("powerUp_2"), Resources.Load<GameObject>("GUI/Tutorial/Highlight"));

		// The click destroys the highlight under the powerUp_2 element by the next frame.
		scenario.onAirStrikePowerUpClick();
		Host.Frame();

		Assert.True(highlight == null);
		Assert.Equal(true, tree.GetVariable("AirStrikeSelected").GetValue());
	}

	[Fact]
	public void CursorPlayTapShowsAndAnimatesTheTapAndDisablingResetsIt()
	{
		GameObject cursor = UnityEngine.Object.Instantiate(Resources.Load("Effects/CursorAnimate")) as GameObject;
		MeshRenderer arrow = cursor.GetComponentInChildren<MeshRenderer>(true);
		CursorAnimate tap = cursor.GetComponent<CursorAnimate>();
		// The prefab starts inactive.
		Assert.False(cursor.activeSelf);

		tap.PlayTap();
		Assert.True(cursor.activeSelf);
		Assert.True(arrow.enabled);
		Assert.Equal("Stand", cursor.animation.playing);
		// PlayTap activates the cursor, shows the arrow and plays Stand at half speed. The arrow's
		// texture offset moves up within 0.3 seconds, and the arrow is hidden by 0.7 seconds.
		Assert.Equal(0.5f, cursor.animation["Stand"].speed);
		Host.Seconds(0.3f);
		Assert.True(arrow.material.GetTextureOffset("_MainTex").y > 0.2f);
		Host.Seconds(0.4f);
		Assert.False(arrow.enabled);

		tap.PlayTap();
		// Switching the object off and on during a tap resets it, so the arrow stays hidden.
		cursor.SetActive(false);
		cursor.SetActive(true);
		Host.Frame();
		Assert.False(arrow.enabled);
	}
}
