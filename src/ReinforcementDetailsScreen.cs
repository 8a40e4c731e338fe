/*
 * Shows the contents of a reinforcement box: a selectable list of possible tanks with their
 * chances, a 3D preview and stats for the selected tank, and a buy or use button. Show stores the
 * box and the buy callback, then inside Init it fills the list and picks the buttons based on the
 * user's pending orders for that box. SetData builds one ReinforcementChanceListItem per item and
 * selects the first. Row toggles then call SelectedItemChanged, which rebuilds the previewed unit
 * and its stats.
 */
using System;
using Tanks;
using UnityEngine;

public class ReinforcementDetailsScreen : UIMenu
{
	public UIGrid itemGrid;

	public UIScrollView scrollView;

	public ShopStats tankStats;

	public UILabel buttonCostLabel;

	public UIButton goldButton;

	public UIButton orderButton;

	public UIButton normalButton;

	public UIPanel tankRendererContainer;

	public UILabel buyLabel;

	public UILabel costLabel;

	public UILabel reinforcementCountLabel;

	private Action onBuy;

	private BlindBuyItem selectedItem;

	private BlindBuy bb;

	private HangarTankRenderer tankRenderer;

	public void Awake()
	{
		GameObject prefab = Resources.Load("GUI/popups/hangar/HangarTankRenderer") as GameObject;
		GameObject go = NGUITools.AddChild(tankRendererContainer.gameObject, prefab);
		tankRenderer = go.GetComponent<HangarTankRenderer>();
		// The preview is made non-interactive by disabling its collider, click and drag-scroll
		// components.
		tankRenderer.GetComponent<BoxCollider>().enabled = false;
		tankRenderer.GetComponent<ClickPlayer>().enabled = false;
		tankRenderer.GetComponent<UIDragScrollView>().enabled = false;
	}

	public static void Show(BlindBuy bb, Action onBuy = null)
	{
		GameObject menu = UIMenu.Create<UIRoot, ReinforcementDetailsScreen>("GUI/popups/shop/blind buy/ReinforcementDetailsScreen");
		ReinforcementDetailsScreen instance = menu.GetComponent<ReinforcementDetailsScreen>();
		instance.bb = bb;
		instance.onBuy = onBuy;
		instance.Init(delegate
		{
			instance.SetData(bb);
			int blindBuyOrdersCount = Query.instance.GetBlindBuyOrdersCount(bb.ident);
			// Pending orders for this box replace both purchase buttons with the use button.
			bool hasOrders = blindBuyOrdersCount > 0;
			instance.goldButton.gameObject.SetActive(!hasOrders && bb.gold > 0);
			instance.normalButton.gameObject.SetActive(!hasOrders && bb.money > 0);
			instance.orderButton.gameObject.SetActive(hasOrders);
			// With orders the cost shows 1. Otherwise it shows gold if gold is above zero, or
			// money if not; for example, gold 0 and money 500 shows 500.
			instance.costLabel.text = (hasOrders ? "1" : ((bb.gold <= 0) ? bb.money.ToString() : bb.gold.ToString()));
			instance.buyLabel.text = (!hasOrders ? Localization.Get("BUY") : Localization.Get("USE"));
			instance.reinforcementCountLabel.text = string.Format(Localization.Get("reinforcementPopup.reinforcementsCount"), blindBuyOrdersCount);
			instance.reinforcementCountLabel.gameObject.SetActive(hasOrders);
		});
	}

	private void SetData(BlindBuy bb)
	{
		selectedItem = null;
		// Rows from any earlier call are cleared and the selection is reset before the list is
		// rebuilt.
		this.itemGrid.transform.ClearUIGridOrTable();
		if (bb != null)
		{
			foreach (BlindBuyItem item in bb.items)
			{
				GameObject row = NGUITools.AddChild(this.itemGrid.gameObject, Resources.Load("GUI/popups/shop/blind buy/ReinforcementPopupChanceListItem") as GameObject);
				ReinforcementChanceListItem listItem = row.GetComponent<ReinforcementChanceListItem>();
				UIDragScrollView dragScrollView = row.GetComponent<UIDragScrollView>();
				// Bit 4 of the box mask decides whether rows show chances, and every row divides
				// by the box's total weight.
				listItem.SetData(item, bb.weight, SelectedItemChanged, (bb.mask & 4) > 0);
				dragScrollView.scrollView = scrollView;
				// The first row becomes the initial selection, and later rows stay unselected.
				if (selectedItem == null)
				{
					selectedItem = item;
					listItem.SetSelected(true);
				}
			}
			this.itemGrid.Reposition();
			scrollView.ResetPosition();
			// Called directly so the preview and stats show the first item without waiting for a
			// toggle event.
			SelectedItemChanged(selectedItem);
		}
	}

	private void SelectedItemChanged(BlindBuyItem item)
	{
		selectedItem = item;
		HangarUnit hangarUnit = new HangarUnit();
		hangarUnit.upgradesSet = item.upgrades;
		hangarUnit.unit = Query.instance.GetDefaultUnit(selectedItem.tank);
		// The previewed unit is built from defaults: a full ammo load and power set to the unit's
		// cost.
		hangarUnit.shell_num = hangarUnit.unit.ammoSize;
		hangarUnit.power = hangarUnit.unit.cost;
		tankRenderer.SetTank(hangarUnit, null);
		tankRenderer.crewStatusContainer.gameObject.SetActive(false);
		tankStats.SetUnit(hangarUnit.unit);
	}

	public void onBuyClick()
	{
		if (onBuy != null)
		{
			onBuy();
		}
		// Closes even when no buy callback was given.
		Close();
	}
}
