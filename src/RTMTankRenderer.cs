using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tank of the player's squad on the HUD: its number, name and HP; a click selects it. The
/// selection mark, when given, shows while it is selected.
/// </summary>
public class RTMTankRenderer : MonoBehaviour
{
	public UILabel numberLabel;
	public UILabel nameLabel;
	public UIProgressBar hpBar;
	public Tank tank;

	private GameObject selectionMark;

	public void SetTank(Tank tank, GameObject selectionMark, int number)
	{
		this.tank = tank;
		this.selectionMark = selectionMark;
		numberLabel.text = number.ToString();
		nameLabel.text = tank.unit.unit.name;
		Update();
	}

	private void Update()
	{
		int maxHP = tank.unit.GetBaseMaxHp();
		hpBar.value = maxHP > 0 ? Mathf.Clamp01((float)tank.tower.HP / maxHP) : 0f;
		if (selectionMark != null)
		{
			selectionMark.SetActive(RTMModel.SelectedTanks.Contains(tank));
		}
	}

	private void OnClick()
	{
		RTMModel.SelectManyTanks(new List<Tank> { tank });
	}
}
