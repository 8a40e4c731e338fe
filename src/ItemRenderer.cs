using System;
using UnityEngine;

/// <summary>
/// One item of a list: its name and how many; a click runs the callback.
/// </summary>
public class ItemRenderer : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelAmount;

	private Action onClick;

	public void SetData(int itemId, float amount, Action onClick)
	{
		ItemParameters parameters;
		labelName.text = ItemService.Instance.GetItemParametersByItemId(itemId, out parameters) ? Localization.Get("item." + parameters.itemConfig.name) : string.Empty;
		labelAmount.text = "x" + amount;
		this.onClick = onClick;
	}

	private void OnClick()
	{
		if (onClick != null)
		{
			onClick();
		}
	}
}
