/*
 * Shows a crew block's price and textures, and keeps the price so GetPrice can return it later.
 */
using UnityEngine;

public class ShopCrewBlockContainer : MonoBehaviour
{
    public UILabel labelPrice;
    public UISprite iconPrice;
    public UILabel labelDiscountPrice;
    public UITexture iconTexture;
	public UITexture iconTieTexture;
	
	int price;
	
	public void SetData(int price, int oldPrice, bool isDefault)
	{
		this.price = price;
		
		// isDefault picks between the two texture keys for both the crew and the tie textures.
		iconTexture.mainTexture = DLCManager.GetData<Texture>(isDefault ? "common_crew_01" : "vetaran_crew_01");
		iconTieTexture.mainTexture = DLCManager.GetData<Texture>(isDefault ? "crew_common_01" : "crew_veteran_01");
		
		labelPrice.text = string.Empty + price;
		iconPrice.spriteName = isDefault ? "money" : "gold";
		// The struck-through old price is shown only when it differs from the current price.
		labelDiscountPrice.gameObject.SetActive(oldPrice != price);
		labelDiscountPrice.text = string.Format("[s]{0}[/s]", oldPrice);
	}
	
	public int GetPrice()
	{
		return price;
	}
}
