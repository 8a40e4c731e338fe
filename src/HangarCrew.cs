using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A crew's slot: its portrait, tier and level; a tap hands the crew to the slot's callback.
/// </summary>
public class HangarCrew : MonoBehaviour
{
	/// <summary>
	/// Indexed by tier minus 1.
	/// </summary>
	public static readonly Color[] TIER_COLORS = OfficerSchoolCrew.TIER_COLORS;

	public UISprite icon;
	public UISprite ribbon;
	public UISprite flag;
	public UILabel tierLabel;
	public UILabel levelLabel;
	public UISprite editIcon;

	private UserCrew crew;
	private Action<UserCrew> onClick;

	/// <summary>
	/// A locked crew is dimmed; an editable one shows that a tap changes the crew.
	/// </summary>
	public void SetCrew(UserCrew crew, bool isLocked = false, bool isEditable = false, Action<UserCrew> onClick = null)
	{
		this.crew = crew;
		this.onClick = onClick;
		icon.spriteName = crew.name;
		ribbon.spriteName = "crew_tier_0" + crew.tier;
		flag.spriteName = UnitSideIcon.GetSideFlag2(crew.side);
		tierLabel.text = Heap.romanTierSymbols[crew.tier];
		levelLabel.text = (crew.level - (crew.tier - 1) * 10).ToString();
		icon.alpha = isLocked ? 0.5f : 1f;
		editIcon.gameObject.SetActive(isEditable);
	}

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(crew);
		}
	}
}
