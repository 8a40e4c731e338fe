/*
 * Fills one shop entry for a tank unit with its name, icon, flag, stat bars, lock state and either
 * a regular or a discounted price. SetTank must run first, because it stores the unit, premium
 * flag, buy-on-click flag and discount data that Update, onToggle and OnClick read later. While
 * discount data is stored, Update rewrites the countdown every frame, and a looping tween
 * alternates the countdown with the percentage label. A click buys the unit only when SetTank was
 * given buyOnClick.
 */
using Tanks;
using UnityEngine;
using System;

public class ShopTankRenderer: MonoBehaviour {

    public UILabel tankName;
    public UITexture icon;
    public UISprite flag;
    public GameObject fullConiner;
    public GameObject emptyConiner;
    public UILabel levelNumber;
    public UISprite costIcon;
    public UILabel costLabel;
    public UILabel tankType;
    public UIWidget progresBarsContainer;
    public ProgressBar progressBarAttack;
    public ProgressBar progressBarDefense;
    public ProgressBar progressBarAiming;
    public ProgressBar progressDriving;
    public GameObject priceContainer;

    public UILabel labelPower;

    public GameObject timeDiscountContainer;
    public UILabel labelDiscountTime;
    public UILabel labelDiscountPercentage;
    public GameObject priceDiscountContainer;
    public UILabel labelPriceOriginal;
    public UILabel labelPriceDiscount;
    public UISprite costIconDiscount;

    public GameObject normal;
    public GameObject premium;

    public GameObject levelRequired;

    public Color colorDefault;
    public Color colorPremium;
    public Color colorSelected;

    public UISprite topLine;
    public UISprite topLineFrame;

    public Color colorTopLineDefault;
    public Color colorTopLinePremium;

    [HideInInspector]
    public DefaultUnit unit;

    private UserAction discountData;
    private bool isPremium;
    private bool buyOnClick;

