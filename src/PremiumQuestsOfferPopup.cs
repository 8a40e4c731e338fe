/*
 * Popup offering up to three daily quests. Show fills the three items from the quest list, and a
 * click hands the chosen quest to the callback and closes the popup.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class PremiumQuestsOfferPopup : UIMenu {
    public MultiplayerBattleItem item1;

    public MultiplayerBattleItem item2;

    public MultiplayerBattleItem item3;

    private System.Action<UserQuest> onSelection;

    public static void Show(List<UserQuest> dailyQuests, System.Action<UserQuest> onSelection) {
        GameObject menu = Create<UIRoot, PremiumQuestsOfferPopup>("GUI/popups/dailyQuests/QuestListOffer");
        PremiumQuestsOfferPopup instance = menu.GetComponent<PremiumQuestsOfferPopup>();
        instance.onSelection = onSelection;
        instance.Init(delegate {
            // Only quests whose timeComplete equals -1.0 fill slots, in list order, and any beyond
            // the third are ignored. For example, A done with B and C open puts B in item1 and C
            // in item2, and item3 stays unset.
            int slot = 0;
            for (int i = 0; i < dailyQuests.Count; i++) {
                if (dailyQuests[i].timeComplete == -1.0) {
                    switch (slot) {
                        case 0:
                            instance.item1.SetData(dailyQuests[i], instance.onItemClick, null);
                            break;
                        case 1:
                            instance.item2.SetData(dailyQuests[i], instance.onItemClick, null);
                            break;
                        case 2:
                            instance.item3.SetData(dailyQuests[i], instance.onItemClick, null);
                            break;
                    }
                    slot++;
                }
            }
        });
    }

    /// <summary>
    /// The callback is optional; the popup closes either way.
    /// </summary>
    private void onItemClick(UserQuest userQuest) {
        if (onSelection != null) {
            onSelection(userQuest);
        }
        Close();
    }
}
