/*
 * Shows a resource icon whose sprite name is the resource type string, with exactly one of a ready
 * or in-process marker active.
 */
using UnityEngine;

public class CampaignMapZoneInfoResourceRenderer : MonoBehaviour
{
	public UISprite icon;

	public UISprite stateReady;

	public UISprite stateProcess;

	public void SetData(string resourceType, bool isReady)
	{
		icon.spriteName = resourceType;
		stateReady.gameObject.SetActive(isReady);
		stateProcess.gameObject.SetActive(!isReady);
	}
}
