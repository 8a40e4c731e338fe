/*
 * Shows the player's own rating place, the rank icons, the remaining free scans, the wait until
 * the next scan and the time to the next daily reward. SetData computes the cooldown end from the
 * last battle's server time plus the cooldown setting in minutes, and reads the scan and battle
 * limits. Update refreshes the display twice a second. Rescans are free up to the limit and then
 * go through a gold popup. Both paths report new opponents through the scan callback, and a
 * skip-wait result recomputes the end time.
 */
using UnityEngine;
using System;

public class RatingMenuOwnStatsContainer : MonoBehaviour
{
	/// <summary>
	/// Seconds between refreshes. Update subtracts this instead of resetting to zero, so leftover
	/// frame time carries into the next period.
	/// </summary>
	const float fxUpdateFrequency = 0.5f;
	
	public UILabel		 myPlaceLabel;
	public UILabel		 waitingTimeValueLabel;
	public UILabel		 waitingTimeLabel;
	public UILabel		 rewardTimeLabel;
	public UILabel		 rescanLabel;
	public UILabel		 rescanValueLabel;
	public UISprite		 rescanButtonContainer;
	public UISprite		 skipWaitButtonContainer;
	public UISprite		 shieldIcon;
	public UISprite		 rankIcon;
	
	private double endTime;
	private int costPerMinute;
	private float fxUpdateTime;
	private int maxBattles;
	private int freeScans;
	private Action<System.Collections.Generic.List<UserBattle>> onScanCallback;
	
	public void SetData(int sector, UserBattle data, 
		Action<System.Collections.Generic.List<UserBattle>> onScanCallback)
	{
		this.onScanCallback = onScanCallback;
		
		myPlaceLabel.text    = data.place.ToString();
		// Converts cooldown minutes to milliseconds. For example, a cooldown of 30 adds 30 * 1000
		// * 60 = 1,800,000 ms to the local time of the last battle.
		endTime = Query.ServerTimeToLocal(Query.instance.CurrentUser.battleTime) + Settings.Get<JSONObject>(Def.BattleCooldown).f * 1000D * 60;
		freeScans = (int)Settings.Get<JSONObject>(Def.BattleScanMaxFreeAttempts).n;
		maxBattles = (int)Settings.Get<JSONObject>(Def.BattleMaxAttempts).n;
		
		rescanValueLabel.text = string.Format(Localization.Get("ratingMenu.availBattles"), 
			Mathf.Clamp(freeScans-Query.instance.CurrentUser.battlesScan, 0, int.MaxValue), freeScans);
		
		shieldIcon.spriteName = RatingMenu.GetShieldIcon(sector);
		rankIcon.spriteName   = RatingMenu.GetRankIcon(sector);
		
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
	
	void UpdateTime()
	{		
		// When no battles are left, both the rescan controls and the wait controls hide.
		bool canScan = maxBattles > Query.instance.CurrentUser.battlesCount;
		
		// --- check time
		double time = endTime - Query.GetTimeNow();
		
		// At most one set shows. The rescan controls appear once the cooldown has run out, and the
		// wait label with its skip button appears while time remains.
		rescanLabel.gameObject.SetActive(canScan && time <= 0);
		rescanValueLabel.gameObject.SetActive(canScan && time <= 0);
		rescanButtonContainer.gameObject.SetActive(canScan && time <= 0);
		
		waitingTimeValueLabel.gameObject.SetActive(canScan && time > 0);
		waitingTimeLabel.gameObject.SetActive(canScan && time > 0);
		skipWaitButtonContainer.gameObject.SetActive(canScan && time > 0);
		
		// -- can scan again
		waitingTimeValueLabel.text = FormatTime(time);
		
		// --- reset attempts counter
		var ts = TimeSpan.FromMilliseconds(Query.LocalTimeToServer(Query.GetTimeNow()));
		// Resets the local attempt counters only when a refresh lands in the first second of a
		// server day.
		if (ts.Hours == 0 && ts.Minutes == 0 && ts.Seconds == 0)
		{
			Query.instance.CurrentUser.battlesCount = 0;
			Query.instance.CurrentUser.battlesScan = 0;
		}
		
		// --- show reward timer
		var nextRewardTime = TimeSpan.FromDays(Mathf.Ceil((float)ts.TotalDays)-ts.TotalDays);
		rewardTimeLabel.text = string.Format(Localization.Get("ratingMenu.nextRewardTime"), FormatTime(nextRewardTime.TotalMilliseconds));
	}
	
	public static string FormatTime(double milliseconds)
	{
		TimeSpan ts = TimeSpan.FromMilliseconds(milliseconds);
		// Shows the two largest units: days and hours, hours and minutes, or minutes and seconds.
		// For example, 5,400,000 ms gives 1 hour 30 minutes.
		return ts.Days > 0
				? string.Format(Localization.Get("buildingTimeDays"), ts.Days, ts.Hours)
				: ts.Hours > 0 
					? 	string.Format(Localization.Get("buildingTimeHours"),   ts.Hours,   ts.Minutes)
					: 	string.Format(Localization.Get("buildingTimeMinutes"), ts.Minutes, ts.Seconds);
	}
	
	public void OnSkipWaitClick()
	{
		RatingSkipWaitPopup.Show(OnSkipOrRestoreResult);
	}
	
	public void OnRescanClick()
	{	
		// A free scan calls the service directly. Once battlesScan reaches freeScans, the gold
		// popup runs the scan instead and reports through the same success handler.
		if (Query.instance.CurrentUser.battlesScan < freeScans)
			FightService.Instance.ScanForBattleOpponents(null, OnRescanSuccess, OnRescanFail);
		else
			RatingRescanForGoldPopup.Show(OnRescanSuccess);
	}
	
	void OnRescanSuccess(BattleRequestResult result)
	{
		// A null result, or no callback, skips both the counter refresh and the notice.
		if (result != null && onScanCallback != null)
		{
			rescanValueLabel.text = string.Format(Localization.Get("ratingMenu.availBattles"), 
				Mathf.Clamp(freeScans-Query.instance.CurrentUser.battlesScan, 0, int.MaxValue), freeScans);
				
			FastPopup.Show(Localization.Get("ratingMenu.scanCompleted"), string.Empty, null, null, null, 0.5f);
			
			onScanCallback(result.opponents);
		}
	}
	
	void OnRescanFail(RequestResult result)
	{
		WarningMenu.Show(Localization.Get(result.ErrorKey), string.Empty, "Ok", null);
	}
	
	public void OnSkipOrRestoreResult()
	{
		endTime = Query.ServerTimeToLocal(Query.instance.CurrentUser.battleTime) + 
			Settings.Get<JSONObject>(Def.BattleCooldown).f * 1000D * 60;
		
		UpdateTime();
	}
}
