/*
 * Offers to unlock a ground plot for a building type. It shows the zone, the next level, the
 * unlock price, the level-1 build price and the production kind, and enables the unlock button
 * only when the player has enough money. The ground texture is loaded in Awake and released in
 * OnDestroy. Unlocking sends a build request and closes at once; OnUnlockGround then reports any
 * error and calls refreshCallback whether or not the request failed.
 */
using UnityEngine;

public class BuildingUnlockGroundPopup : UIMenu {


	public UILabel zoneNameLabel;
	public UILabel unlockPriceLabel;
	public UILabel buildPriceLabel;
	public UILabel productionTypeLabel;
	public UISprite productionTypeIcon;
	public UIButton unlockButton;
	public UILabel buildingNameLabel;
	public UITexture basementImage;
	public BuildingRenderer buildingRenderer;
	public GameObject hintSpawnPoint;
	
	Tanks.UserBuilding building;
	System.Action refreshCallback;
	HintMenu currentHint;

	public void Awake()
	{
		basementImage.mainTexture = DLCManager.GetData<Texture>("Ground");
	}

	public void OnDestroy()
	{
		basementImage.mainTexture = null;
	}

	public static void Show(Tanks.UserBuilding building, System.Action refreshCallback)
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, true, true);
		
		GameObject go = UIMenu.Create<UIRoot, BuildingUnlockGroundPopup>("GUI/popups/buildings/BuildingUnlockGroundPopup", Vector4.zero);
		BuildingUnlockGroundPopup script = go.GetComponent<BuildingUnlockGroundPopup>();
		
		script.building = building;
		script.refreshCallback = refreshCallback;
		script.Init(script.SetData);
	}

	void SetData()
	{
		zoneNameLabel.text = Localization.Get("worldMap.area" + building.zone);

		buildingRenderer.SetData(building.GetBuildingNextLevel(), false);

		buildingNameLabel.text = string.Format(Localization.Get("basementUnlockPopup.step2desc"), Localization.Get(building.type.ToString()));
		unlockPriceLabel.text = building.GetBuildingNextLevel().buildingPrice.ToString();
		// The second price is the level-1 building price for the same type, read from Query.
		buildPriceLabel.text = Query.instance.GetBuildingByLevel(1, building.type).buildingPrice.ToString();

		productionTypeIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(building.type);
		productionTypeLabel.text = Localization.Get(building.type + "_shortDesc");

		// Money is compared on the client against the next level's price before the request can be
		// made.
		unlockButton.isEnabled = (Query.instance.CurrentUser.GetMoney() >= building.GetBuildingNextLevel().buildingPrice);
	}

	public void OnUnlockClick()
	{
		// The popup closes without waiting for the reply, which is handled in OnUnlockGround.
		Query.instance.Build(building, building.type, OnUnlockGround, false);
		Close();
	}

	public void Close()
	{
		(FindObjectOfType(typeof(TopMenu)) as TopMenu).Show(false, false, false, false);
		
		base.Close();
	}
	
	public void OnUnlockGround(string result)
	{
		if(result != null)
		{
			WarningMenu.Show(Localization.Get(result), string.Empty, "Ok");
		}

		// refreshCallback runs even after an error has been shown.
		if(refreshCallback != null)
			refreshCallback();
	}
	
	public void OnInfoClick()
	{
		if(currentHint != null)
			currentHint.Close();
		
		currentHint = HintMenu.Show(hintSpawnPoint, 
			                        Localization.Get(building.type.ToString()),
			                        Localization.Get(building.type + "desc"));
	}
}
