using System;
using Tanks;
using UnityEngine;

/// <summary>
/// A crew's name, tier, level, side and skills. The crew's skill i opens at tier i + 1 and gains a
/// level with each tier after; a passive skill stops at its top level.
/// </summary>
public class CrewInfo : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel tierLabel;
	public UILabel levelLabel;
	public UISprite flag;
	public ProgressBar expBar;
	public UIGrid skillsGrid;
	public GameObject activeSkillPrefab;
	public GameObject passiveSkillPrefab;

	public void SetData(UserCrew crew)
	{
		nameLabel.text = Localization.Get(crew.name);
		tierLabel.text = Heap.romanTierSymbols[crew.tier];
		levelLabel.text = (crew.level - (crew.tier - 1) * 10).ToString();
		flag.spriteName = UnitSideIcon.GetSideFlag2(crew.side);
		expBar.UpdateProgress(crew.levelProgress);

		UIUtility.ClearUIGridOrTable(skillsGrid.transform);
		int[] skills = Query.instance.GetCrew(crew).skills;
		bool wounded = crew.wounds.Count > 0;
		for (int i = 0; i < skills.Length; i++)
		{
			int level = crew.tier - i;
			if (Query.instance.GetSkill(skills[i], 1).type == Skills.SkillType.Active)
			{
				NGUITools.AddChild(skillsGrid.gameObject, activeSkillPrefab).GetComponent<ActiveSkillDescriptionRenderer>().SetData(skills[i], level, i + 1, wounded);
			}
			else
			{
				level = Math.Min(level, (int)PassiveSkillDescriptionRenderer.PASSIVE_SKILL_MAX_LEVEL);
				NGUITools.AddChild(skillsGrid.gameObject, passiveSkillPrefab).GetComponent<PassiveSkillDescriptionRenderer>().SetData(skills[i], level, i + 1, wounded);
			}
		}
		skillsGrid.Reposition();
	}
}
