/*
 * Draws one tile on the base map in one of two modes. The first SetData shows a player's building
 * with its level, lock, upgrade hint, construction timer and ready-resource marker; the second
 * shows a campaign zone entry with greyed art. Each mode rewires the tile's button to its own
 * click callback. For player buildings, Update polls about every half second to advance the
 * construction bar and resource marker, and calls refreshCallback once construction time runs out.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class MapBuildingRenderer : MonoBehaviour
{
	public UITexture image;
	public UIWidget statusContainer;
	public UISprite statusIcon;
	public UILabel statusLabel;
	public ProgressBar statusProgressBar;
	public UISprite icon;
	public UILabel levelLabel;
	public Action refreshCallback;
	public UISprite lockIcon;
	public UISprite bg;
	public UISprite resourceIcon;
	public UIWidget resourceContainer;
	public UISprite levelContainer;
	public UISprite campaignContainer;
	public UILabel campaignLevelLabel;
	public UILabel campaignPlayerLevelLabel;
	public UISprite campaignIcon;
	public UISprite potentialUpgradeIcon;
	public UISprite battleArenaIcon;
	public UISprite battleArenaContainer;
	public UILabel battleArenaRatingLabel;
	public Material inactiveShaderMaterial;
	public bool lockClicks;
	[HideInInspector]
	public UserBuilding userBuilding;
	public Building building;
	/// <summary>
	/// Taken as a snapshot in SetData; UpdateProgress checks this value rather than asking the
	/// building again.
	/// </summary>
	private bool isUnderConstruction;
	
	private const float fxUpdateFrequency = 0.500f;
	private float fxUpdateTime = 0f;
		
		private void Awake()
	{
		// Builds the tile's mesh once on creation; this assumes a PolyMesh sits among the
		// children, otherwise polyMesh is null and the call throws.
		var polyMesh = gameObject.GetComponentInChildren<PolyMesh>();
		polyMesh.BuildMesh();
	}
	
	public void SetData(UserBuilding userBuilding, Action<UserBuilding, GameObject> OnClick, Action refreshCallback)
	{
		this.userBuilding = userBuilding;
		this.refreshCallback = refreshCallback;
		this.isUnderConstruction = userBuilding.IsUnderConstruction();
		
		// Takes the HQ level from zone 1; the default case compares it with the next level's HQ
		// requirement.
		int maxHqLevel = Query.instance.GetUserBuildingsByZone(1).Find(b => b.type == BuildingType.HeadQuarters).GetLevel();
		
		switch (userBuilding.type) 
		{
			case BuildingType.HeadQuarters:
				potentialUpgradeIcon.gameObject.SetActive(
					userBuilding.GetBuildingNextLevel() != null &&
					!userBuilding.IsUnderConstruction() &&
					!(userBuilding.GetBuildingNextLevel().buildingPrice > Query.instance.CurrentUser.GetMoney())
					);
				
				break;
			case BuildingType.BattleArena:
				// Unlike other types, the arena's hint ignores price and HQ level.
				potentialUpgradeIcon.gameObject.SetActive(
					userBuilding.GetBuildingNextLevel() != null &&
					!userBuilding.IsUnderConstruction()
					);
				
				if(!userBuilding.IsUnderConstruction() && userBuilding.GetLevel() > 0) 
				{
					
					battleArenaContainer.gameObject.SetActive(true);
					// Cleared first so that the label stays empty until a cached or requested
					// rating arrives; with no cache, the request writes the label when its
					// response returns.
					battleArenaRatingLabel.text = string.Empty;
					
					var cachedState = FightService.Instance.GetCache<UserBattleStateRequestResult>();
					
					if(cachedState == null) 
					{
						FightService.Instance.GetUserBattleState(null, (battleState) => 
						{
							battleArenaRatingLabel.text = battleState.rating.ToString();
						});
					} else
					{
						battleArenaRatingLabel.text = cachedState.rating.ToString();
						
					}
					
				}
				
				break;
			default:
				// The hint needs a next level, no construction, a high enough HQ and enough money:
				// a next level that needs HQ 4 stays hidden while the HQ is at 3.
				potentialUpgradeIcon.gameObject.SetActive(
					userBuilding.GetBuildingNextLevel() != null &&
					!userBuilding.IsUnderConstruction() &&
					userBuilding.GetBuildingNextLevel().HQLevelReq <= maxHqLevel &&
					!(userBuilding.GetBuildingNextLevel().buildingPrice > Query.instance.CurrentUser.GetMoney())
					);
				break;
		}
		
		// Undoes what the campaign overload sets, so a tile that was filled that way before now
		// shows as a building.
		levelContainer.gameObject.SetActive(true);
		campaignContainer.gameObject.SetActive(false);
		image.material = null;
		image.shader = Shader.Find("Unlit/Transparent Colored");

		if (userBuilding.IsUnderConstruction())
		{
			BuildingHelper.RemoveKnownBuilding(userBuilding.id);
		} else {
			BuildingHelper.AddKnownBuilding(userBuilding.id);
		}
		
		UIButton button = gameObject.GetComponentInChildren<UIButton>();
		List<EventDelegate> onClick = new List<EventDelegate>();
		onClick.Add(new EventDelegate(() => {
			OnClick(userBuilding, gameObject);
		}));
		// Replacing the list instead of adding to it stops repeated SetData calls from stacking
		// click handlers.
		button.onClick = onClick;
		
		levelLabel.text = string.Empty + userBuilding.GetLevel();
		// Level 0 and Ground tiles show no number; level -1 marks a locked tile, which gets the
		// lock icon and no image.
		levelLabel.gameObject.SetActive(userBuilding.GetLevel() > 0 && userBuilding.type != BuildingType.Ground);
		
		lockIcon.gameObject.SetActive(userBuilding.GetLevel() == -1);
		
		icon.spriteName = userBuilding.type + "_building_01";
		
		statusContainer.gameObject.SetActive (userBuilding.IsUnderConstruction());
		
		bg.spriteName = userBuilding.GetBuilding().typeEnum != BuildingType.HeadQuarters ? "building_back_01" : "building_back_02";
		
		// The marker appears when the first collectable resource exceeds the storage size times
		// MainBase.RESOURCE_THRESHOLD; headquarters never show it.
		resourceContainer.gameObject.SetActive (
			userBuilding.GetBuilding().typeEnum != BuildingType.HeadQuarters &&
				userBuilding.CollectableResourses()[0] > userBuilding.GetBuilding().storageSize * MainBase.RESOURCE_THRESHOLD
			);
			
		resourceIcon.spriteName = BuildingHelper.GetResourceImageByBuildingType(userBuilding.GetBuilding().typeEnum);
		
		if (userBuilding.IsUnderConstruction())
		{
			statusLabel.text = BuildingHelper.FormatTime(userBuilding.SecondsLeftToNextLevel() * 1000);
			// buildingTime is multiplied by 60 to compare it with seconds: with 10 and 150 seconds
			// left, the bar is 1 - 150/600 = 0.75.
			statusProgressBar.UpdateProgress(1.0f - (float)userBuilding.SecondsLeftToNextLevel() / (float)(userBuilding.GetBuildingNextLevel().buildingTime * 60));
		}
		
		image.gameObject.SetActive (userBuilding.GetLevel() > -1);
		
		// Texture key: construction_01 while under construction, the Ground texture at level 0,
		// otherwise the building type's name.
		image.mainTexture = DLCManager.GetData <Texture> (
				userBuilding.IsUnderConstruction () ? 
					"construction_01" : 
						(userBuilding.GetLevel() != 0 ? 
						userBuilding.type.ToString() : BuildingType.Ground.ToString())
			);
	}
	
	/// <summary>
	/// In campaign mode the tile stands for a zone labelled zoneId - 1, and its click passes the
	/// zone id.
	/// </summary>
	public void SetData (Building building, int level, int zoneId, Action <int> OnClick, Action refreshCallback, bool isNext = true)
	{
		this.building = building;

		levelContainer.gameObject.SetActive (false);
		statusContainer.gameObject.SetActive (false);
		campaignContainer.gameObject.SetActive (true);

		image.material = inactiveShaderMaterial;
		potentialUpgradeIcon.gameObject.SetActive(false);

		UIButton button = gameObject.GetComponentInChildren <UIButton> ();
			button.onClick = new List<EventDelegate> ();
			button.onClick.Add (new EventDelegate (() => {
				OnClick (zoneId);
			}));
            
		campaignLevelLabel.text = (zoneId - 1).ToString ();
		campaignPlayerLevelLabel.text = string.Format (Localization.Get ("buildingUpgradePopup.labelLevelValue"), Query.instance.GetZone (zoneId).forLevel.ToString ());

		// A tile that isn't the next zone gets the other background, colours at half alpha and a
		// container alpha of 0.75.
		campaignContainer.spriteName = !isNext ? "campaign_back_03" : "campaign_back_02";
		campaignIcon.color = !isNext ? new Color32 (209, 219, 158, 127) : new Color32 (213, 174, 157, 255);
		campaignLevelLabel.color = !isNext ? new Color32 (209, 219, 158, 127) : new Color32 (213, 174, 157, 255);
		campaignPlayerLevelLabel.color = !isNext ? new Color32 (209, 219, 158, 127) : new Color32 (213, 174, 157, 255);
		campaignContainer.alpha = !isNext ? 0.75f : 1f;
		
		// The art appears only when the building's bLevel is above 0.
		image.gameObject.SetActive (building.bLevel > 0);
		image.mainTexture = DLCManager.GetData <Texture> (building.typeEnum.ToString ());

		}
		
	/// <summary>
	/// When both are set, the player building wins; when neither is set, it returns None.
	/// </summary>
	public BuildingType GetBuildingType(){
		if (userBuilding == null && building == null){
			return BuildingType.None;
		}
		
		return this.userBuilding != null ? this.userBuilding.type : this.building.typeEnum;
	}
	
	/// <summary>
	/// Campaign tiles have no userBuilding, so they always report false.
	/// </summary>
	public bool IsBuildingMaxLevel() { 
		return (userBuilding != null && userBuilding.GetBuildingNextLevel() == null);
	}
	
	private void Update(){
		if(userBuilding == null) {
			return;
		}
		
		fxUpdateTime += Time.deltaTime;
        if (fxUpdateTime >= fxUpdateFrequency)
        {
            // Subtracting keeps the leftover time: 0.52 seconds becomes 0.02, so the next call
            // comes 0.48 seconds later.
            fxUpdateTime -= fxUpdateFrequency;
            UpdateProgress();
        }
	}
	
	private void UpdateProgress(){
			if(isUnderConstruction)
			{
				// Once time runs out, refreshCallback is called and the rest is skipped;
				// isUnderConstruction is not reset here, so this repeats on each tick for as long
				// as the tile keeps this data.
				if (userBuilding.SecondsLeftToNextLevel() <= 0) {
					refreshCallback();
					return;
				}
				else {
					statusLabel.text = BuildingHelper.FormatTime(userBuilding.SecondsLeftToNextLevel() * 1000);
					statusProgressBar.UpdateProgress(1.0f - (float)userBuilding.SecondsLeftToNextLevel() / (float)(userBuilding.GetBuildingNextLevel().buildingTime * 60));
				}
			}
			
			if (userBuilding.GetBuilding() == null) {
				return;
			}
			
			// Only producing buildings refresh the ready-resource marker here.
			if(userBuilding.GetBuilding().productionInSeconds > 0)
			{
				resourceContainer.gameObject.SetActive (
				userBuilding.GetBuilding().typeEnum != BuildingType.HeadQuarters &&
					userBuilding.CollectableResourses()[0] > userBuilding.GetBuilding().storageSize * MainBase.RESOURCE_THRESHOLD
					);
			}
	}
	
	private void OnDestroy() {
		image.mainTexture = null;
	}
}
