using System.Linq;
using UnityEngine;

/// <summary>
/// The tab buttons below it, one of them selected.
/// </summary>
public class FilterButtonsGroup : MonoBehaviour
{
	public void SetSelected(FilterButton selected)
	{
		foreach (FilterButton button in GetComponentsInChildren<FilterButton>(true))
		{
			button.Select(button == selected);
		}
	}

	/// <summary>
	/// Selects the button of that name.
	/// </summary>
	public void SetSelected(string name)
	{
		SetSelected(GetComponentsInChildren<FilterButton>(true).FirstOrDefault(b => b.name == name));
	}
}
