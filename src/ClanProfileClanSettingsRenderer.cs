/*
 * One donation row: it shows an amount, shows the button for its currency, and shows the treasury
 * amount from the matching conversion setting. A click hands the stored amount and currency to the
 * callback given in SetData.
 */
using UnityEngine;

public class ClanProfileClanSettingsRenderer : MonoBehaviour
{
    public UILabel labelMoneyToInvest;

    public UILabel labelGoldToInvest;

    public UILabel labelAmountToGet;

    public UIButton moneyButton;

    public UIButton goldButton;

    private int amount;

    private bool isGold;

    private System.Action<int, bool> onClickInvest;

    public void SetData(int optionValue, bool isGold, System.Action<int, bool> onClickInvest)
    {
        this.onClickInvest = onClickInvest;
        amount = optionValue;
        this.isGold = isGold;
        moneyButton.gameObject.SetActive(!isGold);
        goldButton.gameObject.SetActive(isGold);
        // Both labels get the same amount; only the button for the chosen currency is visible.
        labelGoldToInvest.text = labelMoneyToInvest.text = string.Empty + optionValue;
        // Rate times amount, e.g. a rate of 0.5 on 1000 shows 500.
        labelAmountToGet.text = string.Format("{0}", Settings.Get<JSONObject>(isGold ? Def.ClanConvertGoldToTreasury : Def.ClanConvertMoneyToTreasury).n * (double)optionValue);
    }

    /// <summary>
    /// Does nothing when no callback was given.
    /// </summary>
    public void OnBtnClickInvest()
    {
        if (onClickInvest != null)
        {
            onClickInvest(amount, isGold);
        }
    }
}