    public void SetTank(DefaultUnit unit, bool bought, UserAction discountData = null, bool allowTransparent = true, bool buyOnClick = false) {
        this.unit = unit;
        // Only values above 1 count as premium, so 0 and 1 both get the default colours.
        this.isPremium = unit.premium > 1;
        this.buyOnClick = buyOnClick;
        tankName.text = Localization.Get(unit.GetLocaleName());
        tankName.color = isPremium? colorPremium : colorDefault;
        topLine.color = isPremium? colorTopLinePremium : colorTopLineDefault;
        icon.mainTexture = DLCManager.GetData<Texture>(unit.GetIcon());
        // The DLC texture is tried first, and the built-in resource with the same icon name under
        // Textures/Tanks is used only when that returns null.
        if(icon.mainTexture == null) icon.mainTexture = Resources.Load<Texture>("Textures/Tanks/" + unit.GetIcon());
        flag.spriteName = UnitSideIcon.GetSideFlag(unit.unit_side);
        tankType.text = unit.GetTankType();
        User user = Query.instance.CurrentUser;
        // With no current user the entry is never locked.
        bool isLocked = user != null && user.level < unit.min_level;
        ShellShop defaultShell = Query.instance.GetDefaultShell(unit);
        // Each stat is scaled by 0.1, so a stat of 7 fills its bar to 0.7.
        progressBarAttack.UpdateProgress((float)TankStats.GetAttackStat(unit, defaultShell) * 0.1f);
        progressBarDefense.UpdateProgress((float)TankStats.GetDefenceStat(unit) * 0.1f);
        progressBarAiming.UpdateProgress((float)TankStats.GetAimingStat(unit) * 0.1f);
        progressDriving.UpdateProgress((float)TankStats.GetManevStat(unit) * 0.1f);

        labelPower.text = unit.cost.ToString();
        // The regular price is hidden whenever discount data is passed, even for a bought unit,
        // while the discount containers also need the unit to be unbought. A bought unit with
        // discount data therefore shows neither.
        priceContainer.SetActive(discountData == null);
        priceDiscountContainer.SetActive(discountData != null && !bought);
        timeDiscountContainer.SetActive(discountData != null && !bought);

        premium.SetActive(!isLocked && isPremium);
        normal.SetActive(!isLocked && !isPremium);

        levelRequired.SetActive(isLocked);

        // A locked entry dims its bars to 0.4 only when allowTransparent is true, but the icon
        // dims in every case.
        progresBarsContainer.alpha = !allowTransparent || !isLocked ? 1f : .4f;
        icon.alpha = !isLocked ? 1f : .4f;

        levelNumber.text = string.Format(Localization.Get("PLAYER_LVL_PARAM"), unit.min_level);

        // The discount is kept only for unbought units, and Update reads this field to decide
        // whether to tick the countdown.
        if (!bought && discountData != null)
        {
            this.discountData = discountData;

            SetDiscountPrice(unit, discountData);
        }
        else
        {
            this.discountData = null;
            SetPrice(unit, bought, user);
        }

        costIcon.gameObject.SetActive(!bought);
        costLabel.gameObject.SetActive(!bought);

        // This checks the parameter rather than the stored field, so the tween starts even for a
        // bought unit that has discount data.
        if (discountData != null)
        {
            TweenEventByState tween = TweenEventByState.Begin(timeDiscountContainer, 5, delegate
            {
                labelDiscountTime.gameObject.SetActive(true);
                TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 1f);
            }, delegate
            {
                TweenAlpha.Begin(labelDiscountPercentage.gameObject, 1f, 1f);
                TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 0f);
            }, delegate()
            {
                TweenAlpha.Begin(labelDiscountPercentage.gameObject, 1f, 0f);
                TweenAlpha.Begin(labelDiscountTime.gameObject, 1f, 1f);
            });
            // Loop repeats the three state callbacks in turn for as long as the entry lives.
            tween.style = UITweener.Style.Loop;
        }
    }
    
    private void SetPrice(DefaultUnit unit, bool bought, User user)
    {
        // A positive gold price always wins, and money is shown only when gold is zero or less.
        if (unit.gold > 0)
        {
            costIcon.spriteName = "gold";
            costLabel.text = string.Empty + unit.gold;
        }
        else
        {
            costIcon.spriteName = "money";
            costLabel.text = string.Empty + unit.money;
        }
    }

    private void SetDiscountPrice(DefaultUnit unit, UserAction discountData)
    {
        if (unit.gold > 0)
        {
            costIconDiscount.spriteName = "gold";
            labelPriceOriginal.text = string.Format("[s]{0}[/s]", unit.gold);
            // The shown price is the original minus GetDiscount of that price, with the original
            // struck through by the [s] markup.
            labelPriceDiscount.text = string.Format("{0}", unit.gold - discountData.GetDiscount(unit.gold));
            labelDiscountPercentage.text = string.Format(Localization.Get("shopMenu.labelSpecialOffer"), discountData.discount);
        }
        else
        {
            costIconDiscount.spriteName = "money";
            labelPriceOriginal.text = string.Format("[s]{0}[/s]", unit.money);
            labelPriceDiscount.text = string.Format("{0}", unit.money - discountData.GetDiscount(unit.money));
            labelDiscountPercentage.text = string.Format(Localization.Get("shopMenu.labelSpecialOffer"), discountData.discount);
        }
    }

    private string FormatTime(double milliseconds)
    {
        TimeSpan time = TimeSpan.FromMilliseconds(milliseconds);

        // For example, 90000000 ms gives "1d 1h", while 3723000 ms has no whole day and falls
        // through to "1h 02:03".
        if (time.Days > 0)
        {
            return string.Format("{0}d {1}h", time.Days, time.Hours);
        }
        else
        {
            return string.Format("{0}h {1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }
    }

    void Update()
    {
        if (discountData == null) return;

        // The remaining time is the server end time converted to local time minus the current
        // time, passed as milliseconds.
        labelDiscountTime.text = FormatTime(Query.ServerTimeToLocal(discountData.endTime) - Query.GetTimeNow());
    }

    public void ShowEmpty(bool isEmpty) {
        fullConiner.SetActive(!isEmpty);
        emptyConiner.SetActive(isEmpty);
    }

    public void onToggle() {
        // The selected colour overrides both the premium and default colours, and isPremium comes
        // from the last SetTank call.
        tankName.color = GetComponent<UIToggle>().value ? colorSelected : isPremium ? colorPremium : colorDefault;
    }

    void OnClick()
    {
        // Without buyOnClick a click does nothing here.
        if (buyOnClick)
        {
            if (unit != null)
            {
                Query.instance.BuyTank(unit,
                    delegate()
                    {
                        // The first callback shows a waiting message, and the second hides it and
                        // shows "success" for a null error or the localized error text otherwise.
                        Message.Show(Localization.Get("WAIT"), null, false);
                    },
                    delegate(string error)
                    {
                        Message.Hide();
                        Message.Show((error == null ? "success" : Localization.Get(error)), null, true);
                    });
            }
        }
    }

    public void OnDestroy() {
        // The icon's texture reference is cleared when the entry is destroyed.
        icon.mainTexture = null;
    }

}
