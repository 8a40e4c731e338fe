/*
 * Card for one crew member in a list. SetData stores the crew and three callbacks, then draws the
 * name, tier, level within the tier, experience, side flag and tier styling. The click,
 * minus-button and long-tap handlers pass the stored crew to the matching callback when one is
 * set. The getters return fallbacks until a crew is stored. SetLocked, SetEnabled and SetSelected
 * change look or input without touching the data.
 */
using UnityEngine;
using System;
using Tanks;


public class OfficerSchoolCrew : MonoBehaviour
{
    public UITexture bgTexture;
    public UISprite itemContainer;
    public UISprite headerBg;
    public UISprite ribbon;
    public UISprite flag;
    public UISprite buttonContainer;
    public UISprite highlight;
    public UISprite icon;
    public UISprite premiumGlow;
    public BoxCollider collider;

    public UILabel nameLabel;
    public UILabel tierLabel;
    public UILabel levelLabel;
    public UISprite levelUpIndicator;

    public ProgressBar expBar;

    UserCrew crew;

    Action<UserCrew> onClick;
    Action<UserCrew> onButtonClick;
    Action<UserCrew> onLongTap;

    public void Awake()
    {
        bgTexture.mainTexture = DLCManager.GetData<Texture>("crew_slot_02");
    }

    /// <summary>
    /// One header color per tier, indexed by tier minus one, so crew tiers must lie from 1 to 5.
    /// </summary>
    public static readonly Color[] TIER_COLORS =
    {
        new Color32(89, 92, 46, 255),
        new Color32(113, 78, 56, 255),
        new Color32(139, 153, 162, 255),
        new Color32(223, 180, 78, 255),
        new Color32(223, 180, 78, 255),
    };

    public void SetData(
        UserCrew crew,
        bool isSelected = false,
        bool isLocked = false,
        Action<UserCrew> onClick = null,
        Action<UserCrew> onButtonClick = null,
        Action<UserCrew> onLongTap = null)
    {
        // A null crew returns early and leaves the earlier crew and callbacks in place.
        if (crew == null)
            return;

        this.crew = crew;
        this.onClick = onClick;
        this.onButtonClick = onButtonClick;
        this.onLongTap = onLongTap;

        nameLabel.text = Localization.Get(crew.name);
        tierLabel.text = Heap.romanTierSymbols[crew.tier];
        // Levels are counted within each tier in blocks of ten: level 23 at tier 3 shows 23 - 20 =
        // 3.
        levelLabel.text = (crew.level - (crew.tier - 1) * 10).ToString();
        icon.spriteName = crew.name;
        expBar.UpdateProgress(crew.levelProgress);

        flag.spriteName = UnitSideIcon.GetSideFlag2(crew.side);

        // The glow appears for tier 3 and above.
        premiumGlow.gameObject.SetActive(crew.tier >= 3);

        // The sprite name is built from the tier, so tier 2 gives "crew_tier_02".
        ribbon.spriteName = "crew_tier_0" + crew.tier;

        headerBg.color = TIER_COLORS[crew.tier - 1];

        // The indicator shows whenever the total level is a multiple of ten.
        levelUpIndicator.gameObject.SetActive(crew.level % 10 == 0);

        buttonContainer.gameObject.SetActive(isSelected);

        // Uses the primary highlight color, with button visibility set again from isSelected.
        SetSelected(isSelected, true);
    }

    public void SetLocked(bool isLocked = false)
    {
        itemContainer.alpha = !isLocked ? 1 : 0.5f;
    }

    public void SetSelected(bool isSelected = false, bool isPrimary = true, bool showButton = true)
    {
        highlight.gameObject.SetActive(isSelected);
        buttonContainer.gameObject.SetActive(isSelected && showButton);

        SetSelectionColor(isPrimary);
    }

    public void SetEnabled(bool isEnabled = false)
    {
        collider.enabled = isEnabled;
    }

    public void SetSelectionColor(bool isPrimary = true)
    {
        highlight.color = isPrimary ? new Color32(220, 182, 84, 255) : new Color32(178, 211, 73, 255);
    }

    public void MinusButtonClick()
    {
        if (onButtonClick != null)
        {
            onButtonClick(crew);
        }
    }

    public void Click()
    {
        if (onClick != null)
        {
            onClick(crew);
        }
    }

    public void LongTap()
    {
        if (onLongTap != null)
        {
            onLongTap(crew);
        }
    }

    /// <summary>
    /// The getters return -1 for id and level, and 0 for tier, when no crew is stored.
    /// </summary>
    public int GetId()
    {
        return crew != null ? crew.id : -1;
    }

    public int GetLevel()
    {
        return crew != null ? crew.level : -1;
    }

    public UserCrew GetCrew()
    {
        return crew;
    }

    /// <summary>
    /// Tags the background with a tutorial id built from the arguments: index 0, tier 2 and level
    /// 15 give "AcademyCrew_id0_tier2_level15".
    /// </summary>
    public void AddTutorialElement(int index, int tier, int level)
    {
        var element = bgTexture.gameObject.AddComponent<TutorialElement>();
        element.id = String.Format("AcademyCrew_id{0}_tier{1}_level{2}", index, tier, level);
    }


    public int GetTier()
    {
        return crew != null ? crew.tier : 0;
    }


}
