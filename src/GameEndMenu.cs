using System;
using Tanks;
using UnityEngine;

/// <summary>
/// The battle's end: won, lost or drawn, and for a network battle the reward the server pays for
/// the result this menu sends. OK leaves the battle.
/// </summary>
public class GameEndMenu : UIMenu
{
	public UILabel titleLabel;
	public UILabel rewardLabel;

	private Action onClose;

	public static UIMenu Show(Action onClose)
	{
		GameObject go = Create<UIRoot, GameEndMenu>("GUI/popups/battle/GameEndMenu", Vector4.zero, true);
		GameEndMenu instance = go.GetComponent<GameEndMenu>();
		instance.onClose = onClose;
		instance.titleLabel.text = Localization.Get("gameEnd." + RTMModel.gameEndStatus);
		bool network = Heap.GameMode == _GameMode.Multi || Heap.battleWithBot;
		instance.rewardLabel.gameObject.SetActive(network);
		if (network)
		{
			instance.rewardLabel.text = Localization.Get("WAIT");
			Query.instance.SendBattleResult(RTMModel.gameEndStatus, delegate(int reward)
			{
				if (instance)
				{
					instance.rewardLabel.text = string.Format(Localization.Get("gameEnd.reward"), reward);
				}
			});
		}
		instance.Init();
		return instance;
	}

	/// <summary>
	/// Leaves the room, when in one, and the battle.
	/// </summary>
	public void OnBtnClickOk()
	{
		ProcessAction(onClose);
		Close();
		if (PhotonNetwork.room != null)
		{
			NetworkMenu.instance.DestroyPhotonObjectsBeforeLoadScene(NetworkMenu._DestroyPhotonObjects.Normal);
		}
		else
		{
			Heap.ReturnToMainScreen();
		}
	}
}
