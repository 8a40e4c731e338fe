/*
 * Storage screen where the player sells owned tanks, crews, power-ups and ammo, one category per
 * tab. Show creates the menu, and once Init runs it fills the balances and opens the tanks tab.
 * Each tab method builds its list, and FillView creates one StorageItemRenderer<T> row per item.
 * FillView wraps the tab's sell handler in a confirmation dialog when asked to, or when the row is
 * premium. Each sell handler checks the money limit and sends the matching sell request. On
 * success, OnSellResult or OnPowerUpSellResult refreshes the balances and rebuilds the tab by
 * calling its Show method again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

public class StorageMenu : UIMenu
{
	/// <summary>
	/// currentTab starts as None, so the first OnBtnClickShowTanks call is not skipped by the
	/// same-tab check.
	/// </summary>
	private enum Tab
	{
		None,
		Tanks,
		Crew,
		PowerUps,
		Ammo
	}

	public GameObject tankItemPrefab;

	public GameObject crewItemPrefab;

	public GameObject powerUpItemPrefab;

	public GameObject ammoItemPrefab;

	public UIGrid uiGrid;

	public UIScrollView uiScrollView;

	public UIScrollBar uiScrollBar;

	public UILabel labelNoItemsAvailable;

	public UILabel labelGoldBalance;

	public UILabel labelMoneyBalance;

	public FilterButtonsGroup buttons;

	private Tab currentTab;

	private Action onClose;

	private Action onGoToArena;

	public static StorageMenu Show(Action onClose = null, Action onGoToArena = null)
	{
		GameObject popupObject = UIMenu.Create<UIRoot, StorageMenu>("GUI/popups/storage/StorageMenu", Vector4.zero);
		StorageMenu instance = popupObject.GetComponent<StorageMenu>();
		instance.onClose = onClose;
		instance.onGoToArena = onGoToArena;
		instance.Init(delegate
		{
			instance.UpdateMoneyGoldBalance();
			instance.OnBtnClickShowTanks();
		});
		return instance;
	}

	public void OnBtnClickShowTanks()
	{
		// Clicking the tab that is already open does nothing. The list is rebuilt only by a tab
		// change or a sell result.
		if (currentTab != Tab.Tanks)
		{
			currentTab = Tab.Tanks;
			buttons.SetSelected(Tab.Tanks.ToString());
			ShowTanks();
		}
	}

	public void OnBtnClickShowCrew()
	{
		if (currentTab != Tab.Crew)
		{
			currentTab = Tab.Crew;
			buttons.SetSelected(Tab.Crew.ToString());
			ShowCrews();
		}
	}

	public void OnBtnClickShowPowerUps()
	{
		if (currentTab != Tab.PowerUps)
		{
			currentTab = Tab.PowerUps;
			buttons.SetSelected(Tab.PowerUps.ToString());
			ShowPowerUps();
		}
	}

	public void OnBtnClickShowAmmo()
	{
		if (currentTab != Tab.Ammo)
		{
			currentTab = Tab.Ammo;
			buttons.SetSelected(Tab.Ammo.ToString());
			ShowAmmo();
		}
	}

	public void OnBtnClickClose()
	{
		Debug.Log("OnBtnClickClose!");
		ProcessAction(onClose);
		Close();
	}

	private void ShowTanks()
	{
		// A copy of the hangar list is taken, so the last-tank check counts the tanks as listed.
		List<HangarUnit> tanks = (Query.instance.GetHangar() == null) ? new List<HangarUnit>(0) : new List<HangarUnit>(Query.instance.GetHangar());
		FillView(tanks, tankItemPrefab, delegate(GameObject go, HangarUnit hangarUnit)
		{
			User user = Query.instance.CurrentUser;
			// The sale is refused when one tank or fewer is listed, so the last listed tank cannot
			// be sold here.
			if (tanks.Count <= 1)
			{
				WarningMenu.Show(Localization.Get("storageMenu.labelCantSellLastTank"), string.Empty, "Ok");
			}
			else if (user.battleSquad.Contains(hangarUnit.id))
			{
				// Tanks in the user's battle squad cannot be sold; the dialog's action runs
				// onGoToArena and closes storage.
				DialogScreen.Show(Localization.Get("storageMenu.labelCantSellRatingDefenderTank"), Localization.Get("ACTION"), delegate
				{
					ProcessAction(onGoToArena);
					Close();
				});
			}
			else
			{
				Action doSellTank = delegate
				{
					Query.instance.SellTank(hangarUnit, delegate
					{
						ActionScreen.Show(Localization.Get("WAIT"));
					}, delegate(string error)
					{
						OnSellResult(error, ShowTanks);
					});
				};
				int sellPrice = Query.instance.SellTankPrice(hangarUnit);
				// If money plus the sale price would exceed LimitMoney, the player must confirm
				// first. For example, 900 money plus a 200 price against a 1000 limit gives 1100 >
				// 1000, so the dialog appears; reaching exactly the limit sells directly.
				if (user.GetMoney() + sellPrice > Query.instance.LimitMoney)
				{
					DialogScreen.Show(Localization.Get("storageMenu.labelStorageLimit"), string.Empty, doSellTank, null, Localization.Get("YES"), Localization.Get("NO"));
				}
				else
				{
					doSellTank();
				}
			}
		}, true, delegate(HangarUnit hangarUnit)
		{
			// A long tap on a tank opens its crew's info only when a crew is assigned.
			if (hangarUnit.crew != null)
			{
				CrewInfoScreen.Show(hangarUnit.crew);
			}
		});
		ShowEmpty(tanks.Count == 0);
	}

	private void ShowCrews()
	{
		// This uses the live crew list, from which the success handler removes the sold crew
		// before the tab is rebuilt.
		List<UserCrew> list = Query.instance.userCrews ?? new List<UserCrew>(0);
		FillView(list, crewItemPrefab, delegate(GameObject go, UserCrew userCrew)
		{
			int sellMoney = Query.instance.SellCrewPrice(userCrew);
			Action doSellCrew = delegate
			{
				BlindBuyService.Instance.SellCrew(userCrew.id, null, delegate
				{
					// A crew sale updates client state here: it unassigns the crew from any hangar
					// tank, removes it, credits the price and raises the hangar and money
					// notifications.
					foreach (HangarUnit item in Query.instance.GetHangar())
					{
						if (item.crew == userCrew)
						{
							item.crew = null;
						}
					}
					Query.instance.userCrews.Remove(userCrew);
					Query.instance.CurrentUser.AddMoney(sellMoney);
					Query.instance.HangarChanged();
					Query.instance.MoneyChanged();
					// Passing an empty error string sends OnSellResult down its success path,
					// which refreshes the balances and rebuilds the tab.
					OnSellResult(string.Empty, ShowCrews);
					AnaliticsManager.Sell(AnaliticsManager._TypeOfGoods.crew, "tier#" + userCrew.tier, sellMoney);
				}, delegate(RequestResult error)
				{
					ActionScreen.Hide();
					// On failure the localized error key is shown and the list is left unchanged.
					WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok");
				});
			};
			if (Query.instance.CurrentUser.GetMoney() + sellMoney > Query.instance.LimitMoney)
			{
				DialogScreen.Show(Localization.Get("storageMenu.labelStorageLimit"), string.Empty, doSellCrew, null, Localization.Get("YES"), Localization.Get("NO"));
			}
			else
			{
				doSellCrew();
			}
		}, true, CrewInfoScreen.Show);
		ShowEmpty(list.Count == 0);
	}

	private void ShowPowerUps()
	{
		List<HangarPowerUp> list = Query.instance.userPowerUps ?? new List<HangarPowerUp>(0);
		FillView(list, powerUpItemPrefab, delegate(GameObject go, HangarPowerUp hangarPowerUp)
		{
			Action doSellPowerUp = delegate
			{
				Query.instance.SellPower(hangarPowerUp.power, delegate
				{
					ActionScreen.Show(Localization.Get("WAIT"));
				}, delegate(string error)
				{
					// Power-up results use a separate handler because the row's count is refreshed
					// in place after a sale.
					OnPowerUpSellResult(error, go, hangarPowerUp, ShowPowerUps);
				});
			};
			int sellPrice = Query.instance.SellPowerPrice(hangarPowerUp.power);
			if (Query.instance.CurrentUser.GetMoney() + sellPrice > Query.instance.LimitMoney)
			{
				DialogScreen.Show(Localization.Get("storageMenu.labelStorageLimit"), string.Empty, doSellPowerUp, null, Localization.Get("YES"), Localization.Get("NO"));
			}
			else
			{
				doSellPowerUp();
			}
		}, false);
		ShowEmpty(list.Count == 0);
	}

	private void ShowAmmo()
	{
		List<ShellShop> list = ((Query.instance.shopShells == null) ? new List<ShellShop>(0) : new List<ShellShop>(Query.instance.shopShells));
		// Only shop shells the user owns are listed; a shell with no user record is dropped.
		list = list.FindAll((ShellShop shellShop) => Query.instance.GetUserShell(shellShop.id) != null);
		FillView(list, ammoItemPrefab, delegate(GameObject go, ShellShop shellShop)
		{
			Action doSellAmmo = delegate
			{
				Query.instance.SellShell(shellShop, delegate
				{
					ActionScreen.Show(Localization.Get("WAIT"));
				}, delegate(string error)
				{
					OnSellResult(error, ShowAmmo);
				});
			};
			int sellPrice = Query.instance.SellShellPrice(shellShop);
			if (Query.instance.CurrentUser.GetMoney() + sellPrice > Query.instance.LimitMoney)
			{
				DialogScreen.Show(Localization.Get("storageMenu.labelStorageLimit"), string.Empty, doSellAmmo, null, Localization.Get("YES"), Localization.Get("NO"));
			}
			else
			{
				doSellAmmo();
			}
		}, false);
		ShowEmpty(list.Count == 0);
	}

	private void ShowEmpty(bool show)
	{
		Debug.Log(show);
		labelNoItemsAvailable.gameObject.SetActive(show);
	}

	/// <summary>
	/// On error this only shows a warning and leaves the list unchanged. On success it refreshes
	/// the balances, shows a short notice and runs nextAction, which is normally the current tab's
	/// rebuild.
	/// </summary>
	private void OnSellResult(string error, Action nextAction)
	{
		ActionScreen.Hide();
		if (!string.IsNullOrEmpty(error))
		{
			WarningMenu.Show(Localization.Get(error), string.Empty, "Ok");
			return;
		}
		UpdateMoneyGoldBalance();
		FastPopup.Show(Localization.Get("SELL_OK"));
		if (nextAction != null)
		{
			nextAction();
		}
	}

	private void OnPowerUpSellResult(string error, GameObject go, HangarPowerUp hangarPowerUp, Action nextAction)
	{
		ActionScreen.Hide();
		if (!string.IsNullOrEmpty(error))
		{
			WarningMenu.Show(Localization.Get(error), string.Empty, "Ok");
			return;
		}
		UpdateMoneyGoldBalance();
		go.GetComponent<StoragePowerUpItemRenderer>().UpdateAmountInStorage(hangarPowerUp);
		FastPopup.Show(Localization.Get("SELL_OK"));
		// The tab is rebuilt only when the stack's num is 0 or less; otherwise the row's count
		// label has already been refreshed in place.
		if (hangarPowerUp.num <= 0 && nextAction != null)
		{
			nextAction();
		}
	}

	/// <summary>
	/// Clears the grid and resets the scroll bar before adding rows, and a null sequence leaves the
	/// grid empty.
	/// </summary>
	private void FillView<T>(IEnumerable<T> dataIterator, GameObject itemPrefab, Action<GameObject, T> onBtnClickSell, bool showConfirm, Action<T> onLongTap = null)
	{
		uiGrid.transform.ClearUIGridOrTable();
		uiScrollBar.value = 0f;
		if (dataIterator == null)
		{
			return;
		}
		foreach (T item in dataIterator)
		{
			// Each row's sell closure captures its own row object and item.
			T dataParameters = item;
			GameObject go = NGUITools.AddChild(uiGrid.gameObject, itemPrefab);
			StorageItemRenderer<T> component = go.GetComponent<StorageItemRenderer<T>>();
			component.SetData(item, delegate
			{
				bool isPremium = component.IsPremium();
				// Premium rows always get a confirmation with the gold-specific message, even on
				// tabs that pass showConfirm as false.
				if (showConfirm || isPremium)
				{
					DialogScreen.Show(Localization.Get((!isPremium) ? "storageMenu.labelDoYoWantSell" : "storageMenu.labelDoYoWantSellIfPurchasedByGold"), Localization.Get("ACTION"), delegate
					{
						onBtnClickSell(go, dataParameters);
					}, null, Localization.Get("YES"), Localization.Get("NO"));
				}
				else
				{
					onBtnClickSell(go, dataParameters);
				}
			}, onLongTap);
		}
		// The scroll view resets its position after the grid finishes laying out the new rows.
		uiGrid.onReposition = uiScrollView.ResetPosition;
		uiGrid.Reposition();
	}

	private void UpdateMoneyGoldBalance()
	{
		User currentUser = Query.instance.CurrentUser;
		// Balances are rounded to whole numbers and show 0 when there is no current user.
		labelGoldBalance.text = string.Format("{0}", (currentUser != null) ? Mathf.RoundToInt(currentUser.gold) : 0);
		labelMoneyBalance.text = string.Format("{0}", (currentUser != null) ? Mathf.RoundToInt(currentUser.GetMoney()) : 0);
	}
}
