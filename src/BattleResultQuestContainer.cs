/*
 * Fills a fixed set of quest rows on the battle result screen from the current user's quests,
 * looked up slot by slot, and hides the rows left over. SetData also stores the callback that the
 * claim button later forwards to. Until SetData has run, a claim click does nothing. ShowQuests
 * and HideQuests switch between the quest view and the no-quests label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tanks;

public class BattleResultQuestContainer : MonoBehaviour
{
	public List<QuestUIElement> quests;

	public BattleResultPlayerRenderer playerInfoContainer;
	public UISprite questContainer;
	public UILabel noQuestsLabel;
    private Action onClaimReward;

    public void ShowQuests()
	{
		noQuestsLabel.gameObject.SetActive(false);
        playerInfoContainer.gameObject.SetActive(true);
		questContainer.gameObject.SetActive(true);
	}

	public void HideQuests()
	{
		noQuestsLabel.gameObject.SetActive(true);
		playerInfoContainer.gameObject.SetActive(false);
		questContainer.gameObject.SetActive(false);
    }

    public void SetData(UserBattleResult user, Action onClaimReward)
	{
		List<UserQuest> userQuests = new List<UserQuest>();

        for (int i = 0; i < quests.Count; i++)
        {
            // A slot is kept only if it holds exactly one quest whose timeComplete is not -1 and
            // which is not both completed and timed (timeComplete > 0). Kept quests are packed to
            // the front, so if slot 1 is skipped, row 1 shows slot 2's quest.
            List<UserQuest> slotQuests = Query.instance.QuestsBySlot(i);
            if (slotQuests.Count != 1 || slotQuests[0].timeComplete == -1 || (slotQuests[0].IsCompleted () && slotQuests[0].timeComplete > 0))
                continue;
			
			userQuests.Add(slotQuests[0]);
		}

		// Rows past the number of kept quests are hidden. Rows that get a quest are only refreshed
		// here and are not re-shown.
		for (int i = 0; i < quests.Count; i++)
		{
			if (i < userQuests.Count)
			{
				UpdateData(quests[i], userQuests[i]);
			}
			else
			{	
				quests[i].Hide();
			}
		}

        this.onClaimReward = onClaimReward;
	}

    private void UpdateData(QuestUIElement questUiElement, UserQuest userQuest)
    {
        questUiElement.labelQuestTitle.text = Localization.Get("pvpQuests." + userQuest.questId);
        questUiElement.labelQuestData.text = userQuest.GetProgressString().Trim();

        // A completed quest gets the completed icon and its claim button in place of the progress
        // text.
        questUiElement.iconQuest.spriteName = userQuest.IsCompleted() ? "completed_icons_01" : "progress_icons_01";
        questUiElement.ShowClaim(userQuest.IsCompleted());
    }

    public void OnBtnClickClaimReward()
    {
        if (onClaimReward != null)
        {
            onClaimReward.Invoke();
        }
    }
}

[Serializable]
public class QuestUIElement
{
    public GameObject container;
    public UISprite iconQuest;
    public UILabel labelQuestTitle;
    public UILabel labelQuestData;
    public UIWidget claimButtonContainer;

    public void Hide()
    {
        container.gameObject.SetActive(false);
    }

    public void Show()
    {
        container.gameObject.SetActive(true);
    }

    public void ShowClaim(bool isCompleted)
    {
        labelQuestData.gameObject.SetActive(!isCompleted);
        claimButtonContainer.gameObject.SetActive(isCompleted);
    }
}
