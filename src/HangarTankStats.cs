using System;
using UnityEngine;
using Tanks;
using Math = System.Math;

public class HangarTankStats : MonoBehaviour {

	public UILabel health;
	public UILabel caliber;
	public UILabel armor;
	public UILabel damagePrimary;
	public UILabel damageSecondary;
	public UILabel rate;
	public UILabel armorPenPrimary;
	public UILabel armorPenSecondary;
	public UILabel accuracy;
	public UILabel rangePrimary;
	public UILabel rangeSecondary;
	public UILabel view;
	public UILabel ammo;
	public UILabel speed;
	
	public ProgressBar barAttack;
	public ProgressBar barDefence;
	public ProgressBar barAiming;
	public ProgressBar barMovement;
	
	/// <summary>
	/// Each panel follows its own tank.
	/// </summary>
	private HangarUnit tank;

	void OnDestroy() {
		SetTank (null);
	}

	public void SetTank(HangarUnit value) {
		
		// Unsubscribes from the old tank before switching, so its onChanged stops calling into
		// this panel.
		if (tank != null) {
			tank.onChanged -= this.TankChanged;
		}
		
		tank = value;
		
		if (tank != null) {
			tank.onChanged += this.TankChanged;
		}
		
		TankChanged ();
	}
	
	private void TankChanged(){
		// Unity's overloaded == reports a destroyed component as null; in that case the handler
		// removes itself and returns.
		if (this == null && tank != null) {
            tank.onChanged -= this.TankChanged;
            return;
        }
		
		if (tank == null) {
		    // With no tank the panel hides itself and stays hidden until something activates it
		    // again.
		    gameObject.SetActive (false);
		    return;
		}
		
		ShowStats ();
	}
	
	public void ShowStats(){
		if (tank == null) {
			return;
		}

		health.text = TankStats.GetMaxHP (tank) + "";
		caliber.text = string.Empty + tank.unit.caliber;
		rate.text = string.Format ("{0:N2}", TankStats.GetRate (tank));
		accuracy.text = GetAccuracy (TankStats.GetMinAccuracy (tank), TankStats.GetMaxAccuracy (tank)) + "";
		view.text = string.Empty + TankStats.GetVisibilityRadius (tank);
		speed.text = string.Empty + Math.Round (TankStats.GetSpeed (tank));
		armor.text = TankStats.GetFrontArmor (tank) + " / " + TankStats.GetSideArmor (tank) + " / " + TankStats.GetBackArmor (tank);
		ammo.text = string.Empty + tank.unit.ammoSize;
		
		double attackStat = TankStats.GetAttackStat (tank);
		double defenceStat = TankStats.GetDefenceStat (tank);
		double aimingStat = TankStats.GetAimingStat (tank);
		double manevStat = TankStats.GetManevStat (tank);
		
		// Stats are on a 0 to 100 scale; the bar takes a 0 to 1 fraction, while the label shows
		// the rounded value.
		barAttack.UpdateDoubleProgress ((float)attackStat * 0.01f, Math.Round (attackStat));
		barDefence.UpdateDoubleProgress ((float)defenceStat * 0.01f, Math.Round (defenceStat));
		barAiming.UpdateDoubleProgress ((float)aimingStat * 0.01f,  Math.Round (aimingStat));
		barMovement.UpdateDoubleProgress ((float)manevStat  * 0.01f,  Math.Round (manevStat));

		ShowAmmoStats ();
	}
	
	public void ShowAmmoStats(){
		// Each shell slot with no shell shows "-".
		damagePrimary.text = tank.shell_type == null ? "-" : TankStats.GetPrimaryMinDamage (tank) + "-" + TankStats.GetPrimaryMaxDamage (tank);
		damageSecondary.text = tank.extra_shell_type == null ? "-" : TankStats.GetSecondaryMinDamage (tank) + "-" + TankStats.GetSecondaryMaxDamage (tank);

		armorPenPrimary.text = tank.shell_type == null ? "-" : TankStats.GetPrimaryMinArmorPen (tank) + "-" + TankStats.GetPrimaryMaxArmorPen(tank);
		armorPenSecondary.text = tank.extra_shell_type == null ? "-" : TankStats.GetSecondaryMinArmorPen (tank) + "-" + TankStats.GetSecondaryMaxArmorPen(tank);
		
		rangePrimary.text = tank.shell_type == null ? "-" : TankStats.GetPrimaryRange (tank) + "";
		rangeSecondary.text = tank.extra_shell_type == null ? "-" : TankStats.GetSecondaryRange (tank) + "";
	}
		
	/*
	 *  узнать меткость, а затем вставить в формулу. Ниже приложен алгоритм расчета
	 *  П – переменная, равняется значению меткости
	 *	R – итоговый результат переменной, в ней хранится проходящее в подсчетах значение
	 *	
	 *	Алгоритм:
	 *	Умножить П*П
	 *	Вычислить 452.16/R(предыдущее значение                                    
	 *	Вычислить 100/ R(предыдущее значение)                                     
	 *	Сравнить  R(предыдущее значение) и 100. Если результат больше или равен 100, то присвоить R значение 100.
	 *	Округлить R(предыдущее значение) в меньшую сторону, используя математическую функцию Math.Floor
	 *	Отделить дробную часть. Десятую оставить. Соответствующий алгоритм:
	 *	Умножить R(предыдущее значение) на 10
	 *	Округлить R(предыдущее значение) в меньшую сторону, используя математическую функцию Math.Floor
	 *	Вычислить целую часть, используя выражение: R/10(десять)
	 *	Использовав описанный выше алгоритм, получим итоговый R – процент меткости.
	 */
	public static float GetAccuracy (float min, float max)
	{
		float middle = (min + max) / 2;
		
		float result;
		// This equals middle squared divided by 4.5216: middle 15 gives 225 / 4.5216 ≈ 49.76,
		// which floors to 49.7; the result is capped at 100.
		result = 100 / (452.16f / (middle * middle));
		result = Math.Min ( 100, result);	
		result = (float) ( Math.Floor (result * 10) / 10);
		
		return result;
	}
}
