/*
 * Shows a crew purchase offer popup with a recommendation image, and when the player accepts it
 * runs the given callback before closing.
 */
using System;
using UnityEngine;

public class ShopCrewOffer : UIMenu
{
	public UITexture icon;

	private Action onAgree;

	public static void Show(Action onAgree, Tanks.UnitSide side)
	{
		GameObject menu = Create<UIRoot, ShopCrewOffer>("GUI/popups/shop/CrewPurchaseOfferScreen", null);
		ShopCrewOffer offer = menu.GetComponent<ShopCrewOffer>();
		offer.onAgree = onAgree;
		offer.Init(offer.SetData);
	}

	private void SetData()
	{
		icon.mainTexture = DLCManager.GetData<Texture>("crew_recommend_01");
	}

	/// <summary>
	/// The callback is optional; the popup closes either way.
	/// </summary>
	public void OpenCrewShop()
	{
		if (onAgree != null)
		{
			onAgree();
		}
		Close();
	}
}
