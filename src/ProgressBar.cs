using UnityEngine;

/// <summary>
/// A bar from 0 to 1 with an optional number beside it, and a better value shown behind it.
/// </summary>
public class ProgressBar : UIProgressBar
{
	public UILabel labelValue;
	public UIProgressBar betterProgressBar;

	void Awake()
	{
		betterProgressBar.gameObject.SetActive(false);
	}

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

	public void UpdateDoubleProgress(float progress, double number)
	{
		UpdateProgress(progress, number);
	}

	/// <summary>
	/// The better value shows only while it is above the current one.
	/// </summary>
	public void UpdateBetterProgress(float better, float current)
	{
		betterProgressBar.gameObject.SetActive(better > current);
		betterProgressBar.value = better;
	}
}
