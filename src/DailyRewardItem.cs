/*
 * Fills one day's tile in the daily rewards grid with a day or today caption, a background, the
 * type icon, the amount, a ribbon for special bonuses and a collected overlay.
 */
using UnityEngine;
using Tanks;

using System;

public class DailyRewardItem : MonoBehaviour
{
    public UITexture bg;
    public UISprite glow;
    public UISprite icon;

    public UILabel labelBonus;
    public UILabel labelDay;

    public UISprite ribbon;
    
    public UIWidget collectedContainer;

    public void SetData(Bonus bonus, bool current, bool collected)
    {
        // The day caption is a localized format string that receives the bonus id; the current day
        // uses the fixed today caption instead.
        labelDay.text = !current ? string.Format(Localization.Get("dailyRewards.day"), bonus.id) : Localization.Get("dailyRewards.today");

        // Money uses the first background and every other type uses the second.
        bg.mainTexture = DLCManager.GetData<Texture>(bonus.type != BonusType.Money ? "daily_back_02" : "daily_back_01");

        icon.spriteName = bonus.type.ToString().ToLower();

        glow.gameObject.SetActive(current);
        collectedContainer.gameObject.SetActive(collected);

        labelBonus.text = bonus.num.ToString();
        ribbon.gameObject.SetActive(bonus.special);
    }

    public void OnDestroy(){
        bg.mainTexture = null;
    }
}
