/*
 * Exercises the game's popup menus end to end: each test creates or shows a menu under the root
 * from the GameTest base, advances simulated frames or seconds through Host, then checks the text
 * returned by Shown() and presses buttons with Click. Several menus defer setup and destruction to
 * the next frame, so tests call Host.Frame() after showing and after closing, before asserting.
 * Quoted strings in the assertions match whole labels, while bare strings only need to appear
 * anywhere.
 */
using UnityEngine;
using Xunit;

public class UserInterfaceTests : GameTest
{
	/// <summary>
	/// xUnit builds a fresh class instance for each test, so every test gets its own root to
	/// compare parents and anchors against.
	/// </summary>
	private readonly GameObject root = Root();

	[Fact]
	public void CreatePutsTheMenuUnderTheRootAnchoredByItsOffset()
	{
		// The assertions below expect the fourth offset component, -20, to land on the top
		// anchor's absolute value, and the anchors to target the root.
		GameObject go = UIMenu.Create<UIRoot, WarningMenu>("GUI/popups/WarningMenu", new Vector4(10, 20, -10, -20));

		Assert.Same(root.transform, go.transform.parent);
		Assert.NotNull(go.GetComponent<WarningMenu>());
		UIWidget widget = go.GetComponent<UIWidget>();
		Assert.Same(root.transform, widget.leftAnchor.target);
		Assert.Equal(-20, widget.topAnchor.absolute);
	}

	[Fact]
	public void InitRunsTheSetUpOnTheMenusFirstFrame()
	{
		Message menu = UIMenu.Create<UIRoot, Message>("GUI/popups/Message").GetComponent<Message>();
		int runs = 0;

		menu.Init(() => runs++);
		// Still zero here because Init only queues the callback; it runs once the menu's first
		// frame is processed.
		Assert.Equal(0, runs);
		Host.Frame();

		Assert.Equal(1, runs);
	}

	[Fact]
	public void CloseHidesAtOnceAndDestroysAtTheEndOfTheFrame()
	{
		GameObject go = UIMenu.Create<UIRoot, Message>("GUI/popups/Message");

		go.GetComponent<Message>().Close();
		// Unity overloads == so a destroyed object compares equal to null; hidden but not null
		// proves destruction waits for the frame to end.
		Assert.False(go.activeSelf);
		Assert.True(go != null);
		Host.Frame();

		Assert.True(go == null);
	}

	[Fact]
	public void MessageShowsTextAndHeaderAndItsButtonRunsTheCallbackAndCloses()
	{
		bool clicked = false;
		Message.Show("Not enough money", "Bank", true, true, () => clicked = true);
		Host.Frame();
		Assert.Contains("\"Not enough money\"", Shown());
		Assert.Contains("\"Bank\"", Shown());

		Click("button");

		Assert.True(clicked);
		Assert.DoesNotContain("Not enough money", Shown());
	}

	[Fact]
	public void MessageHideRemovesIt()
	{
		Message.Show("Please wait...");
		Host.Frame();
		Assert.Contains("Please wait...", Shown());

		Message.Hide();
		Host.Frame();
		// A second Hide with no open message must not throw.
		Message.Hide();

		Assert.DoesNotContain("Please wait...", Shown());
		Assert.Null(Message.instance);
	}

	[Fact]
	public void WarningMenuWithoutTitleShowsTheLocalisedActionAndOkRunsOnCloseAndCloses()
	{
		bool closed = false;
		// An empty title makes the menu use its localised default heading, expected here as
		// Attention.
		WarningMenu.Show("Storage is full", string.Empty, "Ok", () => closed = true);
		Host.Frame();
		Assert.Contains("\"Attention\"", Shown());
		Assert.Contains("\"Storage is full\"", Shown());

		Click("Ok");

		Assert.True(closed);
		Assert.DoesNotContain("Storage is full", Shown());
	}

	[Theory]
	[InlineData("btnOKText", true)]
	[InlineData("btnCancelText", false)]
	public void AwaitingConfirmPassesTheAnswerAndCloses(string button, bool answer)
	{
		bool? agreed = null;
		// The arguments are localisation keys; the assertions check translated text, not the keys.
		AwaitingConfirm.Show(a => agreed = a, "networkAwaiting.titleAwaitingConfirm", "networkAwaiting.changeSquad",
			"networkAwaiting.continueSearch", "crossroads_01", "networkAwaiting.upperTextAwaitingConfirm", "networkAwaiting.bottomTextAwaitingConfirm");
		Host.Frame();
		Assert.Contains("\"No opponents found\"", Shown());
		Assert.Contains("\"Keep searching\"", Shown());

		Click(button);

		Assert.Equal(answer, agreed);
		Assert.DoesNotContain("No opponents found", Shown());
	}

