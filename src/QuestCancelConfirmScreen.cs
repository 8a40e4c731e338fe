/*
 * Confirmation dialog for dropping a quest, free or for gold depending on whether the user's
 * QuestDropped flag is set. Init sets button and label visibility from that flag, and the confirm
 * handler calls the matching callback and closes.
 */
using Tanks;
using UnityEngine;

public class QuestCancelConfirmScreen : UIMenu
{
	public UILabel labelHintForFree;

	public UILabel labelHintForGold;

	public UILabel labelButtonPrice;

	public UIButton buttonForGold;

	public UIButton buttonForFree;

	private System.Action cancelForFree;

	private System.Action cancelForGold;

	public static void Show(System.Action cancelForFree = null, System.Action cancelForGold = null)
	{
		GameObject menu = Create<UIRoot, QuestCancelConfirmScreen>("GUI/popups/dailyQuests/QuestCancelConfirmScreen");
		QuestCancelConfirmScreen instance = menu.GetComponent<QuestCancelConfirmScreen>();
		instance.cancelForFree = cancelForFree;
		instance.cancelForGold = cancelForGold;
		instance.Init(delegate
		{
			instance.UpdateButtonStateRemoveQuest();
			instance.UpdateLabelStateRemoveQuest();
		});
	}

	/// <summary>
	/// Destroys the popup's GameObject directly; being declared with new, it runs only when called
	/// through this type.
	/// </summary>
	public new void Close()
	{
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Flag unset runs the free callback and flag set runs the gold one; the popup closes in every
	/// case, even when no callback was given.
	/// </summary>
	public void OnBtnClickRename()
	{
		if (!Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped))
		{
			if (cancelForFree != null)
			{
				cancelForFree();
			}
		}
		else if (cancelForGold != null)
		{
			cancelForGold();
		}
		Close();
	}

	private void UpdateButtonStateRemoveQuest()
	{
		// The free button shows while the flag is unset, and the gold button otherwise.
		bool active = !Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped);
		buttonForFree.gameObject.SetActive(active);
		buttonForGold.gameObject.SetActive(!active);
		labelButtonPrice.text = (Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped) ? Query.instance.QuestDropPrice.ToString() : "0");
	}

	private void UpdateLabelStateRemoveQuest()
	{
		string price = ((Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped)) ? "0" : Query.instance.QuestDropPrice.ToString());
		bool active = !Query.instance.CurrentUser.FlagIsSet(Flags.QuestDropped);
		// The free hint is shown while the flag is unset and the gold hint otherwise.
		labelHintForFree.text = string.Format(Localization.Get("pvpQuests.questRemoveLabelPriceInfo"), price);
		labelHintForFree.gameObject.SetActive(active);
		labelHintForGold.gameObject.SetActive(!active);
	}
}
