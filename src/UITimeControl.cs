using Tanks.Utility;
using UnityEngine;

/// <summary>
/// A label counting down to a local time in ms.
/// </summary>
public class UITimeControl : MonoBehaviour
{
	public UILabel label;

	private double endTime;

	public void Show(bool show, double endTime)
	{
		this.endTime = endTime;
		gameObject.SetActive(show);
		Update();
	}

	private void Update()
	{
		label.text = TimeUtility.FormatSingleTime((float)System.Math.Max(0d, (endTime - Query.GetTimeNow()) / 1000d));
	}
}
