/*
 * Shows a reinforcement tank by adding a hangar tank renderer as a child and filling four stat
 * bars from the unit's stats.
 */
using UnityEngine;
using Tanks;

public class PurchasedReinforcementTankRenderer : MonoBehaviour 
{
	public ProgressBar progressBarAttack;
	public ProgressBar progressBarDefense;
	public ProgressBar progressBarAiming;
	public ProgressBar progressDriving;
	public UITexture background;
	public GameObject premium;
	
	public void SetTank(DefaultUnit defaultUnit)
	{
		// The hangar renderer prefab is loaded and instantiated under this object, then given the
		// hangar unit matching the default unit's id.
		GameObject go = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("GUI/popups/hangar/HangarTankRenderer"));
		go.GetComponent<HangarTankRenderer>().SetTank(Query.instance.GetHangarUnitByDefaultID(defaultUnit.id), null);
		
		ShellShop defShell = Query.instance.GetDefaultShell(defaultUnit);
		// Each stat is scaled by 0.1, so a stat of 7 gives 0.7 and a stat of 10 gives 1.0.
		progressBarAttack.UpdateProgress((float) TankStats.GetAttackStat(defaultUnit,defShell) * 0.1f);
		progressBarDefense.UpdateProgress((float) TankStats.GetDefenceStat(defaultUnit) * 0.1f);
		progressBarAiming.UpdateProgress((float) TankStats.GetAimingStat(defaultUnit) * 0.1f);
		progressDriving.UpdateProgress((float) TankStats.GetManevStat(defaultUnit) * 0.1f);
	}
}
