using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

/// <summary>
/// The squad for a network battle: at most slotsCount tanks of the hangar (a click on a tank takes it
/// out of the squad or into it), the power-ups the player has, and the fight that starts the search.
/// The waiting screen shows the same squad (createNewSelected, UpdateSelectedPowerUps).
/// </summary>
public class SelectionUnits : UIMenu
{
	public static SelectionUnits instance;

	public UILabel gameTypeLabel;
	public UILabel powerLabel;
	public UIGrid squadGrid;
	public UIGrid hangarGrid;
	public UIGrid powerUpGrid;
	public GameObject slotPrefab;
	public GameObject powerUpPrefab;
	public int slotsCount = 5;

	public UIGrid unitsGrid;
	public UIToggle unitPrefab;

	private readonly List<SelectedUnitSlot> slots = new List<SelectedUnitSlot>();
	private Action<int[]> onSelect;
	private Action onCancel;

	public static SelectionUnits Show()
	{
		GameObject go = Create<UIRoot, SelectionUnits>("GUI/popups/multiplayer/SelectionUnits", Vector4.zero);
		instance = go.GetComponent<SelectionUnits>();
		instance.Init(instance.SetData);
		return instance;
	}

	/// <summary>
	/// The first tanks of the hangar and all the power-ups to begin with.
	/// </summary>
	private void SetData()
	{
		Heap.selectedUnits = Query.instance.GetHangar().Take(slotsCount).Select(u => u.id).ToList();
		Heap.selectedPowerUps = Query.instance.userPowerUps.Select(p => new UserItem(Query.instance.CurrentUser.id, p.id, ItemService.Instance.items.FirstOrDefault(i => i.Value.customId == p.power.id).Key, p.num)).ToList();
		gameTypeLabel.text = GetLocaleGameType();
		UpdateSelectedPowerUps(powerUpGrid, true);
		Refresh();
	}

	private void Refresh()
	{
		slots.Clear();
		createNewSelected(squadGrid, false);
		UIUtility.ClearUIGridOrTable(hangarGrid.transform);
		foreach (HangarUnit unit in Query.instance.GetHangar().Where(u => !Heap.selectedUnits.Contains(u.id)))
		{
			AddSlot(hangarGrid, unit, false);
		}
		hangarGrid.Reposition();
		Heap.selectedSquadTotalPower = Heap.selectedUnits.Sum(id => Query.instance.GetHangarUnitByID(id).power);
		powerLabel.text = Heap.sumCost.ToString();
	}

	/// <summary>
	/// The squad in slotsCount slots, the empty ones last; locked slots take no clicks.
	/// </summary>
	public void createNewSelected(UIGrid grid, bool locked)
	{
		UIUtility.ClearUIGridOrTable(grid.transform);
		for (int i = 0; i < slotsCount; i++)
		{
			AddSlot(grid, i < Heap.selectedUnits.Count ? Query.instance.GetHangarUnitByID(Heap.selectedUnits[i]) : null, locked);
		}
		grid.Reposition();
	}

	private void AddSlot(UIGrid grid, HangarUnit unit, bool locked)
	{
		SelectedUnitSlot slot = NGUITools.AddChild(grid.gameObject, slotPrefab).GetComponent<SelectedUnitSlot>();
		if (unit != null)
		{
			slot.SetTank(unit);
		}
		else
		{
			slot.UnsetTank();
		}
		slot.GetComponent<Collider>().enabled = !locked;
		slots.Add(slot);
	}

	/// <summary>
	/// Marks the slots of the tank; null marks none.
	/// </summary>
	public void SetSelected(HangarUnit unit)
	{
		foreach (SelectedUnitSlot slot in slots)
		{
			if (slot)
			{
				slot.selectedFrame.SetActive(unit != null && slot.unit == unit);
			}
		}
	}

