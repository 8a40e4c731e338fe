/*
 * Popup that shows the gold price of an extra opponent scan, read from settings. Confirming asks
 * FightService for a scan. On success it passes the result to the caller's callback and closes; on
 * failure it shows a localized warning and stays open.
 */
using UnityEngine;
using System;

public class RatingRescanForGoldPopup : UIMenu
{
	public UILabel costLabel;
	
	private int rescanCost;
	private Action<BattleRequestResult> callback;
	 
    public static void Show(Action<BattleRequestResult> callback)
    {
        var go = Create<UIRoot, RatingRescanForGoldPopup>("GUI/rating/RatingRescanForGoldPopup", Vector4.zero);
        var instance = go.GetComponent<RatingRescanForGoldPopup>();
        instance.Init(() => {
            instance.SetData(callback);
        });
    }
 	
	public void SetData(Action<BattleRequestResult> callback)
	{
		this.callback = callback;
		this.rescanCost = (int)Settings.Get<JSONObject>(Def.BattleScanAttemptsCost).n;
		costLabel.text = rescanCost.ToString();
	}
	
    public void OnButtonClick()
    {
		FightService.Instance.ScanForBattleOpponents(null, OnSuccess, OnError);
    }

    void OnError(RequestResult rr)
    {
		WarningMenu.Show(Localization.Get(rr.ErrorKey), string.Empty, "Ok", null);
    }

    void OnSuccess(BattleRequestResult rr)
    {
		if(callback != null)
			callback(rr);
		
        Close();
    }
}
