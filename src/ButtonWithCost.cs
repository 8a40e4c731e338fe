using UnityEngine;

/// <summary>
/// A buy button showing its price and the currency's icon.
/// </summary>
public class ButtonWithCost : MonoBehaviour
{
	public UILabel labelCost;
	public UISprite iconCost;

	public string Cost
	{
		set { labelCost.text = value; }
	}

	public bool Gold
	{
		set { iconCost.spriteName = value ? "gold" : "money"; }
	}

	public bool isEnabled
	{
		set { GetComponent<UIButton>().isEnabled = value; }
	}
}
