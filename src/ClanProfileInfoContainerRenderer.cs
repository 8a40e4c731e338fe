/*
 * Clan members panel. Show stores the clan and callbacks, toggles the object, and reloads the list
 * only when shown. UpdateData clears the grid, requests the members, builds one row each, and lays
 * rows out by hand in RepositionGrid because rows change height when expanded. The expand and
 * invite buttons require owner or controller rank, OnExpandClan refreshes the places and treasury
 * labels, and kicking a member reloads the whole list.
 */
using UnityEngine;

public class ClanProfileInfoContainerRenderer : MonoBehaviour
{
	/// <summary>
	/// Vertical gap between member rows.
	/// </summary>
	private const int GAP = 12;

	public GameObject clanMemberPrefab;

	public GameObject gridClanPlayers;

	public UIScrollView scrollViewClanPlayers;

	public UIScrollBar scrollBar;

	public UILabel labelClanTreasery;

	public UILabel labelClanPlaces;

	public UILoadingBlock loadingBlock;

	private Clan clan;

	private bool actionsEnabled;

	private ClanMember[] clanMembers;

	/// <summary>
	/// The single expanded row, so that opening another row collapses it.
	/// </summary>
	private ClanProfileClanMemberRenderer lastClanMemberRenderer;

	private System.Action onLeaveClan;

	private System.Action onChangeClanOwner;

	/// <summary>
	/// Fields are overwritten even when hiding; when showing, clan must be non-null because
	/// UpdateData reads clan.id.
	/// </summary>
	public void Show(bool show, Clan clan = null, bool actionsEnabled = true, System.Action onLeaveClan = null, System.Action onChangeClanOwner = null)
	{
		this.clan = clan;
		this.actionsEnabled = actionsEnabled;
		this.onLeaveClan = onLeaveClan;
		this.onChangeClanOwner = onChangeClanOwner;
		base.gameObject.SetActive(show);

		if (!show) {
            return;
        }

        UpdateData();
	}

	public void OnBtnClickExpand()
	{
		Clan.RankType rank = (Clan.RankType)Query.instance.CurrentUser.clan_position;
		if (rank == Clan.RankType.RankOwner || rank == Clan.RankType.RankController)
		{
			// An empty array is passed if the member list has not loaded yet.
			ClanExpandMenu.Show(Query.instance.clan, clanMembers ?? new ClanMember[0], OnExpandClan);
		}
		else
		{
			FastPopup.Show(Localization.Get("ERRCLANPOSITIONTOOLOW"), string.Empty, null, null, null, 0.5f);
		}
	}

	public void OnBtnClickInvite()
	{
		Clan.RankType rank = (Clan.RankType)Query.instance.CurrentUser.clan_position;
		if (rank == Clan.RankType.RankOwner || rank == Clan.RankType.RankController)
		{
			ClanInviteMenu.Show(string.Empty);
		}
		else
		{
			FastPopup.Show(Localization.Get("ERRCLANPOSITIONTOOLOW"), string.Empty, null, null, null, 0.5f);
		}
	}

	private void UpdateData()
	{
		// The grid and scroll are reset before the request, so stale rows are gone while loading.
		UIUtility.ClearUIGridOrTable(gridClanPlayers.transform);
		scrollBar.value = 0f;
		loadingBlock.Reset();
		ClanService.Instance.GetClanPlayersByClanId(clan.id, null, delegate(ClanMember[] clanMembers)
		{
			this.clanMembers = clanMembers;
			// Member count over clan places, with 0 places when no clan is set.
			labelClanPlaces.text = string.Format("{0}/{1}", clanMembers.Length, (clan != null) ? clan.places : 0);
            foreach (ClanMember member in clanMembers) {
                GameObject go = NGUITools.AddChild(gridClanPlayers, clanMemberPrefab);
                ClanProfileClanMemberRenderer clanProfileClanMemberRenderer = go.GetComponent<ClanProfileClanMemberRenderer>();
                clanProfileClanMemberRenderer.SetData(member, clanMembers.Length, actionsEnabled, OnKickMember, onLeaveClan, null, delegate {
                    // Each expand collapses the previously expanded renderer first, then toggles
                    // the tapped one. Re-laying out the grid is needed because renderer heights
                    // change when expanded.
                    if (lastClanMemberRenderer != null && lastClanMemberRenderer != clanProfileClanMemberRenderer) {
                        lastClanMemberRenderer.Expand();
                    }

                    clanProfileClanMemberRenderer.Expand();
                    RepositionGrid();
                    // The row is remembered only if its actions are now visible, so tapping an
                    // open row again clears the reference.
                    lastClanMemberRenderer = clanProfileClanMemberRenderer.actions.activeSelf ? clanProfileClanMemberRenderer : null;
                }, onChangeClanOwner);
            }
            // Layout runs once after all rows exist, then the loading block is hidden.
            RepositionGrid();
            loadingBlock.Show(false, 0.5f);
		}, delegate(RequestResult error)
		{
			OnRequestError(error);
		}, delegate(string failMessage)
		{
			OnRequestFail(failMessage);
		});
	}

	private void OnRequestError(RequestResult requestResult)
	{
		// Errors hide the loading block and warn, while failures below show their message inside
		// the loading block.
		loadingBlock.Show(false, 0.5f);
		WarningMenu.Show(Localization.Get(requestResult.ErrorKey), string.Empty, "Ok");
	}

	private void OnRequestFail(string failMessage)
	{
		loadingBlock.Fail(Localization.Get(failMessage));
	}

	private void OnKickMember()
	{
		// A kick rebuilds the whole list from the server.
		UpdateData();
	}

	private void OnExpandClan(int clanPlaces)
	{
		labelClanPlaces.text = string.Format("{0}/{1}", (clanMembers != null) ? clanMembers.Length : 0, clanPlaces);
		// The treasury label is read from the shared clan, which ClanExpandMenu has already
		// charged.
		labelClanTreasery.text = string.Empty + (int)Query.instance.clan.treasury;
	}

	private void RepositionGrid()
	{
		// Works backward from the second-last row: the last row keeps its position and each
		// earlier row sits below the next by that row's height plus GAP. For example, heights 40,
		// 60 and 50 place row 1 at -62 and row 0 at -134.
		float offset = 0f;
		for (int i = gridClanPlayers.transform.childCount - 2; i >= 0; i--)
		{
            Transform child1 = gridClanPlayers.transform.GetChild(i);
            Transform child2 = gridClanPlayers.transform.GetChild(i + 1);
            Bounds relativeWidgetBounds = NGUIMath.CalculateRelativeWidgetBounds(child2);
            offset += relativeWidgetBounds.size.y + GAP;
            child1.localPosition = new Vector3(child1.localPosition.x, (0f - offset), child1.localPosition.z);
		}
		// The scroll bar value is saved and restored around ResetPosition so the view does not
		// jump.
		float value = scrollBar.value;
		scrollViewClanPlayers.ResetPosition();
		scrollBar.value = value;
	}
}
