using Tanks;
using UnityEngine;

/// <summary>
/// A power-up taken to battle and how many are left; its button uses one.
/// </summary>
public class RTMPowerUpRenderer : MonoBehaviour
{
	public UISprite icon;
	public UILabel nameLabel;
	public UILabel countLabel;
	public UIButton button;
	public UserItem item;

	public void Set(UserItem item)
	{
		this.item = item;
		int powerUpId = ItemService.Instance.GetItemCustomIdByItemId(item.itemId);
		PowerUp powerUp = Query.instance.GetPowerUp(powerUpId);
		icon.spriteName = "powerup_" + powerUpId;
		nameLabel.text = powerUp != null ? powerUp.name : string.Empty;
		countLabel.text = item.amount.ToString();
	}

	public void OnBtnClickUse()
	{
		if (item.amount > 0)
		{
			item.amount--;
			Set(item);
			RTMModel.CheckPowerUps();
		}
	}
}
