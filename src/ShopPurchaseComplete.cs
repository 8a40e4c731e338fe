using Tanks;
using UnityEngine;

/// <summary>
/// Shows what the player got: a tank or a crew with its tier, under a title.
/// </summary>
public class ShopPurchaseComplete : UIMenu
{
	public UILabel labelTitle;
	public UILabel labelName;
	public UILabel labelTier;
	public UITexture tankIcon;
	public UISprite crewIcon;

	private static ShopPurchaseComplete Create(string title, string name, int tier)
	{
		ShopPurchaseComplete instance = Create<UIRoot, ShopPurchaseComplete>("GUI/popups/shop/ShopPurchaseComplete", Vector4.zero, true).GetComponent<ShopPurchaseComplete>();
		instance.labelTitle.text = title;
		instance.labelName.text = name;
		instance.labelTier.text = Heap.romanTierSymbols[tier];
		instance.Init();
		return instance;
	}

	public static void ShowTank(HangarUnit unit, string title)
	{
		ShopPurchaseComplete instance = Create(title, unit.GetName(), unit.unit.tier);
		instance.crewIcon.gameObject.SetActive(false);
		instance.tankIcon.mainTexture = DLCManager.GetData<Texture>(unit.unit.GetIcon());
	}

	public static void ShowCrew(UserCrew crew, string title)
	{
		ShopPurchaseComplete instance = Create(title, Localization.Get(crew.name), crew.tier);
		instance.tankIcon.gameObject.SetActive(false);
		instance.crewIcon.spriteName = crew.name;
	}

	public void OnBtnClickOk()
	{
		Close();
	}
}
