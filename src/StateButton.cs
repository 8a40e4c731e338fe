using UnityEngine;

/// <summary>
/// A HUD button that stays lit while its mode is on.
/// </summary>
public class StateButton : MonoBehaviour
{
	public GameObject selectedState;
	public bool selected;

	public void Select(bool value)
	{
		selected = value;
		selectedState.SetActive(value);
	}
}
