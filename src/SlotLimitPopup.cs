/*
 * Shows the slot-limit popup and routes its two buttons to caller-supplied actions. Visit hangar
 * runs the first callback and cancel runs the optional onClose, each through ProcessAction, and
 * then both close the popup.
 */
using System;
using UnityEngine;

public class SlotLimitPopup : UIMenu
{
	private Action onBtnCkickVisitHangar;

	private Action onClose;

	public static void Show(Action onBtnCkickVisitHangar, Action onClose = null)
	{
		SlotLimitPopup popup = UIMenu.Create<UIRoot, SlotLimitPopup>("GUI/popups/shop/SlotLimitReached", Vector4.zero).GetComponent<SlotLimitPopup>();
		popup.onBtnCkickVisitHangar = onBtnCkickVisitHangar;
		popup.onClose = onClose;
		popup.Init(null);
	}

	public void OnBtnClickVisitHangar()
	{
		Debug.Log("OnBtnClickVisitHangar!");
		ProcessAction(onBtnCkickVisitHangar);
		Close();
	}

	public void OnBtnClickCancel()
	{
		Debug.Log("OnBtnClickCancel!");
		ProcessAction(onClose);
		Close();
	}
}
