/*
 * One squad slot that either shows a HangarUnit's icon, name and power, or reverts to an empty
 * placeholder. Clicks are forwarded to the current SelectionUnits instance, if any, which decides
 * what they do.
 */
using Tanks;
using UnityEngine;

/// <summary>
/// A tank's place in the squad: its name and power, or empty.
/// </summary>
public class SelectedUnitSlot : MonoBehaviour
{
	public UITexture icon;
	public UILabel nameLabel;
	public UILabel powerLabel;
	public GameObject selectedFrame;
	public HangarUnit unit;

	public void SetTank(HangarUnit unit)
	{
		this.unit = unit;
		// The icon comes from downloaded content when DLCManager has it, and otherwise from
		// Resources under Textures/Tanks.
		icon.mainTexture = DLCManager.GetData<Texture>(unit.unit.GetIcon()) ?? Resources.Load<Texture>("Textures/Tanks/" + unit.unit.GetIcon());
		icon.gameObject.SetActive(true);
		// A custom name takes priority; an empty or null one falls back to the model's name.
		nameLabel.text = string.IsNullOrEmpty(unit.name) ? unit.unit.name : unit.name;
		powerLabel.text = unit.power.ToString();
		powerLabel.gameObject.SetActive(true);
		selectedFrame.SetActive(false);
	}

	public void UnsetTank()
	{
		unit = null;
		icon.mainTexture = null;
		icon.gameObject.SetActive(false);
		nameLabel.text = Localization.Get("EMPTY_SLOT");
		powerLabel.gameObject.SetActive(false);
		selectedFrame.SetActive(false);
	}

	private void OnClick()
	{
		if (SelectionUnits.instance)
		{
			SelectionUnits.instance.OnSlotClick(this);
		}
	}
}
