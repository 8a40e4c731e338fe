/*
 * Shows a popup of evolve hints. SetData switches each hint row on or off and sets hasHint, then
 * Show activates the popup, sizes it to its active rows, and can close it after a delay. Show
 * counts the rows SetData left active, so SetData must come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolveHintMenu : MonoBehaviour {

    public UIGrid grid;
    public UIWidget eliteContainer;
    public UIWidget discountContainer;
    public UIWidget reqHqContainer;
    public UIWidget reqTankContainer;
    public UIWidget reqComponentContainer;

    public UILabel hqLevelLabel;
    public UILabel tankLevelLabel;

    public bool hasHint = false;
    public void SetData(bool isElite, bool isDiscount, int hasHQ, int reqHQ, int hasTank, int reqTank, bool reqComponents) {
        eliteContainer.gameObject.SetActive(isElite);
        discountContainer.gameObject.SetActive(isDiscount);

        // The level rows show only when the current level is below the required one, but both
        // labels are filled in either way.
        reqHqContainer.gameObject.SetActive(hasHQ < reqHQ);
        reqTankContainer.gameObject.SetActive(hasTank < reqTank);

        hqLevelLabel.text = string.Format(Localization.Get("evolveMenu.labelHqRequired"), hasHQ, reqHQ);
        tankLevelLabel.text = string.Format(Localization.Get("evolveMenu.labelTankLvlRequired"), hasTank, reqTank);

        reqComponentContainer.gameObject.SetActive(reqComponents);

        // True exactly when at least one row is active.
        hasHint = isElite || isDiscount || hasHQ < reqHQ || hasTank < reqTank || reqComponents;
    }


    public void Show(float? seconds = null) {
        gameObject.SetActive(true);

        grid.Reposition();
        int count = 0;
        foreach (var child in grid.GetChildList()) {
            if (child.gameObject.activeSelf) {
                count++;
            }
        }

        // For example, 3 active rows with a cellHeight of 40 give 3*40+14 = 134.
        GetComponent<UIWidget>().height = (int)(count * grid.cellHeight + 14);

        if (seconds != null) {
            StartCoroutine(Process(seconds));
        }
    }

    IEnumerator Process (float? seconds) {
        // Show starts this only when seconds has a value.
        yield return new WaitForSeconds(seconds.GetValueOrDefault());

        Close();
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public void OnClick() {
        Close();
    }
}
