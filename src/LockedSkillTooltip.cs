/*
 * Shows a small tooltip for one skill and keeps at most one open, through a static instance. Show
 * closes any open tooltip, creates a new window at the anchor's position and fills it through the
 * Init callback. SetData writes the name, the icon, and either parameter lines or the formatted
 * description. It then sizes the panel clip to the text, starts a three-second close timer, and
 * calls Layout to keep the tooltip on screen.
 */
using Tanks;
using UnityEngine;

public class LockedSkillTooltip : UIMenu
{

    public UILabel skillNameLabel;
    public UILabel skillDescLabel;
    public UILabel unlocksAtLabel;
    public UILabel statValues;
    public UISprite skillIcon;
    public Transform tooltip;

    /// <summary>
    /// Holds the newest tooltip; Show and Process close through this reference.
    /// </summary>
    static LockedSkillTooltip instance;
    public static void Show(int skillId, int level, int tier, GameObject anchor)
    {
        if(instance != null)
        {
            instance.Close();
        }
        GameObject window = UIMenu.Create<UIRoot, LockedSkillTooltip>(
            "GUI/popups/crewInfoScreen/LockedSkillTooltip", new Vector4(0, 0, 0, 0));

        instance = window.GetComponent<LockedSkillTooltip>();
        instance.tooltip.transform.position = anchor.transform.position;

        instance.Init(() => 
        {
            instance.SetData(skillId, level, tier);
        });
    }

    void SetData(int skillId, int level, int tier)
    {
        // Same clamp as the skill row: a level of 0 or less is read as level 1.
        var skill = Query.instance.GetSkill(skillId, level <= 0 ? 1 : level);
        // If no skill exists for the id, the tooltip closes at once.
        if (skill == null)
        {
            Close();
            return;
        }

        skillIcon.spriteName = skill.name;

        skillNameLabel.text = Localization.Get("skill_" + skill.name);

        // Non-active skills list up to two parameters, pairing each name line with a value line.
        // Values of zero or more get a leading "+", so 5 shows "+5" and -3 shows "-3".
        if (skill.type != Skills.SkillType.Active)
        {
            skillDescLabel.text = string.Empty;
            statValues.text = string.Empty;
            if (skill.param1 != Skills.ParamType.None)
            {
                skillDescLabel.text = Localization.Get("skillParam_" + skill.param1);
                statValues.text = skill.value1 >= 0 ? "+" + skill.value1 : skill.value1.ToString();
            }
            if (skill.param2 != Skills.ParamType.None)
            {
                // The second line follows the first parameter's line, if there is one.
                string newLine = skill.param1 != Skills.ParamType.None ? "\n" : string.Empty;
                skillDescLabel.text += newLine + Localization.Get("skillParam_" + skill.param2);
                statValues.text += newLine + (skill.value2 >= 0 ? "+" + skill.value2 : skill.value2.ToString());
            }
        }
        else
        {
            skillDescLabel.text = string.Format(Localization.Get("skillDesc_" + skill.name), string.Empty, skill.value1, skill.value2,
                skill.value3, skill.value4, skill.value5, skill.value6);
            statValues.text = string.Empty;
        }
        // The unlock line is shown only for level 0 or below, but its text is set every time, so
        // tier must always be a valid romanTierSymbols index.
        unlocksAtLabel.gameObject.SetActive(level <= 0);
        unlocksAtLabel.text = string.Format(Localization.Get("officerSchool.unlocksAt"), Tanks.Heap.romanTierSymbols[tier]);

        Vector4 panelClip = tooltip.GetComponent<UIPanel>().clipRange;
        // The clip height follows the description: label height plus 78.
        panelClip.w = skillDescLabel.height + 78;
        tooltip.GetComponent<UIPanel>().clipRange = panelClip;
        // The tooltip closes after three seconds even if it is never clicked.
        StartCoroutine(Process(3));
        Layout();
    }

    /// <summary>
    /// Converts the tooltip position to screen space with the UIRoot's camera, and clamps each axis
    /// so half the panel fits inside NGUITools.screenSize. It then converts back and brings the
    /// tooltip forward. For example, a 200-wide panel at screen x 50 moves to x 100.
    /// </summary>
    void Layout()
    {
        Camera camera = (Object.FindObjectOfType(typeof(UIRoot)) as UIRoot).GetComponentInChildren<Camera>();
        Vector3 screenPosition = camera.WorldToScreenPoint(tooltip.transform.position);
        Vector3 clampedPosition = new Vector3(screenPosition.x, screenPosition.y, screenPosition.z);

        UIPanel panel = tooltip.GetComponent<UIPanel>();
        if(screenPosition.x - panel.width / 2 < 0)
        {
            clampedPosition.x = panel.width / 2;
        }
        if (screenPosition.x + panel.width / 2 > NGUITools.screenSize.x)
        {
            clampedPosition.x = NGUITools.screenSize.x - panel.width / 2;
        }
        if (screenPosition.y - panel.height / 2 < 0)
        {

            clampedPosition.y = panel.height / 2;
        }
        if (screenPosition.y + panel.height / 2 > NGUITools.screenSize.y)
        {
            clampedPosition.y = NGUITools.screenSize.y - panel.height / 2;
        }

        tooltip.transform.position = camera.ScreenToWorldPoint(clampedPosition);
        NGUITools.BringForward(tooltip.gameObject);

    }
    System.Collections.IEnumerator Process(float? seconds)
    {
        // A null seconds value waits zero seconds.
        yield return new WaitForSeconds(seconds.GetValueOrDefault());
        if(instance != null)
            instance.Close();
    }

    public void OnClick()
    {
        Close();
    }


}
