/*
 * Shows one ammo slot button: a shell's icon and count, or an empty-ammo icon with no count when
 * no shell is given, plus a highlight switched through Highlighted.
 */
using UnityEngine;

public class AmmoButton : MonoBehaviour
{
	public UILabel count;
	public UISprite icon;
	public UISprite highlight;
	
		public bool Highlighted
	{
		set
		{
			highlight.gameObject.SetActive(value);
		}
	}
		
		void Awake()
	{
		Highlighted = false;
	}
	
	public void SetShell (Tanks.ShellShop shell_type, int num)
	{
		if (shell_type != null)
		{
			icon.spriteName = !string.IsNullOrEmpty (shell_type.icon) ? shell_type.icon : "empty_ammo";
			count.text = string.Empty + num;
		} else {
			icon.spriteName = "empty_ammo";
			count.text = string.Empty;
		}
	}
};
