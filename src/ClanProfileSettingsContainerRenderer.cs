/*
 * Donation panel that lists fixed amounts for gold or money, chosen by two filter buttons. Every
 * row reports its click to OnBtnClickInvest. On success the user's money or gold goes down, the
 * clan treasury grows at the matching conversion rate, and the label and money listeners update.
 * Show always opens on gold.
 */
using UnityEngine;

public class ClanProfileSettingsContainerRenderer : MonoBehaviour
{
	public GameObject clanInvestPrefab;

	public UIGrid gridClanInvest;

	public UIScrollView scrollViewClanInvest;

	public UIToggle goldButton;

	public UIToggle moneyButton;

	public UILabel labelClanTreasery;

	/// <summary>
	/// Amounts offered per currency, one row each.
	/// </summary>
	private static int[] MONEY_CONVERT_VALUES = new int[4] { 1000, 5000, 10000, 50000 };

	private static int[] GOLD_CONVERT_VALUES = new int[4] { 100, 500, 1000, 5000 };

	public void Show(bool show)
	{
		base.gameObject.SetActive(show);

		if (!show) {
            return;
        }
		// Gold is selected both as filter and toggle state, so the buttons match the rows built
		// below.
		goldButton.GetComponent<FilterButton>().Select(true);
		moneyButton.GetComponent<FilterButton>().Select(false);
		goldButton.value = true;
		SetData(true);
	}

	private void SetData(bool isGold = false)
	{
		UIUtility.ClearUIGridOrTable(gridClanInvest.transform);
		int[] options = ((!isGold) ? MONEY_CONVERT_VALUES : GOLD_CONVERT_VALUES);
		foreach (int optionValue in options)
		{
			GameObject row = NGUITools.AddChild(gridClanInvest.gameObject, clanInvestPrefab);
			row.GetComponent<ClanProfileClanSettingsRenderer>().SetData(optionValue, isGold, OnBtnClickInvest);
		}
		// The scroll resets after the grid repositions, so it fits the new rows.
		gridClanInvest.onReposition = new UIGrid.OnReposition(scrollViewClanInvest.ResetPosition);
		gridClanInvest.Reposition();
	}

	public void OnBtnClickInvest(int amount, bool isGold)
	{
		ActionScreen.Show(Localization.Get("WAIT"));
		Clan clan = Query.instance.clan;
		// Exactly one of money or gold is nonzero; both conversion lines run, one of them adding
		// zero.
		int money = ((!isGold) ? amount : 0);
		int gold = ((!isGold) ? 0 : amount);
        ClanService.Instance.AddClanTreasury(money, gold, null, delegate
		{
			// Local balances change only after the server confirms the donation.
			Query.instance.CurrentUser.SpendMoney(money);
			Query.instance.CurrentUser.gold -= gold;
			clan.treasury += Settings.Get<JSONObject>(Def.ClanConvertMoneyToTreasury).n * (double)money;
			clan.treasury += Settings.Get<JSONObject>(Def.ClanConvertGoldToTreasury).n * (double)gold;
			labelClanTreasery.text = string.Empty + clan.treasury;
			Query.instance.MoneyChanged();
			ActionScreen.Hide();
			FastPopup.Show(Localization.Get("clanProfileMenu.donationMade"), string.Empty, null, null, null, 0.5f);
		}, delegate(RequestResult error)
		{
			OnRequestError(error, null);
		}, delegate(string failMessage)
		{
			OnRequestFail(failMessage, null);
		});
	}

	private static void OnRequestError(RequestResult requestResult, UILoadingBlock uiLoadingBlock)
	{
		// Hides the wait screen and shows the localized error.
		ActionScreen.Hide();
		WarningMenu.Show(Localization.Get(requestResult.ErrorKey), string.Empty, "Ok");
	}

	private static void OnRequestFail(string failMessage, UILoadingBlock uiLoadingBlock)
	{
		ActionScreen.Hide();
		WarningMenu.Show(Localization.Get(failMessage), string.Empty, "Ok");
	}

	public void OnGoldBtnClick()
	{
		SetData(true);
	}

	public void OnMoneyBtnClick()
	{
		SetData();
	}
}
