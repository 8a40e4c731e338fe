using System;
using UnityEngine;

/// <summary>
/// One item of a list: its icon, name and how many; a click runs the callback, and a selected one
/// shows its frame.
/// </summary>
public class ItemRenderer : MonoBehaviour
{
	public UISprite icon;
	public UILabel labelName;
	public UILabel labelAmount;
	public GameObject selectedFrame;

	private Action onClick;

	public void SetData(int itemId, float amount, Action onClick)
	{
		ItemParameters parameters;
		bool known = ItemService.Instance.GetItemParametersByItemId(itemId, out parameters);
		icon.spriteName = known ? parameters.itemConfig.name : string.Empty;
		labelName.text = known ? Localization.Get("item." + parameters.itemConfig.name) : string.Empty;
		labelAmount.text = "x" + amount;
		this.onClick = onClick;
	}

	public void SetSelected(bool selected)
	{
		selectedFrame.SetActive(selected);
	}

	private void OnClick()
	{
		if (onClick != null)
		{
			onClick();
		}
	}
}
