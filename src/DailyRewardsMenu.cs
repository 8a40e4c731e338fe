/*
 * Builds the daily rewards popup from the bonus list, marking earlier days collected and today
 * highlighted; claiming shows the reward popup and resumes the paused tutorial launch once that
 * popup finishes.
 */
using UnityEngine;

using Tanks;

public class DailyRewardsMenu : UIMenu
{
	public UIGrid uiGrid;
	public UIButton claimRewardButton;

	public GameObject rewardPrefab;
	
	private Bonus bonus;
	
	public static void Show (Bonus[] bonuses, int day)
	{
		// With no bonuses no menu opens and the tutorial launch resumes at once.
		if ((bonuses == null) || (bonuses.Length == 0))
		{
			TutorialLauncher.Instance ().UnpauseTutorialLaunch ();
			return;
		}
		
		GameObject menu = Create <UIRoot, DailyRewardsMenu> ("GUI/popups/dailyReward/Daily Rewards Menu", Vector4.zero);
		DailyRewardsMenu instance = menu.GetComponent <DailyRewardsMenu> ();
		instance.Init (() => {
			instance.SetData (bonuses, day);
		});
	}

	public void OnButtonClaimRewardsClick ()
	{
		claimRewardButton.gameObject.SetActive (false);
		ShopPurchaseComplete.ShowResource((bonus.type == BonusType.Gold) ? ItemType.Coins : ItemType.Crystals, bonus.num, Localization.Get ("dailyRewards.yourReward"), () => {
			TutorialLauncher.Instance ().UnpauseTutorialLaunch ();
		});
		Close ();
	}
	
	private void SetData (Bonus[] bonuses, int day)
	{
		// Today's index is day modulo 7: for day 9 it is 2, so entries 0 and 1 show as collected,
		// and entry 2 is highlighted and is the bonus that is claimed.
		bonus = bonuses[day%7];
		for (int index = 0; index < bonuses.Length; index++)
		{
			AddBonus (bonuses[index], index==(day%7), (index < (day%7)));
		}
		
		uiGrid.Reposition ();
	}
	
	private void AddBonus (Bonus bonus, bool highlight, bool isCollected)
	{
		GameObject rewardInstance = NGUITools.AddChild (uiGrid.gameObject, rewardPrefab);
		DailyRewardItem dailyRewardInstance = rewardInstance.GetComponent <DailyRewardItem> ();
			dailyRewardInstance.SetData (bonus, highlight, isCollected);
	}
}
