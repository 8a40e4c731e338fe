/*
 * Popup that offers to end the battle cooldown early, for a price that grows with the minutes
 * left. SetData derives the end time and the per-minute cost from settings. Update refreshes the
 * countdown and the price twice a second, and the popup closes itself once the cooldown has run
 * out. Confirming calls FightService.ResetBattleCooldown and runs the caller's callback on
 * success.
 */
using UnityEngine;
using System;

public class RatingSkipWaitPopup : UIMenu
{
	const float fxUpdateFrequency = 0.5f;
	
	public UILabel timeLeftLabel;
	public UILabel costLabel;
	
	private double endTime;
	private int costPerMinute;
	private float fxUpdateTime;
	
	private Action callback;
	 
    public static void Show(Action callback)
    {
        var go = Create<UIRoot, RatingSkipWaitPopup>("GUI/rating/RatingSkipWaitPopup", Vector4.zero);
        var instance = go.GetComponent<RatingSkipWaitPopup>();
        instance.Init(() => {
            instance.SetData(callback);
        });
    }
 	
	public void SetData(Action callback)
	{
		endTime = Query.ServerTimeToLocal(Query.instance.CurrentUser.battleTime) + 
			(Settings.Get<JSONObject>(Def.BattleCooldown).f * 1000D * 60);
		costPerMinute = (int)Settings.Get<JSONObject>(Def.BattleCooldownCost).n;
		this.callback = callback;
		UpdateTime();
	}
	
	public void Update()
	{
		fxUpdateTime += Time.deltaTime;
		if( fxUpdateTime < fxUpdateFrequency )
			return;
		
		fxUpdateTime -= fxUpdateFrequency;
		
		UpdateTime();
	}
    
    public void UpdateTime()
    {
    	double time = endTime - Query.GetTimeNow();
    	// Closes as soon as no wait remains, so a zero or negative price is never shown.
    	if(time <= 0)
    	{
    		Close();
    		return;
    	}
    	
    	timeLeftLabel.text = FormatTime(time);
    	// Every started minute is charged in full. For example, 90,500 ms left rounds up to 2
    	// minutes, so at 10 per minute the label reads 20.
    	costLabel.text = (Math.Ceiling(time / 60000D) * costPerMinute).ToString();
    }
    
	public static string FormatTime(double milliseconds)
	{
		TimeSpan ts = TimeSpan.FromMilliseconds(milliseconds);
		return ts.Days > 0 
			? 	string.Format(Localization.Get("buildingTimeDays"),    ts.Days,    ts.Hours)
			: ts.Hours > 0 
				? 	string.Format(Localization.Get("buildingTimeHours"),   ts.Hours,   ts.Minutes)
				: 	string.Format(Localization.Get("buildingTimeMinutes"), ts.Minutes, ts.Seconds);
	}

    public void OnButtonClick()
    {
		FightService.Instance.ResetBattleCooldown(null, OnSuccess, OnError);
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
