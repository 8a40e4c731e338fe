/*
 * Runs the officer school popup, where the player picks crews from a sorted grid either to promote
 * one crew by spending a second one or to view one crew's details. Show creates the window and
 * hands SetData to Init, and SetData builds the grid and opens the promotion tab. Clicks on grid
 * items go through TrySetCrew and TryRemoveCrew, which fill primaryCrew first and then
 * secondaryCrews. Each selection change rewrites the lock, selection and enabled state of the grid
 * items according to the current mode. The promote button sends both chosen crews to
 * CrewService.Evolve, and on success the selection is cleared and the grid is rebuilt.
 */
using System;
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class OfficerSchoolWindow : UIMenu
{
	/// <summary>
	/// Chooses which page is visible and which selection rules the click handlers apply.
	/// </summary>
	private enum Mode
	{
		PROMOTE,
		TRAIN,
		DETAILS
	}

	public GameObject crewPrefab;

	public UIGrid crewGrid;

	public UIScrollView crewScroll;

	public UISprite promotePrimaryEmptyContainer;

	public UISprite promoteSecondaryEmptyContainer;

	public UISprite promoteSecondaryContainerHighlight;

	public UISprite promoteSecondaryContainerTitleContainer;

	public UISprite promoteButtonHighlight;

	public UISprite promoteButtonGradient;

	public UIGrid promoteButtonGrid;

	public UILabel promoteCostLabel;

	public UIButton promoteButton;

	public UILabel crewCountLabel;

	public UIWidget promotePage;

	public UIWidget detailsPage;

	public UIWidget detailsFullPage;

	public UIWidget detailsEmptyPage;

	public UIButton promoteTabButton;

	public UILabel promoteTabLabel;

	public UIButton trainTabButton;

	public UILabel trainTabLabel;

	public UIButton detailsTabButton;

	public UILabel detailsTabLabel;

	public Color activeTabColor;

	public Color inactiveTabColor;

	/// <summary>
	/// Set only by the tab handlers; every selection method branches on it, so the new value must
	/// be in place before selections are made for a tab.
	/// </summary>
	private Mode mode;

	/// <summary>
	/// The first crew picked; null means nothing is selected, which makes the next click choose a
	/// primary rather than a secondary.
	/// </summary>
	private UserCrew primaryCrew;

	public HangarCrew promotePrimaryCrew;

	public HangarCrew promoteSecondaryCrew;

	public UIWidget detailsCrewInfoContainer;

	public GameObject crewInfoPrefab;

	private CrewInfo detailsCrewInfo;

	/// <summary>
	/// Crews picked after the primary; in promotion mode SetSecondaryCrew empties it before adding,
	/// so it holds at most one crew.
	/// </summary>
	private List<UserCrew> secondaryCrews = new List<UserCrew>();

	/// <summary>
	/// Places one CrewInfo panel inside the details container, brings it to the front and anchors
	/// it with zero offsets so it fills the container; SetPrimaryCrew fills it in later when in
	/// details mode.
	/// </summary>
	public void Awake()
	{
		GameObject go = NGUITools.AddChild(detailsCrewInfoContainer.gameObject, crewInfoPrefab);
		detailsCrewInfo = go.GetComponent<CrewInfo>();
		NGUIToolsExt.BringForwardInParent(detailsCrewInfoContainer.gameObject, detailsCrewInfo.gameObject);
		detailsCrewInfo.GetComponent<UIWidget>().SetAnchor(detailsCrewInfoContainer.gameObject, 0, 0, 0, 0);
	}

	public static UIMenu Show()
	{
		GameObject go = Create<UIRoot, OfficerSchoolWindow>("GUI/popups/officerSchool/OfficerSchoolWindow", Vector4.zero);
		OfficerSchoolWindow instance = go.GetComponent<OfficerSchoolWindow>();
		instance.Init(instance.SetData);
		return instance;
	}

	public void SetData()
	{
		// The grid must exist before the tab handler runs, because switching tabs filters the grid
		// items.
		LoadCrewList();
		OnPromotionTabClick();
	}

	/// <summary>
	/// Copies the list before sorting so the shared user crew list from Query keeps its own order.
	/// </summary>
	private static List<UserCrew> SortCrews(List<UserCrew> userCrews)
	{
		List<UserCrew> sorted = new List<UserCrew>();
		foreach (UserCrew userCrew in userCrews)
		{
			sorted.Add(userCrew);
		}
		sorted.Sort(crewComparer);
		return sorted;
	}

	/// <summary>
	/// Orders higher tier first, then higher level within a tier: tier 3 level 5 comes before tier
	/// 2 level 40, and tier 2 level 30 comes before tier 2 level 20. Equal tier and level compare
	/// as 0.
	/// </summary>
	private static int crewComparer(UserCrew uc1, UserCrew uc2)
	{
		if (uc1.tier > uc2.tier)
		{
			return -1;
		}
		if (uc1.tier >= uc2.tier)
		{
			if (uc1.level > uc2.level)
			{
				return -1;
			}
			if (uc1.level >= uc2.level)
			{
				return 0;
			}
			return 1;
		}
		return 1;
	}

	/// <summary>
	/// Resets every grid item to the mode's baseline. In promotion only crews whose level is a
	/// multiple of 10 stay selectable, so level 20 is enabled and level 17 is locked; in details
	/// every crew is selectable.
	/// </summary>
	private void Filter()
	{
		if (mode == Mode.PROMOTE)
		{
			int childCount = crewGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetLocked(component.GetLevel() % 10 != 0);
				component.SetEnabled(component.GetLevel() % 10 == 0);
			}
		}
		if (mode == Mode.DETAILS)
		{
			int childCount = crewGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetLocked(false);
				component.SetEnabled(true);
			}
		}
	}

	private void LoadCrewList()
	{
		// Clears old items first so that a reload after a promotion does not duplicate entries.
		UIUtility.ClearUIGridOrTable(crewGrid.transform);
		List<UserCrew> sortedCrews = SortCrews(Query.instance.userCrews);
		int tutorialIndex = 0;
		foreach (UserCrew crew in sortedCrews)
		{
			GameObject go = NGUITools.AddChild(crewGrid.gameObject, crewPrefab);
			OfficerSchoolCrew component = go.GetComponent<OfficerSchoolCrew>();
			// Items start unlocked and unselected; the tab handlers call Filter afterwards to
			// apply the mode's rules.
			component.SetData(crew, isSelected: false, isLocked: false, OnCrewClick, OnCrewClickRemove, OnLongTap);
			// Only tier 1 crews at max level get tutorial markers, numbered from 1 in sorted
			// order.
			if (crew.tier == 1 && crew.IsMaxLevel())
			{
				tutorialIndex++;
				component.AddTutorialElement(tutorialIndex, crew.tier, 10);
			}
		}
		// Shows the number of owned crews against the limit, such as "12/20".
		crewCountLabel.text = Query.instance.userCrews.Count + "/" + Query.instance.LimitCrew();
		crewGrid.Reposition();
		// Reposition lays out the new items before the scroll view returns to its start.
		crewScroll.ResetPosition();
	}

	private void OnCrewClick(UserCrew crew)
	{
		TrySetCrew(crew);
	}

	private void OnCrewClickRemove(UserCrew crew)
	{
		TryRemoveCrew(crew);
	}

	private void OnLongTap(UserCrew crew)
	{
		CrewInfoScreen.Show(crew);
	}

	/// <summary>
	/// The first click picks the primary crew; any later click while a primary exists picks a
	/// secondary.
	/// </summary>
	private void TrySetCrew(UserCrew crew)
	{
		if (primaryCrew == null)
		{
			SetPrimaryCrew(crew);
		}
		else
		{
			SetSecondaryCrew(crew);
		}
	}

	/// <summary>
	/// Removing the primary also clears the secondaries, and other crews are removed as secondaries
	/// only if one is chosen. Nothing happens when no primary is set, which covers the null passed
	/// from ResetSelection.
	/// </summary>
	private void TryRemoveCrew(UserCrew crew)
	{
		if (primaryCrew != null)
		{
			if (primaryCrew.id == crew.id)
			{
				RemovePrimaryCrew(primaryCrew);
			}
			else if (secondaryCrews.Count != 0)
			{
				RemoveSecondaryCrew(crew);
			}
		}
	}

	/// <summary>
	/// In promotion mode, every other crew is locked unless it has the primary's tier and a level
	/// that is a multiple of 10. For a tier 2 primary, a tier 2 level 30 crew stays selectable
	/// while a tier 3 level 10 crew is locked.
	/// </summary>
	private void SetPrimaryCrew(UserCrew crew)
	{
		primaryCrew = crew;
		int childCount = crewGrid.transform.childCount;
		if (mode == Mode.PROMOTE)
		{
			promotePrimaryEmptyContainer.gameObject.SetActive(value: false);
			promotePrimaryCrew.gameObject.SetActive(value: true);
			promotePrimaryCrew.SetCrew(crew, isLocked: false, isEditable: false, RemovePrimaryCrew);
			promoteSecondaryContainerHighlight.gameObject.SetActive(value: true);
			// Tier colours are indexed from zero, so tier 1 uses entry 0.
			promoteSecondaryContainerTitleContainer.color = HangarCrew.TIER_COLORS[primaryCrew.tier - 1];
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetLocked(component.GetId() != crew.id && (component.GetLevel() % 10 != 0 || crew.tier != component.GetTier()));
				component.SetSelected(component.GetId() == crew.id, isPrimary: true, showButton: true);
				component.SetEnabled(component.GetId() != crew.id && component.GetLevel() % 10 == 0 && crew.tier == component.GetTier());
			}
			RefreshPromoteButtonState();
		}
		// In details mode the chosen crew replaces the panel contents, and grid items show no
		// remove button.
		if (mode == Mode.DETAILS)
		{
			detailsCrewInfo.SetData(primaryCrew);
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetSelected(component.GetId() == crew.id, isPrimary: true, showButton: false);
			}
			detailsEmptyPage.gameObject.SetActive(value: false);
			detailsFullPage.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Clears both selections and returns the grid to the same baseline that Filter applies for the
	/// current mode.
	/// </summary>
	private void RemovePrimaryCrew(UserCrew crew)
	{
		primaryCrew = null;
		secondaryCrews = new List<UserCrew>();
		if (mode == Mode.PROMOTE)
		{
			promotePrimaryEmptyContainer.gameObject.SetActive(value: true);
			promotePrimaryCrew.gameObject.SetActive(value: false);
			promoteSecondaryEmptyContainer.gameObject.SetActive(value: true);
			promoteSecondaryCrew.gameObject.SetActive(value: false);
			promoteSecondaryContainerHighlight.gameObject.SetActive(value: false);
			promoteButtonGradient.gameObject.SetActive(value: false);
			promoteButtonHighlight.gameObject.SetActive(value: false);
			// Goes back to the first tier colour while no primary is chosen.
			promoteSecondaryContainerTitleContainer.color = HangarCrew.TIER_COLORS[0];
			int childCount = crewGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetLocked(component.GetLevel() % 10 != 0);
				component.SetSelected(isSelected: false, isPrimary: true, showButton: true);
				component.SetEnabled(component.GetLevel() % 10 == 0);
			}
			RefreshPromoteButtonState();
		}
		if (mode == Mode.DETAILS)
		{
			int childCount = crewGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				component.SetSelected(isSelected: false, isPrimary: true, showButton: true);
			}
			detailsEmptyPage.gameObject.SetActive(value: true);
			detailsFullPage.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// In promotion mode the whole secondary list is cleared, and only the grid item matching the
	/// passed crew is reset. Details mode has no separate secondary, so this clears the primary
	/// instead.
	/// </summary>
	private void RemoveSecondaryCrew(UserCrew crew)
	{
		if (mode == Mode.PROMOTE)
		{
			secondaryCrews = new List<UserCrew>();
			promoteSecondaryEmptyContainer.gameObject.SetActive(value: true);
			promoteSecondaryCrew.gameObject.SetActive(value: false);
			promoteButtonGradient.gameObject.SetActive(value: false);
			promoteButtonHighlight.gameObject.SetActive(value: false);
			int childCount = crewGrid.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				if (component.GetId() == crew.id)
				{
					component.SetLocked(isLocked: false);
					component.SetSelected(isSelected: false, isPrimary: true, showButton: true);
					component.SetEnabled(isEnabled: true);
					break;
				}
			}
			RefreshPromoteButtonState();
		}
		if (mode == Mode.DETAILS)
		{
			RemovePrimaryCrew(primaryCrew);
		}
	}

	/// <summary>
	/// In promotion mode a new pick replaces any earlier secondary; in details mode a further click
	/// simply shows that crew instead.
	/// </summary>
	private void SetSecondaryCrew(UserCrew crew)
	{
		if (mode == Mode.PROMOTE)
		{
			if (secondaryCrews.Count > 0)
			{
				RemoveSecondaryCrew(secondaryCrews[0]);
			}
			secondaryCrews.Add(crew);
			promoteSecondaryEmptyContainer.gameObject.SetActive(value: false);
			promoteSecondaryCrew.gameObject.SetActive(value: true);
			promoteSecondaryCrew.SetCrew(crew, isLocked: false, isEditable: false, RemoveSecondaryCrew);
			promoteButtonGradient.gameObject.SetActive(value: true);
			promoteButtonHighlight.gameObject.SetActive(value: true);
			int childCount = crewGrid.transform.childCount;
			// Only the picked item is marked; the other items keep the lock state set when the
			// primary was chosen.
			for (int i = 0; i < childCount; i++)
			{
				OfficerSchoolCrew component = crewGrid.transform.GetChild(i).GetComponent<OfficerSchoolCrew>();
				if (component.GetId() == crew.id)
				{
					component.SetSelected(isSelected: true, isPrimary: false, showButton: true);
					break;
				}
			}
			RefreshPromoteButtonState();
		}
		if (mode == Mode.DETAILS)
		{
			SetPrimaryCrew(crew);
		}
	}

	/// <summary>
	/// Enables promotion only when both a primary and a secondary are set. The cost label depends
	/// on the primary alone and shows its evolve price as soon as one is picked.
	/// </summary>
	private void RefreshPromoteButtonState()
	{
		bool canPromote = primaryCrew != null && secondaryCrews.Count > 0 && secondaryCrews[0] != null;
		promoteButton.isEnabled = canPromote;
		promoteButtonGradient.gameObject.SetActive(canPromote);
		promoteButtonHighlight.gameObject.SetActive(canPromote);
		promoteCostLabel.gameObject.SetActive(primaryCrew != null);
		if (primaryCrew != null)
		{
			promoteCostLabel.text = string.Empty + primaryCrew.GetEvolvePrice();
		}
		// Keeps the button contents aligned after the cost label is shown or hidden.
		promoteButtonGrid.Reposition();
	}

	/// <summary>
	/// Reads secondaryCrews[0] directly, relying on the button being enabled only when
	/// RefreshPromoteButtonState found a secondary.
	/// </summary>
	public void OnPromoteClick()
	{
		CrewService.Instance.Evolve(primaryCrew, secondaryCrews[0], null, OnSuccess, OnError, OnFail);
	}

	private void OnError(RequestResult result)
	{
		WarningMenu.Show(Localization.Get(result.ErrorKey), string.Empty, "Ok", null);
	}

	private void OnFail(string result)
	{
		WarningMenu.Show(Localization.Get(result), string.Empty, "Ok", null);
	}

	/// <summary>
	/// The result screen reads primaryCrew before ResetSelection clears it. The grid is then
	/// rebuilt, and Filter reapplies the promotion locks to the new items.
	/// </summary>
	private void OnSuccess(RequestResult result)
	{
		ShopPurchaseComplete.ShowCrew(primaryCrew, Localization.Get("promoteComplete.labelTitle"));
		ResetSelection();
		LoadCrewList();
		Filter();
	}

	public void OnPromotionTabClick()
	{
		promoteTabLabel.color = activeTabColor;
		detailsTabLabel.color = inactiveTabColor;
		promoteTabButton.normalSprite = "tab_01";
		detailsTabButton.normalSprite = "tab_inactive_01";
		// Runs while mode still holds the previous tab, so the widgets reset are those of the page
		// being left.
		ResetSelection();
		mode = Mode.PROMOTE;
		promotePage.gameObject.SetActive(value: true);
		detailsPage.gameObject.SetActive(value: false);
		RefreshPromoteButtonState();
		Filter();
	}

	public void OnDetailsTabClick()
	{
		detailsTabLabel.color = activeTabColor;
		promoteTabLabel.color = inactiveTabColor;
		detailsTabButton.normalSprite = "tab_01";
		promoteTabButton.normalSprite = "tab_inactive_01";
		ResetSelection();
		mode = Mode.DETAILS;
		promotePage.gameObject.SetActive(value: false);
		detailsPage.gameObject.SetActive(value: true);
		detailsFullPage.gameObject.SetActive(value: false);
		detailsEmptyPage.gameObject.SetActive(value: true);
		Filter();
		// Selects the first grid item, which the sort makes the highest tier and level crew, so
		// the details page opens already filled.
		if (crewGrid.transform.childCount > 0)
		{
			SetPrimaryCrew(crewGrid.transform.GetChild(0).GetComponent<OfficerSchoolCrew>().GetCrew());
		}
	}

	/// <summary>
	/// Repeats until the secondary list is empty, then removes the primary; each call resets
	/// widgets under the current mode.
	/// </summary>
	private void ResetSelection()
	{
		while (secondaryCrews.Count > 0)
		{
			TryRemoveCrew(secondaryCrews[0]);
		}
		TryRemoveCrew(primaryCrew);
	}
}
