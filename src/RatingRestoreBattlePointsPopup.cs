/*
 * Popup that offers to buy back battle attempts. It shows the remaining battles against the limit
 * and the price from settings, and on confirm calls FightService.BuyBattleAttempts. On success it
 * runs the caller's callback, so the opener can refresh its counts, and then closes. On error it
 * shows a localized warning and stays open.
 */
using UnityEngine;
using System;

public class RatingRestoreBattlePointsPopup : UIMenu
{
	public UILabel battlePointsLabel;
	public UILabel costLabel;
	
	private int maxBattles;
	private int resetCost;
	private Action callback;
	 
    public static void Show(Action callback)
    {
        var go = Create<UIRoot, RatingRestoreBattlePointsPopup>("GUI/rating/RatingRestoreBattlePointsPopup", Vector4.zero);
        var instance = go.GetComponent<RatingRestoreBattlePointsPopup>();
        instance.Init(() => {
            instance.SetData(callback);
        });
    }
 	
	public void SetData(Action callback)
	{
		this.callback = callback;
		this.maxBattles = (int)Settings.Get<JSONObject>(Def.BattleMaxAttempts).n;
		this.resetCost = (int)Settings.Get<JSONObject>(Def.BattleAttemptsCost).n;
		// Remaining battles are the limit minus those used, for example 0 of 5 once all five are
		// spent.
		battlePointsLabel.text = string.Format(Localization.Get("ratingMenu.availBattles"),
		                                      maxBattles-Query.instance.CurrentUser.battlesCount, maxBattles);
		costLabel.text = resetCost.ToString();
	}
	
    public void OnButtonClick()
    {
		FightService.Instance.BuyBattleAttempts(null, OnSuccess, OnError);
    }
    
	    void OnError(RequestResult rr)
    {
		WarningMenu.Show(Localization.Get(rr.ErrorKey), string.Empty, "Ok", null);
    }

    void OnSuccess(RequestResult rr)
    {
		if(callback != null)
			callback();
		
        Close();
    }
}
