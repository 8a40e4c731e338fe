using System;
using UnityEngine;

/// <summary>
/// A next-tier offer in the evolve menu: a toggle of the offers' group that selects the tank.
/// </summary>
public class EvolveTankRenderer : MonoBehaviour
{
	public UITexture icon;
	public UILabel labelName;
	public UILabel labelType;
	public UILabel labelPower;
	public UISprite classIcon;
	public UISprite iconRecommended;
	public UISprite iconLack;
	public UISprite iconDiscount;
	public UISprite eliteGlow;

	private Action onSelect;

	void Awake()
	{
		GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChange));
	}

	/// <summary>
	/// hasRequirements false marks the parts as lacking; isElite and currentIsElite show the
	/// offer's class and the elite discount.
	/// </summary>
	public void SetData(Tanks.DefaultUnit unit, bool hasRequirements, bool isElite, bool currentIsElite, bool isRecommended, Action onSelect)
	{
		this.onSelect = onSelect;
		icon.mainTexture = DLCManager.GetData<Texture>(unit.GetIcon());
		labelName.text = Localization.Get(unit.GetLocaleName());
		labelType.text = unit.GetTankType();
		labelPower.text = string.Empty + unit.cost;
		classIcon.spriteName = EvolveMenu.ClassImages[unit.premium];
		eliteGlow.gameObject.SetActive(isElite);
		iconRecommended.gameObject.SetActive(isRecommended);
		iconLack.gameObject.SetActive(!hasRequirements);
		iconDiscount.gameObject.SetActive(currentIsElite);
	}

	void OnChange()
	{
		if (UIToggle.current.value && onSelect != null)
		{
			onSelect();
		}
	}
}
