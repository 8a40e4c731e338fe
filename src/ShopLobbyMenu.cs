/*
 * Runs the shop lobby menu. Show builds it from a prefab, stores three button callbacks and hands
 * SetData to Init. SetData shows the available-order count and the no-free-slot warning, and it
 * hides the three info panels. The info button toggles those panels. Storage opens its own menu
 * with Refresh as a callback. Textures are set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopLobbyMenu : UIMenu
{
    public UITexture iconTanks;
    public UITexture iconCrews;
    public UITexture iconPowerUps;
    public UILabel noFreeSlotLabel;
    public UILabel ordersAvailableLabel;
    public UISprite ordersAvailableIcon;
    /// <summary>
    /// The three info panels are addressed by index 0 to 2 in ShowInfo.
    /// </summary>
    public List<GameObject> infoData = new List<GameObject>(3);

    private Action onBtnClickreinfocements;
    private Action onBtnClickCrews;
    private Action onBtnClickPowerUps;

    public static ShopLobbyMenu Show(Action onBtnClickreinfocements, Action onBtnClickCrews, Action onBtnClickPowerUps)
    {
        var go = Create<UIRoot, ShopLobbyMenu>("GUI/popups/shop/lobby/ShopLobbyMenu", Vector4.zero);
        var smenu = go.GetComponent<ShopLobbyMenu>();
        smenu.onBtnClickreinfocements = onBtnClickreinfocements;
        smenu.onBtnClickCrews = onBtnClickCrews;
        smenu.onBtnClickPowerUps = onBtnClickPowerUps;
        // SetData is passed to Init rather than called here.
        smenu.Init(smenu.SetData);

        return smenu;
    }

    public void Awake()
    {
        iconTanks.mainTexture = DLCManager.GetData<Texture>("shop_tank_01");
        iconCrews.mainTexture = DLCManager.GetData<Texture>("shop_crew_01");
        iconPowerUps.mainTexture = DLCManager.GetData<Texture>("power_ups_01");
    }

    public void OnBtnClickShowTanks()
    {
        Debug.Log("OnBtnClickShowTanks!");
        ProcessAction(onBtnClickreinfocements);
    }

    public void OnBtnClickShowCrews()
    {
        Debug.Log("OnBtnClickShowCrews!");
        ProcessAction(onBtnClickCrews);
    }

    public void OnBtnClickShowPowerUps()
    {
        Debug.Log("OnBtnClickShowPowerUps!");
        ProcessAction(onBtnClickPowerUps);
    }

    public void OnBtnClickShowStorage()
    {
        Debug.Log("OnBtnClickShowStorage!");
        // Refresh is passed to the storage menu so it can rerun SetData.
        StorageMenu.Show(Refresh, MainScreen.instance.ShowRatingMenu);
    }

    public void OnBtnClickShowInfo()
    {
        Debug.Log("OnBtnClickShowInfo!");
        // Each panel is toggled on its own, so the three flip together only if they start in the
        // same state.
        ShowInfo(0);
        ShowInfo(1);
        ShowInfo(2);
    }

    void ShowInfo(int id, bool hide = false)
    {
        var infoObject = infoData[id];
        // With hide set the panel is always turned off. Otherwise it flips, e.g. an active panel
        // becomes inactive.
        infoObject.SetActive(!hide && !infoObject.activeSelf);
    }

    void SetData()
    {
        var count = Query.instance.GetBlindBuyOrdersCount(string.Empty);
        var noFreeSlotsExist = !Query.instance.HasFreeTankSlots();
        // The order label and icon appear only when at least one order is available.
        ordersAvailableLabel.gameObject.SetActive(count > 0);
        ordersAvailableIcon.gameObject.SetActive(count > 0);
        noFreeSlotLabel.gameObject.SetActive(noFreeSlotsExist);
        // The text is formatted even when the label is hidden at count 0.
        ordersAvailableLabel.text = string.Format(Localization.Get("shopLobbyMenu.ordersAvailable"), count);
        // Every refresh closes all three info panels.
        ShowInfo(0, true);
        ShowInfo(1, true);
        ShowInfo(2, true);
    }

    public void Refresh()
    {
        SetData();
    }

    public void OnDestroy()
    {
        // Texture references are released when the menu is destroyed.
        iconTanks.mainTexture = null;
        iconCrews.mainTexture = null;
        iconPowerUps.mainTexture = null;
    }
}
