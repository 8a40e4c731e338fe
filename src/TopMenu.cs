using UnityEngine;

/// <summary>
/// The bar over the main screen. Show sets which of its parts are up: btnCancelFight while a fight
/// is searched, and the player's battles, money and gold, which popups show over themselves.
/// </summary>
public class TopMenu : UIMenu
{
	public UIButton btnCancelFight;
	public GameObject battles;
	public GameObject money;
	public GameObject gold;

	private void Awake()
	{
		Show(false, false, false);
	}

	public void Show(bool fight, bool battles, bool money, bool gold = false)
	{
		btnCancelFight.gameObject.SetActive(fight);
		this.battles.SetActive(battles);
		this.money.SetActive(money);
		this.gold.SetActive(gold);
	}
}
