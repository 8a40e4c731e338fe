/*
 * Fills one row for a crew's passive or faction skill, showing its level, lock state, progress
 * toward the maximum of 4 and up to two stat bonuses. SetData stores the inputs that OnClick later
 * passes to the locked skill tooltip.
 */
using Tanks;
using UnityEngine;

public class PassiveSkillDescriptionRenderer : MonoBehaviour
{
	public const float PASSIVE_SKILL_MAX_LEVEL = 4f;

	public UILabel nameLabel;

	public UILabel levelLabel;

	public UISprite icon;

	public ProgressBar progressBar;

	public UIWidget lockIcon;

	public UIWidget woundLock;

	public UISprite maxLevelFrame;

	public UISprite flag;

	public UILabel skillTypeLabel;

	public UILabel[] statNames;

	public UILabel[] statValues;

	public UIWidget hintSpawnPoint;

	private int level;

	private int skillId;

	private int tierWhenOpens;

	private Skills skill;

	/// <summary>
	/// A level of 0 or less means the skill is still locked; the skill data is then fetched at
	/// level 1 so its name, icon and stats can still be shown.
	/// </summary>
	public void SetData(int skillId, int level, int tierWhenOpens, bool wound = false, UnitSide side = UnitSide.None)
	{
		this.level = level;
		this.skillId = skillId;
		this.tierWhenOpens = tierWhenOpens;
		skill = Query.instance.GetSkill(skillId, (level >= 1) ? level : 1);
		flag.gameObject.SetActive(side != UnitSide.None);
		flag.spriteName = UnitSideIcon.GetSideFlag2(side);
		icon.spriteName = skill.name;
		// Level 0 or below shows the required tier from romanTierSymbols at index tierWhenOpens,
		// levels 1 to 3 show the level text, and level 4 shows the max level text.
		levelLabel.text = ((level > 0) ? ((level < PASSIVE_SKILL_MAX_LEVEL) ? string.Format(Localization.Get("SKILL_LVL_PARAM"), level) : Localization.Get("officerSchool.maxSkillLevel")) : string.Format(Localization.Get("SKILL_TIER_NEEDED"), Heap.romanTierSymbols[tierWhenOpens]));
		// Picks one of three colours, for locked, in-progress and maxed levels.
		levelLabel.color = ((level <= 0) ? new Color32(227, 33, 29, byte.MaxValue) : ((level < PASSIVE_SKILL_MAX_LEVEL) ? new Color32(215, 177, 81, byte.MaxValue) : new Color32(173, 208, 63, byte.MaxValue)));
		// Faction skills, marked by a side other than None, hide the level label and progress bar
		// and show the side flag instead.
		levelLabel.gameObject.SetActive(side == UnitSide.None);
		nameLabel.text = Localization.Get("skill_" + skill.name);
		skillTypeLabel.text = Localization.Get((side != UnitSide.None) ? "officerSchool.skillTypeFaction" : "officerSchool.skillTypePassive");
		progressBar.gameObject.SetActive(level < PASSIVE_SKILL_MAX_LEVEL && level > 0 && side == UnitSide.None);
		maxLevelFrame.gameObject.SetActive(level == PASSIVE_SKILL_MAX_LEVEL);
		// The fill is level divided by 4, so level 3 gives 0.75.
		progressBar.UpdateProgress(level / PASSIVE_SKILL_MAX_LEVEL);
		woundLock.gameObject.SetActive(wound);
		lockIcon.gameObject.SetActive(level <= 0);
		icon.alpha = ((level > 0) ? 1f : 0.3f);
		statNames[0].gameObject.SetActive(skill.param1 != Skills.ParamType.None);
		statNames[1].gameObject.SetActive(skill.param2 != Skills.ParamType.None);
		statValues[0].gameObject.SetActive(skill.param1 != Skills.ParamType.None);
		statValues[1].gameObject.SetActive(skill.param2 != Skills.ParamType.None);
		if (skill.param1 != Skills.ParamType.None)
		{
			statNames[0].text = Localization.Get("skillParam_" + skill.param1);
			// Non-negative values get an explicit plus sign, so 5 shows as "+5", while -3 keeps
			// its own minus sign.
			statValues[0].text = ((skill.value1 >= 0.0) ? ("+" + skill.value1) : skill.value1.ToString());
		}
		if (skill.param2 != Skills.ParamType.None)
		{
			statNames[1].text = Localization.Get("skillParam_" + skill.param2);
			statValues[1].text = ((skill.value2 >= 0.0) ? ("+" + skill.value2) : skill.value2.ToString());
		}
	}

	public void OnClick()
	{
		// Uses the values stored by the last SetData call and places the tooltip at
		// hintSpawnPoint.
		LockedSkillTooltip.Show(skillId, level, tierWhenOpens, hintSpawnPoint.gameObject);
	}
}
