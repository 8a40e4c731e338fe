using UnityEngine;

/// <summary>
/// The spinner over a list while it loads; a failed load shows its message instead.
/// </summary>
public class UILoadingBlock : MonoBehaviour
{
	public UISprite spinner;

	public UILabel labelFail;

	public void Reset()
	{
		TweenAlpha.Begin(spinner.gameObject, 0f, 1f);
		labelFail.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fades the spinner in or out over fadeTime seconds.
	/// </summary>
	public void Show(bool show, float fadeTime)
	{
		TweenAlpha.Begin(spinner.gameObject, fadeTime, show ? 1f : 0f);
	}

	public void Fail(string message)
	{
		TweenAlpha.Begin(spinner.gameObject, 0f, 0f);
		labelFail.text = message;
		labelFail.gameObject.SetActive(true);
	}
}
