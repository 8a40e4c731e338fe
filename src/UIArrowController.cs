using UnityEngine;

/// <summary>
/// The tutorial's arrow: placed on a point, it points at it from the side its direction gives,
/// offset away from it.
/// </summary>
public class UIArrowController : MonoBehaviour
{
	/// <summary>
	/// Where the arrow points: Down stands above the point.
	/// </summary>
	public enum ArrowDirection
	{
		Down,
		Up,
		Left,
		Right
	}

	public UISprite arrow;

	void Awake()
	{
		Hide();
	}

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
	}

	public void SetData(ArrowDirection direction, float offset)
	{
		// The sprite points down unturned.
		switch (direction)
		{
			case ArrowDirection.Down:
				arrow.transform.localPosition = new Vector3(0f, offset);
				arrow.transform.localEulerAngles = Vector3.zero;
				break;
			case ArrowDirection.Up:
				arrow.transform.localPosition = new Vector3(0f, -offset);
				arrow.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
				break;
			case ArrowDirection.Left:
				arrow.transform.localPosition = new Vector3(offset, 0f);
				arrow.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
				break;
			case ArrowDirection.Right:
				arrow.transform.localPosition = new Vector3(-offset, 0f);
				arrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				break;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
