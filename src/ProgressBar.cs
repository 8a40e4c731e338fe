using UnityEngine;

/// <summary>
/// A bar from 0 to 1 with an optional number beside it.
/// </summary>
public class ProgressBar : UIProgressBar
{
	public UILabel labelValue;

	/// <summary>
	/// A null number leaves the label as it is.
	/// </summary>
	public void UpdateProgress(float progress, double? number = null)
	{
		value = progress;
		if (number.HasValue)
		{
			labelValue.text = number.Value.ToString();
		}
	}
}
