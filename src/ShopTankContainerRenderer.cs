/*
 * Drives the shop's tank detail panel. SetData takes a unit and fills the name, description,
 * nation flag, four stat bars, the stats tab, the model preview and the buy button. The button's
 * price, colours and enabled state depend on premium level, any active user action for the tank,
 * the user's level, and whether a hangar slot already holds this unit. The tab field remembers
 * Details or Summary across calls; Show and Reset clear it, so the next SetData opens on Summary.
 * On enable, the description scroll view is reset at once and again a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

public class ShopTankContainerRenderer : MonoBehaviour
{
	/// <summary>
	/// None means no tab has been chosen yet; SetData treats it like Summury.
	/// </summary>
	private enum Tab
	{
		None,
		Details,
		Summury
	}

	public UISprite topLine;

	public UILabel labelName;

	public ButtonWithCost buttonBuy;

	public UISprite buttonBuyFrame;

	public UILabel labelFlagName;

	public UISprite iconSmallFlag;

	public UITexture iconBackgroundFlag;

	public UIScrollView textScrollView;

	public UILabel labelDescription;

	public ShopStats tankStats;

	public GameObject tankSummary;

	public ModelPreview modelPreview;

	public UITexture preview;

	public Color defaultTankColor;

	public Color defaultHoverTankColor;

	public Color defaultPressTankColor;

	public Color premiumTankColor;

	public Color premiumHoverTankColor;

	public Color premiumPressTankColor;

	public ProgressBar progressBarAttack;

	public ProgressBar progressBarDefense;

	public ProgressBar progressBarAiming;

	public ProgressBar progressDriving;

	public UILabel labelPower;

	public UISprite backgroundDetails;

	public UISprite backgroundSummary;

	public UILabel labelDetails;

	public UILabel labelSummary;

	public Color labelDetailsSummaryActiveColor;

	public Color labelDetailsSummaryDefaultColor;

	public GameObject specialOfferContainer;

	public UITimeControl discountTime;

	public UIScrollBar scrollBarDescriptionNotAvailable;

	public UIScrollView scrollViewDescriptionNotAvailable;

	public Color colorTopLineDefault;

	public Color colorTopLinePremium;

	public GameObject glowAnim;

	private Tab tab;

	private void OnEnable()
	{
		scrollViewDescriptionNotAvailable.ResetPosition();
		StartCoroutine(UpdateScrolls());
	}

	public void Show(bool show)
	{
		base.gameObject.SetActive(show);
		tab = Tab.None;
	}

	public void SetData(DefaultUnit tank)
	{
		// A null tank leaves the panel and the tab unchanged.
		if (tank == null)
		{
			return;
		}
		// The tab switch runs first, so a tab the user picked is kept while the panel is refilled
		// for another tank.
		switch (tab)
		{
		case Tab.Details:
			ShowDetails();
			break;
		case Tab.Summury:
			ShowSummary();
			break;
		default:
			ShowSummary();
			break;
		}
		// Premium values of 1 or below count as regular; only values above 1 get the premium line,
		// name and button colours.
		topLine.color = ((tank.premium <= 1) ? colorTopLineDefault : colorTopLinePremium);
		ShellShop defaultShellShop = Query.instance.GetDefaultShell(tank);
		labelName.text = Localization.Get(tank.GetLocaleName());
		labelDescription.text = Localization.Get(tank.GetLocaleName() + ".DESCR");
		labelName.color = buttonBuyFrame.color = (tank.premium <= 1) ? defaultTankColor : premiumTankColor;
		double attackStat = TankStats.GetAttackStat(tank, defaultShellShop);
		double defenceStat = TankStats.GetDefenceStat(tank);
		double aimingStat = TankStats.GetAimingStat(tank);
		double manevStat = TankStats.GetManevStat(tank);
		// Each bar receives a tenth of the stat as its first argument, with the raw stat
		// alongside, so a stat of 7.5 passes 0.75.
		progressBarAttack.UpdateProgress((float)attackStat * 0.1f, attackStat);
		progressBarDefense.UpdateProgress((float)defenceStat * 0.1f, defenceStat);
		progressBarAiming.UpdateProgress((float)aimingStat * 0.1f, aimingStat);
		progressDriving.UpdateProgress((float)manevStat * 0.1f, manevStat);
		labelPower.text = tank.cost.ToString();
		labelFlagName.text = Localization.Get($"flag.{tank.unit_side}");
		iconSmallFlag.spriteName = UnitSideIcon.GetSideFlag(tank.unit_side);
		iconBackgroundFlag.mainTexture = DLCManager.GetData<Texture>(UnitSideIcon.GetBackgroundSideFlag(tank.unit_side));
		tankStats.SetUnit(tank);
		modelPreview.Show(tank);
		buttonBuy.Gold = tank.premium > 1;
		// An active user action for this tank replaces the listed price with the action's price
		// computed from money or gold. It also turns on the special offer container and the
		// countdown.
		UserAction userActionByItem = Query.instance.GetUserActionByItem(ItemType.Tank, tank.id);
		if (userActionByItem != null)
		{
			buttonBuy.Cost = string.Concat(string.Empty, (tank.premium <= 1) ? userActionByItem.GetPrice(tank.money) : userActionByItem.GetPrice(tank.gold));
		}
		else
		{
			buttonBuy.Cost = string.Concat(string.Empty, (tank.premium <= 1) ? tank.money : tank.gold);
		}
		specialOfferContainer.SetActive(userActionByItem != null);
		glowAnim.SetActive(tank.premium > 1);
		User currentUser = Query.instance.CurrentUser;
		List<HangarSlot> hangarSlots = Query.instance.GetHangarSlots();
		// The tank counts as owned when any hangar slot holds a tank whose unit is this same
		// object, compared by reference.
		bool isInHangar = (from s in hangarSlots
			where s.tank != null && s.tank.unit == tank
			select s).Any();
		// Buying needs a logged-in user, at or above the tank's minimum level, who does not
		// already have it in the hangar.
		bool canBuy = currentUser != null && tank.min_level <= currentUser.level && !isInHangar;
		if (!canBuy)
		{
			// A blocked button takes the UIButton's disabled colour as its default, widget and
			// frame colour, overriding the name-based frame colour set above.
			UIWidget buyWidget = buttonBuy.GetComponent<UIWidget>();
			Color disabledColor = buttonBuy.GetComponent<UIButton>().disabledColor;
			buttonBuy.GetComponent<UIButton>().defaultColor = disabledColor;
			buyWidget.color = disabledColor;
			buttonBuyFrame.color = buttonBuy.GetComponent<UIButton>().disabledColor;
		}
		else if (tank.premium > 1)
		{
			buttonBuyFrame.color = buttonBuy.GetComponent<UIWidget>().color = buttonBuy.GetComponent<UIButton>().defaultColor = premiumTankColor;
			buttonBuy.GetComponent<UIButton>().hover = premiumHoverTankColor;
			buttonBuy.GetComponent<UIButton>().pressed = premiumPressTankColor;
		}
		else
		{
			buttonBuyFrame.color = buttonBuy.GetComponent<UIWidget>().color = buttonBuy.GetComponent<UIButton>().defaultColor = defaultTankColor;
			buttonBuy.GetComponent<UIButton>().hover = defaultHoverTankColor;
			buttonBuy.GetComponent<UIButton>().pressed = defaultPressTankColor;
		}
		buttonBuy.isEnabled = canBuy;
		textScrollView.ResetPosition();
		if (userActionByItem != null)
		{
			// The countdown gets the action's end time converted from server to local time;
			// without an action it is not touched here.
			discountTime.Show(true, Query.ServerTimeToLocal(userActionByItem.endTime));
		}
	}

	public void Reset()
	{
		tab = Tab.None;
	}

	public void OnBtnClickShowDetails()
	{
		Debug.Log("OnBtnClickShowDetails!");
		ShowDetails();
	}

	public void OnBtnClickShowSummary()
	{
		Debug.Log("OnBtnClickShowSummary!");
		ShowSummary();
	}

	/// <summary>
	/// Details and Summary exclude each other: each shows its own content and background, hides the
	/// other's, and swaps the two label colours.
	/// </summary>
	private void ShowDetails()
	{
		tab = Tab.Details;
		tankStats.gameObject.SetActive(true);
		backgroundDetails.gameObject.SetActive(true);
		tankSummary.SetActive(false);
		backgroundSummary.gameObject.SetActive(false);
		labelDetails.color = labelDetailsSummaryActiveColor;
		labelSummary.color = labelDetailsSummaryDefaultColor;
	}

	private void ShowSummary()
	{
		tab = Tab.Summury;
		tankStats.gameObject.SetActive(false);
		backgroundDetails.gameObject.SetActive(false);
		tankSummary.SetActive(true);
		backgroundSummary.gameObject.SetActive(true);
		labelDetails.color = labelDetailsSummaryDefaultColor;
		labelSummary.color = labelDetailsSummaryActiveColor;
	}

	/// <summary>
	/// Yields one frame, then resets the scroll view a second time after the immediate reset in
	/// OnEnable.
	/// </summary>
	private IEnumerator UpdateScrolls()
	{
		yield return null;
		scrollViewDescriptionNotAvailable.ResetPosition();
	}
}
