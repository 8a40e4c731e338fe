/*
 * Shows the ladder rules for one BattleRequestResult. The sector picks both the shield and the
 * rank icon, and the user's place is shown. The rules text is filled from three server settings
 * read when the popup opens.
 */
using UnityEngine;

/// <summary>
/// The rules of the ladder, with the player's rank, shield and place.
/// </summary>
public class RatingInfoPopup : UIMenu
{
	public UISprite shieldIcon;
	public UISprite rankIcon;
	public UILabel placeLabel;
	public UILabel rulesLabel;

	public static void Show(BattleRequestResult battleData)
	{
		GameObject go = Create<UIRoot, RatingInfoPopup>("GUI/rating/RatingInfoPopup", Vector4.zero, true);
		RatingInfoPopup instance = go.GetComponent<RatingInfoPopup>();
		instance.Init(() => instance.SetData(battleData));
	}

	private void SetData(BattleRequestResult battleData)
	{
		shieldIcon.spriteName = RatingMenu.GetShieldIcon(battleData.sector);
		rankIcon.spriteName = RatingMenu.GetRankIcon(battleData.sector);
		placeLabel.text = battleData.userBattle.place.ToString();
		// The arguments go in the order max attempts, cooldown, free scans, and the localized
		// text's placeholders follow that order.
		rulesLabel.text = string.Format(Localization.Get("ratingInfo.rules"),
			Settings.Get<JSONObject>(Def.BattleMaxAttempts).n, Settings.Get<JSONObject>(Def.BattleCooldown).n,
			Settings.Get<JSONObject>(Def.BattleScanMaxFreeAttempts).n);
	}
}
