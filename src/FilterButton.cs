using UnityEngine;

/// <summary>
/// A tab button; its highlight shows while it is the selected one.
/// </summary>
public class FilterButton : MonoBehaviour
{
	public GameObject highlight;

	public void Select(bool selected)
	{
		highlight.SetActive(selected);
	}
}
