using System;
using UnityEngine;

/// <summary>
/// An item with its icon and count; a click runs onClick, and a selected one shows its frame.
/// </summary>
public class ItemRenderer : MonoBehaviour
{
	public UISprite icon;
	public UILabel labelCount;
	public GameObject selectedFrame;

	private Action onClick;

	public void SetData(int itemId, int count, Action onClick)
	{
		this.onClick = onClick;
		ItemParameters parameters;
		icon.spriteName = ItemService.Instance.GetItemParametersByItemId(itemId, out parameters) ? parameters.itemConfig.name : string.Empty;
		labelCount.text = count.ToString();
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
