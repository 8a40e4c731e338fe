/*
 * Fills one opponent row of the rating menu with place, total squad power, strongest tank icon,
 * name, clan and level. Clicks on the fight and info buttons pass the stored UserBattle to the
 * callbacks given to SetData.
 */
using UnityEngine;

public class RatingMenuOpponentRenderer : MonoBehaviour
{
	public UILabel placeLabel;
	public UILabel powerLabel;
	public UILabel nameLabel;
	public UILabel clanLabel;
	public UILabel levelLabel;
	public UITexture bestTankIcon;
	public GameObject btnFight;
	
	private UserBattle data;
	private System.Action<UserBattle> onBtnClickPvp;
	private System.Action<UserBattle> onInfoClick;
	
	public void SetData(int index, UserBattle    data,
	                                System.Action<UserBattle> onBtnClickPvp,
	                                System.Action<UserBattle> onInfoClick)
	{
		this.data          = data;
		this.onBtnClickPvp = onBtnClickPvp;
		this.onInfoClick   = onInfoClick;
		placeLabel.text    = data.place.ToString();
		TutorialElement tutorialElement = btnFight.GetComponent<TutorialElement>();
		if (tutorialElement == null)
			tutorialElement = btnFight.AddComponent<TutorialElement>();
		// Tags the fight button with a per-row tutorial id, for example "RatingMenu_BntFight0" for
		// the first row. The component is added only if it is absent.
		tutorialElement.id = "RatingMenu_BntFight" + index;
		
		int sumPower = 0;
		Tanks.UserUnit bestUnit = null;
		foreach (var item in data.squadUnits)
		{
			sumPower += item.power;
			// A later unit replaces bestUnit only if its power is strictly greater, so on ties the
			// earliest unit is kept.
			bestUnit = bestUnit != null && bestUnit.power >= item.power ? bestUnit : item;
		}
		powerLabel.text = sumPower.ToString();
		if (bestUnit != null)
		{
			var tank        = Query.instance.GetDefaultUnit(bestUnit.unit);
			// Takes the icon from downloaded content first and falls back to the bundled Resources
			// texture when that gives null.
			bestTankIcon.mainTexture = DLCManager.GetData<Texture>(tank.GetIcon());
			if (bestTankIcon.mainTexture == null)
				bestTankIcon.mainTexture = Resources.Load<Texture>("Textures/Tanks/" + tank.GetIcon());
		}
		else
			bestTankIcon.mainTexture = null;
		
		nameLabel.text    = data.userProfile.name;
		clanLabel.text    = (data.userProfile.clan == null) ? string.Empty : data.userProfile.clan.name;
		levelLabel.text   = data.userProfile.level.ToString();
	}
	
	public void OnDestroy()
	{
		// Drops the texture reference when the row is destroyed.
		bestTankIcon.mainTexture = null;
	}
	
	public void OnBattleClick()
	{
		if(onBtnClickPvp != null)
			onBtnClickPvp(data);
	}
	
	public void OnInfoClick()
	{
		if(onInfoClick != null)
			onInfoClick(data);
	}
}