	/// <summary>
	/// A tank of the squad leaves it; one of the hangar joins it while there is room.
	/// </summary>
	public void OnSlotClick(SelectedUnitSlot slot)
	{
		if (slot.unit == null)
		{
			return;
		}
		if (!Heap.selectedUnits.Remove(slot.unit.id))
		{
			if (Heap.selectedUnits.Count >= slotsCount)
			{
				FastPopup.Show(Localization.Get("SQUAD_FULL"));
				return;
			}
			Heap.selectedUnits.Add(slot.unit.id);
		}
		Refresh();
		SetSelected(slot.unit);
	}

	/// <summary>
	/// The power-ups the player takes to battle; locked ones take no clicks.
	/// </summary>
	public void UpdateSelectedPowerUps(UIGrid grid, bool locked)
	{
		UIUtility.ClearUIGridOrTable(grid.transform);
		foreach (UserItem item in Heap.selectedPowerUps)
		{
			RTMPowerUpRenderer renderer = NGUITools.AddChild(grid.gameObject, powerUpPrefab).GetComponent<RTMPowerUpRenderer>();
			renderer.Set(item);
			renderer.button.GetComponent<Collider>().enabled = !locked;
		}
		grid.Reposition();
	}

	public string GetLocaleGameType()
	{
		return Localization.Get("gameType." + Heap.currentMultiPlayerBattleType);
	}

	/// <summary>
	/// Searches a battle for the squad on the waiting screen; a deathmatch is a network deathmatch,
	/// domination and base vs base are fought as the tournament's team battles.
	/// </summary>
	public void OnBtnClickFight()
	{
		if (Heap.selectedUnits.Count == 0)
		{
			FastPopup.Show(Localization.Get("SQUAD_EMPTY"));
			return;
		}
		Heap.GameMode = _GameMode.Multi;
		Heap.currentBattleType = Heap.currentMultiPlayerBattleType == MultiPlayerBattleType.DeathMatch ? BattleType.DeathMatch : BattleType.Tournament;
		NetworkAwaiting.Show(Heap.selectedUnits.Select(id => Query.instance.GetHangarUnitByID(id)).ToArray(), delegate
		{
			Heap.GameMode = _GameMode.none;
		});
		if (Heap.currentBattleType == BattleType.Tournament)
		{
			NetworkMenu.instance.ReadyToBattle(Heap.selectedSquadTotalPower, MissionType.PvPBaseVsBase, 0);
		}
	}

	public void OnBtnClickBack()
	{
		Close();
	}

	/// <summary>
	/// The arena's defenders: a toggle for each hangar tank; OK hands on the chosen ids.
	/// </summary>
	public static void ShowDefenders(Action<int[]> onSetDefenders, IEnumerable<int> squad, Action onCancelDefenders)
	{
		GameObject go = Create<UIRoot, SelectionUnits>("GUI/SelectionUnits", Vector4.zero, true);
		instance = go.GetComponent<SelectionUnits>();
		instance.onSelect = onSetDefenders;
		instance.onCancel = onCancelDefenders;
		foreach (HangarUnit unit in Query.instance.Units)
		{
			GameObject item = NGUITools.AddChild(instance.unitsGrid.gameObject, instance.unitPrefab.gameObject);
			item.name = unit.id.ToString();
			item.GetComponent<UIToggle>().value = squad.Contains(unit.id);
			item.GetComponent<UILabel>().text = (string.IsNullOrEmpty(unit.name) ? unit.unit.name : unit.name) + " " + unit.power;
		}
		instance.unitsGrid.Reposition();
		instance.Init();
	}

	public void OnBtnClickOk()
	{
		int[] selected = unitsGrid.GetChildList().Where(t => t.GetComponent<UIToggle>().value).Select(t => int.Parse(t.name)).ToArray();
		Close();
		if (onSelect != null)
		{
			onSelect(selected);
		}
	}

	public void OnBtnClickCancel()
	{
		Close();
		ProcessAction(onCancel);
	}
}
