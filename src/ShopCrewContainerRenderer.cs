/*
 * Fills a crew purchase panel with title, description and price. The button is colored by whether
 * the crew is default or gold. A click is forwarded to the callback stored by SetData.
 */
using UnityEngine;
using System;

public class ShopCrewContainerRenderer : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelDescription;
    public UIScrollView descriptionView;
    public ButtonWithCost buttonBuy;
    public UISprite btnFrame;
    public UISprite btnBg;
    public Color btnDefaultActiveColor;
    public Color btnDefaultHoverColor;
    public Color btnDefaultPressColor;
    public Color btnGoldActiveColor;
    public Color btnGoldHoverColor;
    public Color btnGoldPressColor;
    private Action onBtnClick;

    public void Show(bool show)
    {
        gameObject.SetActive(show);
        // Show also resets the panel to empty texts, price 0 and the gold colors, and drops any
        // stored callback, whichever way visibility goes.
        SetData(string.Empty, string.Empty, 0, false, null);
    }

    public void SetData(string title, string description, int price, bool isDefault, Action onBtnClick = null)
    {
        labelTitle.text = title;
        labelDescription.text = description;
        this.onBtnClick = onBtnClick;

        // The title reuses the active button color so it matches the button.
        labelTitle.color = isDefault ? btnDefaultActiveColor : btnGoldActiveColor;
        var activeColor = isDefault ? btnDefaultActiveColor : btnGoldActiveColor;
        btnBg.GetComponent<UIButton>().defaultColor = activeColor;
        btnBg.GetComponent<UISprite>().color = activeColor;
        btnBg.color = activeColor;
        btnFrame.color = activeColor;

        // The hover and pressed colors follow the same default-or-gold choice as the active color.
        if (isDefault)
        {
            buttonBuy.GetComponent<UIButton>().hover = btnDefaultHoverColor;
            buttonBuy.GetComponent<UIButton>().pressed = btnDefaultPressColor;
        }
        else
        {
            buttonBuy.GetComponent<UIButton>().hover = btnGoldHoverColor;
            buttonBuy.GetComponent<UIButton>().pressed = btnGoldPressColor;
        }

        buttonBuy.Cost = string.Empty + price;
        // The gold flag is the inverse of isDefault.
        buttonBuy.Gold = !isDefault;

        // The description scroll returns to its start so new text is not shown mid-scroll.
        descriptionView.ResetPosition();
    }

    public void UpdateData(int price)
    {
        // Only the cost text changes here; colors, texts and callback stay as the last SetData
        // left them.
        buttonBuy.Cost = string.Empty + price;
    }
    
    public void OnBtnClick()
    {
        // With no stored callback, as after Show, a click does nothing.
        if (null != onBtnClick)
            onBtnClick();
    }
}
