using Tanks;
using UnityEngine;

/// <summary>
/// A building's picture and name in the popups, with its level when showLevel.
/// </summary>
public class BuildingRenderer : MonoBehaviour
{
	public UITexture image;
	public UILabel nameLabel;
	public UILabel levelLabel;

	private Building building;

	public void SetData(Building building, bool showLevel = false)
	{
		this.building = building;
		image.mainTexture = DLCManager.GetData<Texture>(building.typeEnum.ToString());
		nameLabel.text = Localization.Get(building.typeEnum.ToString());
		levelLabel.text = string.Format(Localization.Get("buildingPopup.level"), building.bLevel);
		levelLabel.gameObject.SetActive(showLevel);
	}

	public Building GetBuilding()
	{
		return building;
	}
}
