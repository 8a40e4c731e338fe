/*
 * Fills one member row from a ClanMember and decides which action buttons it offers by comparing
 * the current user's rank and id with the member's. The owning list passes callbacks, and each one
 * runs only after its server request succeeds. After a leave or an ownership handover, Query's
 * cached user and clan are updated before the callback runs. Errors and failures only show a
 * warning and leave the row as it was.
 */
using Tanks;
using UnityEngine;

/// <summary>
/// One row of the clan's member list. Expanded, it shows what the player may do with the member:
/// officers kick lower ranks, the owner hands the clan over, and the player leaves (the owner only
/// as the last member).
/// </summary>
public class ClanProfileClanMemberRenderer : MonoBehaviour
{
	public UILabel labelName;

	public UILabel labelLevel;

	public UILabel labelRank;

	public GameObject actions;

	public UIButton buttonKick;

	public UIButton buttonLeave;

	public UIButton buttonChangeOwner;

	private ClanMember member;

	private System.Action onKick;

	private System.Action onLeaveClan;

	private System.Action onOpenProfile;

	private System.Action onExpand;

	private System.Action onChangeClanOwner;

	public void SetData(ClanMember member, int membersCount, bool actionsEnabled, System.Action onKick, System.Action onLeaveClan, System.Action onOpenProfile, System.Action onExpand, System.Action onChangeClanOwner)
	{
		this.member = member;
		this.onKick = onKick;
		this.onLeaveClan = onLeaveClan;
		this.onOpenProfile = onOpenProfile;
		this.onExpand = onExpand;
		this.onChangeClanOwner = onChangeClanOwner;
		User user = Query.instance.CurrentUser;
		bool isSelf = member.id == user.id;
		bool isOwner = user.clan_position == (int)Clan.RankType.RankOwner;
		bool isOfficer = isOwner || user.clan_position == (int)Clan.RankType.RankController;
		labelName.text = member.name;
		labelLevel.text = string.Empty + member.level;
		labelRank.text = Localization.Get("clanRank." + member.position);
		// Kick appears only for an officer viewing someone else whose position number is greater
		// than the officer's own. For example, a user at position 2 sees it on a member at 3 but
		// not on another member at 2.
		buttonKick.gameObject.SetActive(actionsEnabled && !isSelf && isOfficer && member.position > user.clan_position);
		// On the user's own row, a non-owner can always leave, but the owner gets the button only
		// when membersCount is 1.
		buttonLeave.gameObject.SetActive(actionsEnabled && isSelf && (!isOwner || membersCount == 1));
		buttonChangeOwner.gameObject.SetActive(actionsEnabled && !isSelf && isOwner);
		// Each row starts collapsed whatever buttons it enables.
		actions.SetActive(false);
	}

	public void Expand()
	{
		// Toggles rather than opens, so a second call collapses the row again.
		actions.SetActive(!actions.activeSelf);
	}

	public void OnBtnClickExpand()
	{
		if (onExpand != null)
		{
			onExpand();
		}
	}

	public void OnBtnClickProfile()
	{
		if (onOpenProfile != null)
		{
			onOpenProfile();
		}
	}

	public void OnBtnClickKick()
	{
		ClanService.Instance.KickClanMember(member.id, null, delegate
		{
			if (onKick != null)
			{
				onKick();
			}
		}, OnRequestError, OnRequestFail);
	}

	public void OnBtnClickLeave()
	{
		ClanService.Instance.LeaveClan(null, delegate
		{
			// Clears the cached membership once the server agrees, so that anything reading Query
			// already sees the user without a clan when onLeaveClan runs.
			Query.instance.CurrentUser.clan_id = 0;
			Query.instance.CurrentUser.clan_position = 0;
			Query.instance.clan = null;
			if (onLeaveClan != null)
			{
				onLeaveClan();
			}
		}, OnRequestError, OnRequestFail);
	}

	public void OnBtnClickChangeOwner()
	{
		ClanService.Instance.ChangeClanOwner(member.id, null, delegate
		{
			// The user gave away ownership, so their cached rank drops to controller; the new
			// owner's row changes only through the callback's refresh.
			Query.instance.CurrentUser.clan_position = (int)Clan.RankType.RankController;
			if (onChangeClanOwner != null)
			{
				onChangeClanOwner();
			}
		}, OnRequestError, OnRequestFail);
	}

	private void OnRequestError(RequestResult requestResult)
	{
		WarningMenu.Show(Localization.Get(requestResult.ErrorKey), string.Empty, "Ok");
	}

	private void OnRequestFail(string failMessage)
	{
		WarningMenu.Show(Localization.Get(failMessage), string.Empty, "Ok");
	}
}
