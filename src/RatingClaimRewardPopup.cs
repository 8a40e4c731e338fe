using System;
using UnityEngine;

/// <summary>
/// A reward of the ladder to claim: with a best reward above zero the one for a new best place, else
/// the day's reward for the place held. onClose runs once the reward is claimed.
/// </summary>
public class RatingClaimRewardPopup : UIMenu
{
	public UISprite shieldIcon;
	public UISprite rankIcon;
	public UILabel textLabel;

	private bool best;
	private Action onClose;

	public static void Show(int sector, int place, Action onClose, int prevBestPlace = 0, int bestReward = 0)
	{
		GameObject go = Create<UIRoot, RatingClaimRewardPopup>("GUI/rating/RatingClaimRewardPopup", Vector4.zero, true);
		RatingClaimRewardPopup instance = go.GetComponent<RatingClaimRewardPopup>();
		instance.onClose = onClose;
		instance.best = bestReward > 0;
		instance.shieldIcon.spriteName = RatingMenu.GetShieldIcon(sector);
		instance.rankIcon.spriteName = RatingMenu.GetRankIcon(sector);
		instance.textLabel.text = instance.best
			? string.Format(Localization.Get("ratingClaimReward.best"), place, prevBestPlace, bestReward)
			: string.Format(Localization.Get("ratingClaimReward.daily"), place);
		instance.Init();
	}

	public void OnBtnClickClaim()
	{
		FightService.Instance.ClaimBattleReward(best, delegate(int reward)
		{
			FastPopup.Show(string.Format(Localization.Get("ratingClaimReward.received"), reward), string.Empty, null, null, null, 0.5f);
			Close();
			ProcessAction(onClose);
		}, delegate(RequestResult result)
		{
			WarningMenu.Show(Localization.Get(result.ErrorKey), string.Empty, "Ok");
			Close();
		});
	}
}
