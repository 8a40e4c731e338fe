/*
 * Fills one shell entry in an ammo selection list with the shell's name, icon, count and combat
 * stats, and reports the shell through a stored callback when the entry's toggle is switched on.
 */
using System;
using UnityEngine;

using Tanks;

public class AmmoSlotRenderer : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite selectedIcon;

	public UILabel damageLabel;
	public UILabel radiusLabel;
	public UILabel piercingLabel;
	public Color normalColor;
	public Color premiumColor;

	public UILabel countLabel;
	public UISprite premiumAnimation;
	public UISprite titleContainer;
	
	private Action<ShellShop> callback;
	private ShellShop shell;

	public void SetAmmo (ShellShop shell, int count, bool isActive, bool isSelected, Action<ShellShop> callback)
	{
		// A null shell leaves the entry, and its stored shell and callback, as they were.
		if (shell == null) {
			return;
		}
		
		icon.spriteName = shell.icon;
		this.shell = shell;
		this.callback = callback;

		selectedIcon.gameObject.SetActive (isActive);
		
		nameLabel.text = Localization.Get (shell.name);
		countLabel.text = string.Empty + count;
		damageLabel.text = string.Format("{0}-{1}", shell.mindamage, shell.maxdamage);
		// The range is shown multiplied by 30, so a range of 2.5 reads 75.
		radiusLabel.text = string.Empty + (shell.range * 30.0f);
		piercingLabel.text = string.Empty + shell.armor_piercing;
		premiumAnimation.gameObject.SetActive (shell.gold > 0);
		titleContainer.color = shell.gold > 0 ? premiumColor : normalColor;
		
		UIToggle toggle = this.GetComponent <UIToggle> ();
		if (toggle != null) {
			toggle.value = isSelected;
		}
	}
	
	public void AmmoSelected(){
		// Toggle changes fire when switched on and off; only switching on reports the shell.
		if (!UIToggle.current.value) {
			return;
		}
		
		if (callback != null)
			callback(this.shell);
	}
};
