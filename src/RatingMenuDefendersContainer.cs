/*
 * Shows the player's defending squad in five slots with its total power, plus a badge counting new
 * battle logs. SetData rebuilds the grid from unit IDs and drops the log cache. The log button
 * clears the new-log counter and then shows the battle logs. The logs are fetched from
 * RadarService only when no cached list exists, and the result is kept for later clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using Tanks;

public class RatingMenuDefendersContainer : MonoBehaviour
{
	public UILabel powerLabel;
	public UIGrid defendersGrid;
	public UILabel logCountLabel;
	public UIWidget logCountContainer;
	public GameObject tankPrefab;
	
	List<UserBattleLog> userBattleLogsCache;
	System.Action adjustCallback;
		
	public void SetData(int[] units, System.Action adjustCallback = null)
	{
		this.adjustCallback = adjustCallback;
		userBattleLogsCache = null;
		UIUtility.ClearUIGridOrTable(defendersGrid.transform);
		UpdateNewLogsCount();
		
		int sumPower = 0;
		// The grid always gets five slots. IDs past the fifth are ignored and missing ones leave
		// empty slots, so three IDs give three tanks and two empty slots.
		for (int i=0; i<5; ++i)
		{
			var slot = NGUITools.AddChild(defendersGrid.gameObject, tankPrefab);
			slot.GetComponent<BoxCollider>().enabled = false;
			if (units.Length > i)
			{
				var unit = Query.instance.GetHangarUnitByID(units[i]);
				slot.GetComponent<SelectedUnitSlot>().SetTank(unit);
				sumPower += unit.power;
			}
			else
			{
				slot.GetComponent<SelectedUnitSlot>().UnsetTank();
			}
		}
		
		powerLabel.text = sumPower.ToString();
		
		defendersGrid.Reposition();
	}
	
	void UpdateNewLogsCount()
	{
		logCountContainer.gameObject.SetActive(Tanks.Heap.newLogsCount > 0);
		
		// Counts above nine show as "9+".
		logCountLabel.text = (Tanks.Heap.newLogsCount <= 9) ? string.Empty + Tanks.Heap.newLogsCount : "9+";
	}
	
	public void OnAdjustClick()
	{
		if (this.adjustCallback != null)
			this.adjustCallback();
	}

	
	public void OnLogClick()
	{
		var battleRequestResult = FightService.Instance.GetCache<BattleRequestResult>();
		// Zeroes both the cached request result and the shared counter, so the following update
		// hides the badge.
		Tanks.Heap.newLogsCount = battleRequestResult.newLogs = 0;
		UpdateNewLogsCount();
				
		if (userBattleLogsCache != null)
		{
			LogMenu.Show(userBattleLogsCache);
		}
		else
		{
			ActionScreen.Show(Localization.Get("WAIT"), string.Empty);
			
			RadarService.Instance.ListZonesBattleLogs(
				null,
				(UserBattleLog[] data) => {							
					userBattleLogsCache = new List<UserBattleLog>(data);
					ActionScreen.Hide();
					LogMenu.Show(userBattleLogsCache);
				},
				(RequestResult result) => {
					userBattleLogsCache = new List<UserBattleLog>();
					ActionScreen.Hide();
					LogMenu.Show(userBattleLogsCache);
		        },
				null
			);
		}
	}
}
