using Tanks;
using UnityEngine;

/// <summary>
/// The battle's menu: back to the battle, or give it up (a loss in a network battle).
/// </summary>
public class RTMMenu : UIMenu
{
	public static void Show()
	{
		GameObject go = Create<UIRoot, RTMMenu>("GUI/popups/battle/RTMMenu", Vector4.zero, true);
		go.GetComponent<RTMMenu>().Init();
	}

	public void OnBtnClickContinue()
	{
		RTMScreen.instance.BlockUITap(false);
		Close();
	}

	public void OnBtnClickExit()
	{
		Close();
		if (PhotonNetwork.room != null)
		{
			NetworkMenu.instance.DestroyPhotonObjectsBeforeLoadScene(NetworkMenu._DestroyPhotonObjects.ForceExit);
		}
		else
		{
			Heap.ReturnToMainScreen();
		}
	}
}
