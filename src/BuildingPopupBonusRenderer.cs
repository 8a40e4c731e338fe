using UnityEngine;

/// <summary>
/// A bonus row: the bonus's name and value.
/// </summary>
public class BuildingPopupBonusRenderer : MonoBehaviour
{
	public UILabel bonusLabel;
	public UILabel bonusValueLabel;

	public void SetData(string type, int value)
	{
		bonusLabel.text = Localization.Get(type);
		bonusValueLabel.text = value.ToString();
	}
}