	[Theory]
	[InlineData("Yes", "yes")]
	[InlineData("No", "no")]
	public void DialogScreenRunsTheAnsweredCallbackAndCloses(string button, string answer)
	{
		string answered = null;
		DialogScreen.Show("Sell the tank?", "Attention", () => answered = "yes", () => answered = "no");
		Host.Frame();
		Assert.Contains("\"Sell the tank?\"", Shown());

		Click(button);

		Assert.Equal(answer, answered);
		Assert.DoesNotContain("Sell the tank?", Shown());
	}

	[Fact]
	public void DialogScreenShowInfoHasOneButtonRunningItsCallback()
	{
		bool closed = false;
		DialogScreen.ShowInfo("Connection lost", string.Empty, "OK", () => closed = true);
		Host.Frame();
		// ShowInfo puts its single button on the Yes label and leaves no No label.
		Assert.Contains("[button labelYes] \"OK\"", Shown());
		Assert.DoesNotContain("labelNo", Shown());

		Click("OK");

		Assert.True(closed);
		Assert.DoesNotContain("Connection lost", Shown());
	}

	[Fact]
	public void ActionScreenIsOneOverlayUntilHidden()
	{
		ActionScreen.Show("Please wait...");
		// The second Show must reuse the existing overlay and replace its texts, so exactly one
		// ActionScreen exists.
		ActionScreen.Show("Selling", "Storage");
		Host.Frame();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ActionScreen>());
		Assert.Contains("\"Storage\"", Shown());
		Assert.Contains("\"Selling\"", Shown());

		ActionScreen.Hide();
		Host.Frame();
		ActionScreen.Hide();

		Assert.DoesNotContain("Selling", Shown());
	}

	[Fact]
	public void FastPopupClosesItselfAfterItsTime()
	{
		bool closed = false;
		FastPopup.Show("Sold", string.Empty, null, null, () => closed = true, 0.5f);
		// 0.3 s is under the 0.5 s lifetime; the next 0.4 s brings the total to 0.7 s, past it, so
		// the popup closes and its callback fires.
		Host.Seconds(0.3f);
		Assert.Contains("\"Sold\"", Shown());
		Assert.False(closed);

		Host.Seconds(0.4f);

		Assert.True(closed);
		Assert.DoesNotContain("Sold", Shown());
	}

	[Fact]
	public void HintMenuShowsAtItsAnchorUntilClosed()
	{
		GameObject anchor = new GameObject("anchor");
		anchor.transform.parent = root.transform;
		anchor.transform.localPosition = new Vector3(40, 25, 0);

		HintMenu hint = HintMenu.Show(anchor, "Storage", "Keeps your money");
		// Five seconds pass to show that a hint without a lifetime stays open and follows its
		// anchor.
		Host.Seconds(5f);
		Assert.Equal(anchor.transform.position, hint.transform.position);
		Assert.Contains("\"Keeps your money\"", Shown());

		hint.Close();
		Host.Frame();

		Assert.DoesNotContain("Keeps your money", Shown());
	}

	[Fact]
	public void HintMenuWithSecondsClosesItself()
	{
		// With a 2 s lifetime the hint is still shown at 1.5 s and gone by 2.5 s.
		HintMenu.Show(root, "Armor plate", "Needed to evolve", null, 2f, 260);
		Host.Seconds(1.5f);
		Assert.Contains("\"Needed to evolve\"", Shown());

		Host.Seconds(1f);

		Assert.DoesNotContain("Needed to evolve", Shown());
	}

	[Fact]
	public void TopMenuFlagsSetItsParts()
	{
		UIMenu.Create<UIRoot, TopMenu>("GUI/TopMenu");
		TopMenu top = UnityEngine.Object.FindObjectOfType(typeof(TopMenu)) as TopMenu;
		Assert.DoesNotContain("(money)", Shown());

		// Judging by these assertions, the first flag toggles the cancel-fight button and the
		// third the money counters; each call resets parts not turned on.
		top.Show(false, false, true, true);
		Assert.Contains("(money)", Shown());
		Assert.Contains("(gold)", Shown());
		Assert.DoesNotContain("btnCancelFight", Shown());

		top.Show(true, false, true, true);
		Assert.Contains("[button btnCancelFight]", Shown());

		top.Show(false, false, false);
		Assert.DoesNotContain("(money)", Shown());
		Assert.DoesNotContain("btnCancelFight", Shown());
	}
}
