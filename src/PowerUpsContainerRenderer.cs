/*
 * Drives one shop slot for a power-up. It fills labels, the icon, colours and the buy button
 * either from a PowerUp shop entry or from explicit values, and keeps the shown total price in
 * step with a purchase-count label. The PowerUp overload of SetData stores the entry, copies its
 * prices and forwards them to the full overload, passing the item's user action as discount data.
 * The full overload stores gold, money, the quantity limit and discount data in fields that the
 * add/remove handlers and the UpdateOn methods reuse later, so SetData must run before those are
 * called. Any positive gold price switches the slot to premium colours, gold-button mode and the
 * glow.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class PowerUpsContainerRenderer : MonoBehaviour
{
    /// <summary>
    /// Shown when the slot has content; ShowEmpty always keeps it in the opposite state to
    /// emptyConiner.
    /// </summary>
    public GameObject fullConiner;
    public GameObject emptyConiner;
    public UILabel labelName;
    public ButtonWithCost buttonBuy;
    public UISprite buttonBuyFrame;

    public UILabel labelInStorageCount;
    public UILabel labelPurchaseCount;
    public UISprite iconPowerUp;
    public UILabel labelPowerName;

    public Color defaultCrewColor;
    public Color defaultHoverCrewColor;
    public Color defaultPressCrewColor;

    public Color premiumCrewColor;
    public Color premiumHoverCrewColor;
    public Color premiumPressCrewColor;

    public Color premiumTitleColor;
    public Color defaultTitleColor;

    public UIScrollView scrollViewDescription;
    public UILabel labelDescription;

    public GameObject specialOfferContainer;
    public UITimeControl discountTime;

    public Color colorIconFrameDefault;
    public Color colorIconFramePremium;

    public Color colorIconBgDefault;
    public Color colorIconBgPremium;

    public UISprite iconFrame;
    public UISprite iconBg;

    public GameObject glowAnim;
    public UILabel tierLabel;
    public UILabel tierCornerLabel;

    /// <summary>
    /// Скрывает/показывает себя
    /// </summary>
    /// <param name="show"></param>
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    /// <summary>
    /// Переключает заполненый и пустой контейнеры
    /// </summary>
    /// <param name="isEmpty"></param>
    public void ShowEmpty(bool isEmpty)
    {
        fullConiner.SetActive(!isEmpty);
        emptyConiner.SetActive(isEmpty);
    }

    /// <summary>
    /// Only the PowerUp overload of SetData assigns this. The full overload leaves its earlier
    /// value, which it passes to GetDescription and which UpdatePowerUpCountInStorage reads.
    /// </summary>
    private PowerUp shopPowerUp;
    private UserAction discountData;

    //Если 0 то ограничения нету. Больше 0, то ограничено, 
    //Если -1 то это суперкредиты, т.е. ограничение на 1ц пак
    private int quantityConstraint = 0;


    /// <summary>
    /// Unit prices, kept so that the count buttons and UpdateOn methods can recompute totals
    /// without the caller.
    /// </summary>
    private int gold;
    private int money;


    /// <summary>
    /// Задаёт информацию о слоте улучшения в данном экземплярном контейнере
    /// </summary>
    /// <param name="powerUp">Слот из локального магазина</param>
    /// <param name="onBuyAction">Функция, выполняемая при покупке слота</param>
    public void SetData(PowerUp powerUp, Action onBuyAction)
    {
        shopPowerUp = powerUp;
        // A null entry is stored and then returns at once, leaving every label and the button as
        // they were.
        if (shopPowerUp == null)
        {
            return;
        }

        gold = (int)powerUp.gold;
        money = (int)powerUp.money;

        // Defaults from a shop entry: no quantity limit (0), and the storage count is shown rather
        // than supply slots.
        SetData(
            powerUp.type,
            powerUp.category,
            powerUp.name,
            gold,
            money,
            onBuyAction,
            Query.instance.GetUserActionByItem(ItemType.PowerUp, powerUp.id),
            0,
            true,
            powerUp.clas);
    }

    /// <summary>
    /// Задаёт информацию о слоте улучшения в данном экземплярном контейнере
    /// </summary>
    /// <param name="powerUpType">Тип слота</param>
    /// <param name="powerUpCategory">Категория слота</param>
    /// <param name="powerUpName">Название слота</param>
    /// <param name="gold">Цена в голде</param>
    /// <param name="money">Цена в кредитах</param>
    /// <param name="onBuyAction">Функция, выполняемая при покупке слота</param>
    /// <param name="discountData">Информация о акции на данный слот</param>
    public void SetData(PowerUpType powerUpType, string powerUpCategory, string powerUpName, int gold, int money, Action onBuyAction, UserAction discountData = null, int quantityConstraint = 0, bool isDefault = false, int clas = 1)
    {
        this.gold = gold;
        this.money = money;

        // Every SetData call resets the chosen quantity to 1; the label itself is the only place
        // the count is kept.
        labelPurchaseCount.text = "1";

        this.quantityConstraint = quantityConstraint;

        // isDefault picks which text labelInStorageCount gets: owned count or supply slots.
        if (isDefault)
            UpdatePowerUpCountInStorage();
        else
            UpdatePowerUpSupplySlots();

        labelPowerName.text = labelName.text = Localization.Get("powerUpTitle." + powerUpName);
        iconPowerUp.spriteName = powerUpCategory;
        labelDescription.text = PowerUpPresentation.Get(powerUpType).GetDescription(powerUpName, shopPowerUp);

        // A gold price of zero or less counts as a credit item and gets the default look; any
        // positive gold gives the premium look.
        labelName.color = gold <= 0 ? defaultTitleColor : premiumTitleColor;

        iconFrame.color = gold <= 0 ? colorIconFrameDefault : colorIconFramePremium;
        iconBg.color = gold <= 0 ? colorIconBgDefault : colorIconBgPremium;

        buttonBuyFrame.color = buttonBuy.GetComponent<UIButton>().defaultColor = buttonBuy.GetComponent<UIWidget>().color =
            gold <= 0 ? defaultCrewColor : premiumCrewColor;

        if (gold > 0)
        {
            buttonBuy.GetComponent<UIButton>().hover = premiumHoverCrewColor;
            buttonBuy.GetComponent<UIButton>().pressed = premiumPressCrewColor;
        }
        else
        {
            buttonBuy.GetComponent<UIButton>().hover = defaultHoverCrewColor;
            buttonBuy.GetComponent<UIButton>().pressed = defaultPressCrewColor;
        }

        // The handler list is replaced rather than appended to, so a click runs only the
        // onBuyAction from the latest SetData.
        buttonBuy.GetComponent<UIButton>().onClick = new List<EventDelegate>();
        buttonBuy.GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate { onBuyAction(); }));

        buttonBuy.Gold = gold > 0;
        glowAnim.SetActive((gold > 0));
        tierLabel.text = tierCornerLabel.text = Tanks.PowerUpClass.getTierIcon(clas);

        this.discountData = discountData;
        // discountData has to be assigned before this call, because the price calculation reads
        // the field.
        UpdatePowerUpTotalPrice(gold, money, 1);

        var user = Query.instance.CurrentUser;
        // The button stays visible but can only be pressed when a current user exists.
        bool isAvailable = (user != null);

        buttonBuy.gameObject.SetActive(true);
        buttonBuy.isEnabled = isAvailable;
        scrollViewDescription.ResetPosition();

        specialOfferContainer.SetActive(discountData != null);

        if (discountData != null)
        {
            // The countdown uses the action's end time, converted from server time to local time.
            discountTime.Show(true, Query.ServerTimeToLocal(discountData.endTime));
        }
    }

    public void OnBtnClickRemovePowerUps()
    {
        // The count is parsed back from the label, so any text in it that is not a number makes
        // this throw.
        int count = int.Parse(labelPurchaseCount.text);
        count--;

        // The count never drops below 1: 1 becomes 0, which is raised back to 1.
        count = Mathf.Max(count, 1);
        labelPurchaseCount.text = count.ToString();

        UpdatePowerUpTotalPrice(gold, money, count);
    }

    public void OnBtnClickAddPowerUps()
    {
        int count = int.Parse(labelPurchaseCount.text);

        // With a limit of 0, the count always grows. A positive limit stops it at that value: with
        // limit 5 and count 5, it stays 5. Negative limits, such as -1, never allow an increment,
        // so the count stays at 1.
        if (quantityConstraint == 0 || (quantityConstraint > 0 && count < quantityConstraint))
        {
            count += 1;
        }

        labelPurchaseCount.text = count.ToString();
        UpdatePowerUpTotalPrice(gold, money, count);
    }

    /// <summary>
    /// Обновляет отображаемую информацию о слоте улучшения после его покупки
    /// </summary>
    public void UpdateOnPurchase()
    {
        // Refreshes the owned count and prices a single item again.
        UpdatePowerUpCountInStorage();
        UpdatePowerUpTotalPrice(gold, money, 1);
    }

    /// <summary>
    /// Обновляет отображаемую информацию о слоте улучшения после увеличении размера батареи
    /// </summary>
    public void UpdateOnPurchaseSupplySlot()
    {
        UpdatePowerUpSupplySlots();
        UpdatePowerUpTotalPrice(gold, money, 1);
    }

    /// <summary>
    /// Обновляет информацию о количестве слотов в наличии
    /// </summary>
    void UpdatePowerUpCountInStorage()
    {
        HangarPowerUp userPowerUp = Query.instance.GetUserPowerUp(shopPowerUp.id);
        labelInStorageCount.text = string.Format(Localization.Get("shopMenu.labelUserPowerUpCountInStorage_PARAM"), userPowerUp != null ? userPowerUp.num : 0);
    }

    void UpdatePowerUpSupplySlots()
    {
        // Reads powerSlots straight from the current user and formats it into the localized
        // template together with the constant 3.
        labelInStorageCount.text = string.Format(Localization.Get("shopMenu.labelUserPowerUpSupplySlots_PARAM"), Query.instance.CurrentUser.powerSlots, 3);
    }

    void UpdatePowerUpTotalPrice(int gold, int money, int powerUpCount)
    {
        // Totals are unit price times count. For example, gold 0, money 150 and count 3 give
        // goldPrice 0 and moneyPrice 450.
        float goldPrice = gold * powerUpCount;
        float moneyPrice = money * powerUpCount;

        // The gold total is used whenever it is positive; otherwise the credit total is used. With
        // a discount, that chosen total is passed through GetPrice first, so in the example 450
        // goes to GetPrice.
        if (discountData != null)
        {
            buttonBuy.Cost = (goldPrice > 0 ? discountData.GetPrice(goldPrice) : discountData.GetPrice(moneyPrice)).ToString();
        }
        else
        {
            buttonBuy.Cost = (goldPrice > 0 ? goldPrice : moneyPrice).ToString();
        }
    }
}
