using UnityEngine;

/// <summary>
/// A bar with its value as a number; the second bar shows how far a better value reaches.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	public UIProgressBar progressBar;
	public UIProgressBar betterProgressBar;
	public UILabel labelValue;

	void Awake()
	{
		betterProgressBar.gameObject.SetActive(false);
	}

	public void UpdateProgress(float progress)
	{
		progressBar.value = progress;
	}

	public void UpdateDoubleProgress(float progress, double value)
	{
		progressBar.value = progress;
		labelValue.text = string.Empty + value;
	}

	/// <summary>
	/// Shows the better bar only when it is above the current value.
	/// </summary>
	public void UpdateBetterProgress(float better, float current)
	{
		betterProgressBar.gameObject.SetActive(better > current);
		betterProgressBar.value = better;
	}
}
