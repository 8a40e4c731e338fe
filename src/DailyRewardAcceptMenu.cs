/*
 * Opens a popup for one accepted daily bonus, shows its type icon and counts the amount up on the
 * label, and on Escape runs the caller's completion callback before closing.
 */
using System;

using UnityEngine;

using Tanks;

public class DailyRewardAcceptMenu : UIMenu
{
	
	public UISprite rewardIcon;
	public UILabel rewardLabel;
	
	private Action onCompleteExt;
	
	public static void Show(Bonus bonus, Action onComplete)
	{
		GameObject menu = Create <UIRoot, DailyRewardAcceptMenu> ("GUI/popups/dailyReward/DailyRewardAcceptMenu");
		
		DailyRewardAcceptMenu instance = menu.GetComponent <DailyRewardAcceptMenu> ();
			instance.onCompleteExt = onComplete;
			instance.Init ();
			
			instance.rewardIcon.gameObject.SetActive (true);
			instance.rewardIcon.spriteName = bonus.type.ToString().ToLower();

			// The label rises by 5% of the amount per tick: for 200 it shows +0, +10 and so on,
			// reaching +200 on the 21st tick, when the tween is removed; the clamp stops the last
			// step overshooting.
			float bonusStep = (bonus.num / 100.0f) * 5;
			float bonusValue = 0;

			var tween = TweenEvent.Begin(instance.rewardLabel.gameObject, () => {
			
				if(bonusValue >= bonus.num) {
					Destroy(instance.rewardLabel.GetComponent <TweenEvent>());
				}
			
				instance.rewardLabel.text = "+" + (int)bonusValue;
				bonusValue += bonusStep;
				bonusValue = bonusValue > bonus.num ? bonus.num : bonusValue;
			});	
			
			tween.style = UITweener.Style.Loop;
	}
	
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
        {
            OnClick ();
        }
	}
	
	private void OnClick(){
        if (onCompleteExt != null) {
            onCompleteExt ();
        }
        
        Close ();
    }
}
