/*
 * Fills one skill row from a skill id, level and unlock tier. It looks up the skill data, writes
 * the icon, name, localized description and a level caption, toggles the lock and wound overlays,
 * and resizes the row to fit the description. A click opens LockedSkillTooltip with the values
 * stored by the last SetData call, so SetData has to run before any click.
 */
using UnityEngine;

public class ActiveSkillDescriptionRenderer : MonoBehaviour
{
    public const float ACTIVE_SKILL_MAX_LEVEL = 5;

    [SerializeField] public UILabel nameLabel;
    [SerializeField] public UILabel levelLabel;
    [SerializeField] public UILabel descLabel;
    [SerializeField] public UISprite icon;
    [SerializeField] public UIWidget woundLayer;
    [SerializeField] public UISprite lockIcon;

    int level;
    int skillId;
    int tierWhenOpens;

    const int RESIZE_CONTAINER_AFTER = 45;
    Tanks.Skills skill;

    [SerializeField] public UIWidget hintSpawnPoint;

    public void SetData(int skillId, int level, int tierWhenOpens, bool wounded = false)
    {
        this.level = level;
        this.skillId = skillId;
        this.tierWhenOpens = tierWhenOpens;

        // A level of zero or below is looked up as level 1, so a locked skill still has data to
        // show.
        skill = Query.instance.GetSkill(skillId, level >= 1 ? level : 1);
        icon.spriteName = skill.name;

        // There are three cases. Levels 1 to 5 show the level number, levels above 5 show the
        // max-level caption, and 0 or below shows the tier needed, found by indexing
        // romanTierSymbols with tierWhenOpens.
        levelLabel.text = level > 0 ? (level <= ACTIVE_SKILL_MAX_LEVEL ? string.Format(Localization.Get("SKILL_LVL_PARAM"), level)
            : Localization.Get("officerSchool.maxSkillLevel")) : string.Format(Localization.Get("SKILL_TIER_NEEDED"), Tanks.Heap.romanTierSymbols[tierWhenOpens]);
        levelLabel.color = level > 0 ? (level <= ACTIVE_SKILL_MAX_LEVEL ? new Color32(215, 177, 81, 255) : new Color32(173, 208, 63, 255))
            : new Color32(227, 33, 29, 255);

        descLabel.text = string.Format(Localization.Get("skillDesc_" + skill.name), string.Empty, skill.value1, skill.value2,
            skill.value3, skill.value4, skill.value5, skill.value6);

        nameLabel.text = Localization.Get("skill_" + skill.name);

        woundLayer.gameObject.SetActive(wounded);

        lockIcon.gameObject.SetActive(level <= 0);

        icon.alpha = level > 0 ? 1f : 0.3f;


        // A description taller than 45 sets the row to the label height plus 34, so 60 gives 94.
        // Otherwise the row gets a fixed height of 81.
        if (descLabel.height > RESIZE_CONTAINER_AFTER)
        {
            gameObject.GetComponent<UIWidget>().height = descLabel.height + 34;
        }
        else
        {
            gameObject.GetComponent<UIWidget>().height = 81;
        }
    }

    public void OnClick()
    {
        LockedSkillTooltip.Show(skillId, level, tierWhenOpens, hintSpawnPoint.gameObject);
    }
}
