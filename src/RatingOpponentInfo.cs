/*
 * Opens a popup that describes one PvP opponent. Each squad unit is turned into a power, unit and
 * upgrade-set triple for the inherited LogInfoMenu layout. This class then adds the name, level,
 * clan, place and total power.
 */
using UnityEngine;
using System.Collections.Generic;
using Tanks;

public class RatingOpponentInfo : LogInfoMenu
{
	public UILabel placeLabel;
	public UILabel nameLabel;
	public UILabel clanLabel;
	public UILabel levelLabel;
	public UILabel totalPowerLabel;
	
	public static RatingOpponentInfo Show(GameObject parent, UserBattle opponentUserBattle,
		System.Action onClose = null, float? seconds = null)
	{
		var go = Create<UIRoot, RatingOpponentInfo>("GUI/rating/RatingOpponentInfo", null);
		NGUITools.BringForward(go);
		var instance = go.GetComponent<RatingOpponentInfo>();
		instance.onClose = onClose;
		
		// Filling the popup is handed to Init as a callback instead of being done right after
		// creation.
		instance.Init(() => {
			instance.SetData(opponentUserBattle, seconds);
		});
		
		return instance;
	}
	
	private void SetData(UserBattle opponentUserBattle, float? seconds)
	{
		var units = new List<PairValue<int, DefaultUnit, int>>();
		int power = 0;
		foreach (var item in opponentUserBattle.squadUnits)
		{
			units.Add(new PairValue<int, DefaultUnit, int>(item.power, Query.instance.UnitConvert(item).unit,item.GetUpgradesSet()));
			power += item.power;
		}
		
		SetData(units, seconds);
		
		// Adds 90 to the inherited background height after the base SetData has laid out the
		// units. Each call of this method adds it again.
		background.height += 90;
		nameLabel.text = opponentUserBattle.userProfile.name;
		levelLabel.text = opponentUserBattle.userProfile.level.ToString();
		// An opponent without a clan gets an empty clan label.
		clanLabel.text = opponentUserBattle.userProfile.clan != null ? opponentUserBattle.userProfile.clan.name : string.Empty;
		placeLabel.text = opponentUserBattle.place.ToString();
		totalPowerLabel.text = power.ToString();
	}
}
