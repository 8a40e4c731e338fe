/*
 * Shows the crew of the selected hangar tank: portrait, side flag, tier ribbon and numeral, level
 * within the tier, experience bar and the time left on the crew's first wound. Setting a tank or
 * destroying the component goes through SetCrew, which resets every visual. While a crew is set,
 * Update refreshes only the wound timer, about once every updateFreq seconds.
 */
using System;
using UnityEngine;
using Tanks;

public class HangarCrewSelected : MonoBehaviour {
	public UISprite icon;
	public UISprite flag;
	public UISprite ribbon;

	public UISprite levelUpIcon;
	public UILabel levelLabel;
	public UILabel tierLabel;

	public UISprite woundContainer;
	public UILabel woundLabel;
	
	public ProgressBar expBar;
	
	private HangarUnit tank;
	private UserCrew crew;

	private float updateCounter = 0;
	public float updateFreq = 1f;

	void OnDestroy() {
		SetCrew (null);
	}

	public void SetTank (HangarUnit value) {
		tank = value;
		SetCrew (tank == null ? null : tank.crew);
	}
	
	void Update () {
		if(crew == null) {
			return;
		}
		
		updateCounter += Time.deltaTime;
		
		if(updateCounter > updateFreq)
		{
			// Keeping the remainder instead of zeroing holds the cadence: with updateFreq 1, a
			// counter of 1.02 becomes 0.02.
			updateCounter %= updateFreq;
			UpdateWound ();
		}
	}
	
	private void SetCrew(UserCrew value) {
		updateCounter = 0;
		crew = value;
		flag.gameObject.SetActive (crew != null);
		expBar.gameObject.SetActive (crew != null);
		levelLabel.gameObject.SetActive (crew != null);
		tierLabel.gameObject.SetActive (crew != null);
		
		icon.spriteName = crew == null ? "no_crew_icon_02" : crew.name;
		ribbon.spriteName = crew == null ? "crew_tier_01" : "crew_tier_0" + crew.tier;
		
		levelUpIcon.gameObject.SetActive (crew != null && crew.level % 10 == 0);
		
		// Runs before the null check so that a missing crew also hides the wound container.
		UpdateWound ();
		
		if (crew == null) {
			return;
		}
		
		tierLabel.text = Heap.romanTierSymbols[crew.tier];
		icon.spriteName = crew.name;
		flag.spriteName = UnitSideIcon.GetSideFlag2 (crew.side); 
		// The level is shown within its tier: level 23 at tier 3 shows 3.
		levelLabel.text = string.Format ("{0}", (crew.level - ((crew.tier-1) * 10) )); 			
		expBar.UpdateProgress (crew.levelProgress);
	}
	
	private void UpdateWound(){
		BattleWound wound = crew == null || crew.wounds.Count <= 0 ? null : crew.wounds[0]; 
		
		if (wound != null)
		{
			double woundEndTimeLocal = Query.ServerTimeToLocal (wound.timeEnd);
			double timeRemainLocal = Math.Max (0, woundEndTimeLocal - Query.GetTimeNow ());
			 
			woundLabel.text = GetTimeLeft (timeRemainLocal);
		}
		
		woundContainer.gameObject.SetActive (wound != null);
	}
	
	private static string GetTimeLeft(double ms)
	{
		// 3,725,000 ms gives 1 hour, 2 minutes and 5 seconds, written 1:02:05; under an hour the
		// hour part is dropped, as in 02:05.
		long secondsLeft = (long)(ms / 1000);
		long hour = secondsLeft / 3600;
		secondsLeft -= hour * 3600;
		long minute = secondsLeft / 60;
		secondsLeft -= minute * 60;
		long second = secondsLeft;
		
		return (hour > 0 ? hour + ":" : string.Empty) + (minute < 10 ? "0" : "") + minute + ":"  + (second < 10 ? "0" : "" ) + second;
	}
}
