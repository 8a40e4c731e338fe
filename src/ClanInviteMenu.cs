/*
 * Popup that sends a clan invitation for the name in its input, which Show prefills. A wait screen
 * covers the UI while the request runs. Each of the three outcomes hides the wait screen first;
 * success then shows a short confirmation and closes the popup, while the error and fail paths
 * only show a warning.
 */
using UnityEngine;

/// <summary>
/// Invites a player, named in the input, into the player's clan.
/// </summary>
public class ClanInviteMenu : UIMenu
{
	public UIInput inputName;

	public static void Show(string name)
	{
		GameObject gameObject = UIMenu.Create<UIRoot, ClanInviteMenu>("GUI/popups/clan/ClanInviteMenu");
		ClanInviteMenu component = gameObject.GetComponent<ClanInviteMenu>();
		component.inputName.value = name;
		component.Init();
	}

	public void OnBtnClickClose()
	{
		Close();
	}

	public void OnBtnClickInvite()
	{
		// Trimmed so that spaces around the typed name are not sent.
		string name = inputName.value.Trim();
		ActionScreen.Show(Localization.Get("WAIT"));
		ClanService.Instance.InviteToClan(name, null, delegate
		{
			ActionScreen.Hide();
			FastPopup.Show(string.Format(Localization.Get("clanInviteMenu.inviteSent"), name), string.Empty, null, null, null, 0.5f);
			Close();
		}, delegate(RequestResult error)
		{
			ActionScreen.Hide();
			WarningMenu.Show(Localization.Get(error.ErrorKey), string.Empty, "Ok");
		}, delegate(string failMessage)
		{
			ActionScreen.Hide();
			WarningMenu.Show(Localization.Get(failMessage), string.Empty, "Ok");
		});
	}
}
