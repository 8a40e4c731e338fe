/*
 * Base class for storage list rows. SetData stores the item and its sell and long-tap callbacks,
 * and the two handlers call those callbacks only when they are set. Subclasses draw the row and
 * override IsPremium.
 */
using System;
using UnityEngine;

public class StorageItemRenderer<T> : MonoBehaviour
{
	protected T data;

	protected Action onBtnClickSell;

	protected Action<T> onLongTap;

	public virtual bool IsPremium()
	{
		return false;
	}

	public virtual void SetData(T data, Action onBtnClickSell = null, Action<T> onLongTap = null)
	{
		this.data = data;
		this.onBtnClickSell = onBtnClickSell;
		this.onLongTap = onLongTap;
	}

	public void OnBtnClickSell()
	{
		if (onBtnClickSell != null)
		{
			onBtnClickSell();
		}
	}

	public void OnLongTap()
	{
		if (onLongTap != null)
		{
			// The long-tap callback receives the item stored by the last SetData call.
			onLongTap(data);
		}
	}
}
