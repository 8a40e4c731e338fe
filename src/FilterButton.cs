using UnityEngine;

/// <summary>
/// A tab button of a FilterButtonsGroup; the selected one shows the selected sprite.
/// </summary>
public class FilterButton : MonoBehaviour
{
	public void Select(bool selected)
	{
		GetComponent<UIButton>().normalSprite = selected ? "tab_selected" : "tab";
	}
}
