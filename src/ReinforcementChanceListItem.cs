/*
 * Draws one candidate tank row in a reinforcement box list. SetData fills the flag, tier, type,
 * name key, upgrade level and drop chance from the unit's default data, and it keeps the item and
 * the click callback. NGUI toggle events then report the chosen item back to the owner through
 * OnToggle.
 */
using Tanks;
using UnityEngine;

public class ReinforcementChanceListItem : MonoBehaviour
{
	public Color normalColor;

	public Color premiumColor;

	public UISprite iconSprite;

	public UILabel tierLabel;

	public UILabel typeLabel;

	public UILabel nameLabel;

	public UILabel levelLabel;

	public UILabel chanceLabel;

	public UISprite background;

	public bool showChance;

	private System.Action<BlindBuyItem> onClick;

	private BlindBuyItem bbi;

	public void SetData(BlindBuyItem bbi, float totalWeight, System.Action<BlindBuyItem> onClick, bool inShowChance = true)
	{
		DefaultUnit defaultUnit = Query.instance.GetDefaultUnit(bbi.tank);
		// The premium colour is used only when the unit's premium value is above 1.
		background.color = ((defaultUnit.premium > 1) ? premiumColor : normalColor);
		iconSprite.spriteName = UnitSideIcon.GetSideFlag2(defaultUnit.unit_side);
		tierLabel.text = Heap.romanTierSymbols[defaultUnit.tier];
		typeLabel.text = defaultUnit.type.GetLabel();
		UILocalize localize = nameLabel.gameObject.GetComponent<UILocalize>();
		localize.key = defaultUnit.name;
		levelLabel.text = Localization.Get("LVL") + " " + bbi.GetUpgradesTotalCount();
		// The level label is hidden for items that have no upgrades.
		levelLabel.gameObject.SetActive(bbi.GetUpgradesTotalCount() > 0);
		showChance = inShowChance;
		// The chance is the item's share of the total weight, shown as a percentage with one
		// decimal place. For example, weight 3 out of a total of 40 shows "7.5%".
		chanceLabel.text = ((!showChance) ? string.Empty : (string.Format("{0:N1}", bbi.weight / totalWeight * 100f) + "%"));
		this.onClick = onClick;
		this.bbi = bbi;
	}

	public void OnToggle()
	{
		// The handler reacts only when the toggle turns on, so deselecting a row does not fire
		// onClick.
		if (UIToggle.current.value && this.onClick != null)
		{
			this.onClick(bbi);
		}
	}

	public void SetSelected(bool isSelected)
	{
		UIToggle toggle = base.gameObject.GetComponent<UIToggle>();
		if (toggle != null)
		{
			toggle.value = isSelected;
		}
	}
}
