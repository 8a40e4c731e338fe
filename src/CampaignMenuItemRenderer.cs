/*
 * Fills one reward cell by switching among four views: a vehicle texture, a default icon with an
 * amount label, an item renderer, or a placeholder for an unknown reward. Each public entry point
 * first sets every view's active state, so whichever was shown before is replaced. The tank
 * container and item renderer are only touched when assigned, tested through Unity's
 * object-to-bool conversion. The default and random containers are used without that test.
 * OnDestroy clears the vehicle texture reference.
 */
using Tanks;
using UnityEngine;

public class CampaignMenuItemRenderer : MonoBehaviour
{
	public UILabel labelAmount;

	public UISprite icon;

	public UITexture iconTank;

	public UIAtlas crewAtlas;

	public UIAtlas powerUpAtlas;

	public GameObject defaultContainer;

	public GameObject tankContainer;

	public ItemRenderer itemRenderer;

	public UIWidget randomItemContainer;

	public void SetVechicleData(string icon)
	{
		this.defaultContainer.SetActive(value: false);

		if ((bool)this.itemRenderer)
		{
			itemRenderer.gameObject.SetActive(value: false);
		}
		
		if ((bool)this.tankContainer)
		{
			tankContainer.SetActive(value: true);
		}
		
		this.randomItemContainer.gameObject.SetActive(value: false);

		// The texture is looked up in DLC data first, and loaded from "Textures/Tanks/<icon>" in
		// Resources only when that returns null.
		this.iconTank.mainTexture = DLCManager.GetData<Texture>(icon);

		if (this.iconTank.mainTexture == null)
		{
			this.iconTank.mainTexture = Resources.Load<Texture>("Textures/Tanks/" + icon);
		}
	}
	
	public void OnDestroy()
	{
		if (iconTank != null)
		{
			// Drops the vehicle texture reference when the renderer is destroyed.
			iconTank.mainTexture = null;
		}
	}

	public void SetData(BonusType bonusType, int amount, int rewardItem)
	{
		defaultContainer.SetActive(value: true);
		
		if ((bool)this.tankContainer)
		{
			tankContainer.SetActive(value: false);
		}
		
		if ((bool)this.itemRenderer)
		{
			this.itemRenderer.gameObject.SetActive(value: false);
		}
		
		this.randomItemContainer.gameObject.SetActive(value: false);

		switch (bonusType)
		{
			case BonusType.Crew:
			{
				icon.atlas = this.crewAtlas;
				// The reward item is the crew; an unknown one gets an empty sprite name.
				UserCrew crew = Query.instance.GetUserCrew(rewardItem);
				this.icon.spriteName = ((crew == null) ? string.Empty : crew.name);
				break;
			}
			case BonusType.PowerUp:
			{
				PowerUp powerUp = Query.instance.GetPowerUp(rewardItem);
				this.icon.atlas = this.powerUpAtlas;
				this.icon.spriteName = ((powerUp == null) ? string.Empty : powerUp.GetIcon());
				break;
			}
			case BonusType.Item:
			{
				// An item reward uses the item renderer in place of the default icon container.
				this.defaultContainer.SetActive(value: false);

				this.itemRenderer.gameObject.SetActive(true);

				// The renderer is filled only when the item service knows this id; the returned
				// parameters themselves are not read.
				if (ItemService.Instance.GetItemParametersByItemId(rewardItem, out ItemParameters itemParams))
				{
					this.itemRenderer.SetData(rewardItem, amount, null);
				}
				break;
			}
			default:
				// Other bonus types keep whatever atlas is currently set and take their sprite
				// name from Bonus.
				icon.spriteName = Bonus.GetBonusImage(bonusType);
				break;
		}
		labelAmount.text = string.Empty + amount;
		// The amount label shows only for positive amounts and never for crew; for example, 0
		// coins or a crew reward of 1 both hide it.
		labelAmount.gameObject.SetActive(amount > 0 && bonusType != BonusType.Crew);
	}

	/// <summary>
	/// Hides every other view and shows only the random-item container.
	/// </summary>
	public void ShowUnknownItem()
	{
		this.defaultContainer.SetActive(value: false);

		if ((bool)this.tankContainer)
		{
			tankContainer.SetActive(value: false);
		}
		
		if ((bool)this.itemRenderer)
		{
			this.itemRenderer.gameObject.SetActive(value: false);
		}
		
		this.randomItemContainer.gameObject.SetActive(value: true);
	}
}
