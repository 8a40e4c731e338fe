/*
 * Shows a crew price with a money icon for default crews and a gold icon otherwise.
 */
using UnityEngine;

public class ShopCrewRenderer : MonoBehaviour
{
    public UILabel labelPrice;
    public UISprite iconPrice;

    public void SetData(int price, bool isDefault)
    {
        labelPrice.text = string.Empty + price;
        iconPrice.spriteName = isDefault ? "money" : "gold";
    }
}
