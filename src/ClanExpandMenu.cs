/*
 * Popup that offers one more clan member place. Show stores the clan, members and callback and
 * hands SetData to Init, which shows the current place count, that count plus one, and the price.
 * Expanding calls the clan service; on success the shared clan in Query is charged and given the
 * place, the callback gets the new count, and the popup closes, while on error a warning is shown
 * and the popup stays open.
 */
using UnityEngine;

public class ClanExpandMenu : UIMenu
{
	public UILabel labelCurrentMaxCountMembers;

	public UILabel labelMaxExpandMembersCount;

	public UILabel labelPrice;

	private Clan clan;

	private ClanMember[] clanMembers;

	private System.Action<int> onExpand;

	public static void Show(Clan clan, ClanMember[] clanMembers, System.Action<int> onExpand)
	{
		GameObject menu = UIMenu.Create<UIRoot, ClanExpandMenu>("GUI/popups/clan/ClanExpandMenu");
		ClanExpandMenu instance = menu.GetComponent<ClanExpandMenu>();
		instance.onExpand = onExpand;
		instance.clan = clan;
		instance.clanMembers = clanMembers;
		instance.Init(instance.SetData);
	}

	private void SetData()
	{
		labelCurrentMaxCountMembers.text = string.Format(Localization.Get("clanExpandMenu.labelCurrentMaxCountMembers"), clan.places);
		labelMaxExpandMembersCount.text = string.Format(Localization.Get("clanExpandMenu.labelMaxExpandCountmembers"), clan.places + 1);
		// Price for the current place count, using the same formula the success handler charges.
		labelPrice.text = string.Empty + GetPrice(clan);
	}

	public void OnBtnClickClose()
	{
		Debug.Log("OnBtnClickClose!");
		Close();
	}

	public void OnBtnClickExpand()
	{
		Debug.Log("OnBtnClickExpand!");
		// The wait screen stays up until either callback hides it.
		ActionScreen.Show(Localization.Get("WAIT"));
		ClanService.Instance.BuyClanPlace(null, delegate
		{
			// The local clan is updated by hand after the server confirms. The price is taken
			// before places is incremented, so the treasury pays for the place just bought.
			Query.instance.clan.treasury -= GetPrice(clan);
			Query.instance.clan.places++;
			Query.instance.MoneyChanged();
			ActionScreen.Hide();
			if (onExpand != null)
			{
				onExpand(Query.instance.clan.places);
			}
			FastPopup.Show(Localization.Get("clanExpandMenu.expandClanSuccessfully"), string.Empty, null, null, null, 0.5f);
			Close();
		}, delegate(RequestResult error)
		{
			ActionScreen.Hide();
			WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok");
		}, null);
	}

	/// <summary>
	/// Static price plus the dynamic price for each place beyond 10, truncated to int; e.g. static
	/// 100, dynamic 20 and 13 places give 100 + 3 * 20 = 160, and 10 places or fewer pay the static
	/// price only.
	/// </summary>
	private int GetPrice(Clan clan)
	{
		double price = Settings.Get<JSONObject>(Def.ClanBuyPlaceStaticPrice).n;
		if (clan.places > 10)
		{
			price += (clan.places - 10.0) * Settings.Get<JSONObject>(Def.ClanBuyPlaceDynamicPrice).n;
		}
		return (int)price;
	}
}
