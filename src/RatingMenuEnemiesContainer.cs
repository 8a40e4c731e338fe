/*
 * Shows the PvP opponent list and the number of battles left. Awake puts one opponent renderer
 * into each container. SetData fills the renderers in order and reads the battle limit from
 * settings. The restore popup calls back into this class to refresh the count and the button that
 * buys more battles.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class RatingMenuEnemiesContainer : MonoBehaviour
{
	private List<RatingMenuOpponentRenderer> enemyRenderers = new List<RatingMenuOpponentRenderer>();
	private int maxBattles = 0;
	
	public UIWidget[] enemyContainers;
	public UISprite addBattlesButtonContainer;
	public UILabel availableBattlesLabel;
	public GameObject enemyPrefab;
	
	public void Awake()
	{
		foreach(var cont in enemyContainers)
		{
			var item = NGUITools.AddChild(cont.gameObject, enemyPrefab);
			NGUIToolsExt.BringForwardInParent(cont.gameObject, item);
			enemyRenderers.Add(item.GetComponent<RatingMenuOpponentRenderer>());
		}
	}
	
	public void SetData(List<UserBattle> opponents, System.Action<UserBattle> onBtnClickPvp, System.Action<UserBattle> onInfoClick)
	{
		for(int i = 0; i < enemyRenderers.Count; i++)
		{
			// If there are fewer opponents than renderers, the extra renderers keep whatever they
			// showed before. Opponents beyond the renderer count are not shown.
			if (opponents.Count <= i)
				break;
			
			enemyRenderers[i].SetData(i, opponents[i], onBtnClickPvp, onInfoClick);
		}
		
		maxBattles = (int)Settings.Get<JSONObject>(Def.BattleMaxAttempts).n;
		availableBattlesLabel.text = string.Format(Localization.Get("ratingMenu.availBattles"),
		                                      maxBattles-Query.instance.CurrentUser.battlesCount, maxBattles);
		// The buy-more button shows only once battlesCount reaches the limit. For example, a limit
		// of 5 with 5 used shows it with 0 left.
		addBattlesButtonContainer.gameObject.SetActive(maxBattles <= Query.instance.CurrentUser.battlesCount);
	}
	
	public void OnRestoreBattlesClick()
	{
		// Restoring is offered only when TimeUtility.IsNewDay holds for battlesLastTime; otherwise
		// a warning is shown.
		if (Tanks.Utility.TimeUtility.IsNewDay(Query.instance.CurrentUser.battlesLastTime))
		{
			RatingRestoreBattlePointsPopup.Show(OnSkipOrRestoreResult);
		}
		else
		{
			WarningMenu.Show(Localization.Get("ERRMAXBATTLEATTEMPTSTODAYPURCHASED"), string.Empty, "Ok", null);
		}
	}
	
	/// <summary>
	/// Called back by the restore popup. It reuses the maxBattles value that SetData last read.
	/// </summary>
	public void OnSkipOrRestoreResult()
	{
		availableBattlesLabel.text = string.Format(Localization.Get("ratingMenu.availBattles"),
		                                      maxBattles-Query.instance.CurrentUser.battlesCount, maxBattles);
		addBattlesButtonContainer.gameObject.SetActive(maxBattles <= Query.instance.CurrentUser.battlesCount);
	}
}
