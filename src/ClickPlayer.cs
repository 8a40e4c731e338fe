using UnityEngine;

/// <summary>
/// Plays its object's animation when the object is clicked.
/// </summary>
public class ClickPlayer : MonoBehaviour
{
	private void OnClick()
	{
		if (enabled && animation != null)
		{
			animation.Play();
		}
	}
}
