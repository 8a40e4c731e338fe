/*
 * Shows a building slot as busy or free by switching on exactly one of two sprites.
 */
using UnityEngine;

public class CampaignMapZoneInfoBuildingSlot : MonoBehaviour
{
	public UISprite stateFree;

	public UISprite stateBusy;

	public void SetData(bool isBusy)
	{
		this.stateBusy.gameObject.SetActive(isBusy);
		this.stateFree.gameObject.SetActive(!isBusy);
	}
}
