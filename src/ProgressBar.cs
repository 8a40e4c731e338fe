using UnityEngine;

/// <summary>
/// The bar on its object filled from 0 to 1, with the value it stands for in its label.
/// </summary>
public class ProgressBar : MonoBehaviour
{
	public UILabel labelValue;

	public void UpdateProgress(float progress, double? value = null)
	{
		GetComponent<UIProgressBar>().value = progress;
		labelValue.text = value.HasValue ? value.Value.ToString("0.#") : string.Empty;
	}
}
