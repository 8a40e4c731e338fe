using Tanks;
using UnityEngine;

/// <summary>
/// A slot of a squad: the tank's picture, name and power, or empty.
/// </summary>
public class SelectedUnitSlot : MonoBehaviour
{
	public UITexture icon;
	public UILabel nameLabel;
	public UILabel powerLabel;

	public void SetTank(HangarUnit unit)
	{
		icon.mainTexture = DLCManager.GetData<Texture>(unit.unit.GetIcon()) ?? Resources.Load<Texture>("Textures/Tanks/" + unit.unit.GetIcon());
		nameLabel.text = string.IsNullOrEmpty(unit.name) ? unit.unit.name : unit.name;
		powerLabel.text = unit.power.ToString();
		icon.gameObject.SetActive(true);
	}

	public void UnsetTank()
	{
		icon.mainTexture = null;
		icon.gameObject.SetActive(false);
		nameLabel.text = string.Empty;
		powerLabel.text = string.Empty;
	}
}
