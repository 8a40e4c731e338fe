/*
 * Opens a card for one UserCrew. The labels and icons are filled at once, and the skill list is
 * filled by crewInfo in the Init callback.
 */
using Tanks;
using UnityEngine;

/// <summary>
/// A crew's card: name, tier, level, side and the tank it sits in, with its skills.
/// </summary>
public class CrewInfoScreen : UIMenu
{
	public UISprite icon;
	public UILabel labelName;
	public UILabel labelTier;
	public UILabel labelLevel;
	public UISprite flag;
	public UILabel labelTank;
	public CrewInfo crewInfo;

	public static void Show(UserCrew crew)
	{
		CrewInfoScreen menu = Create<UIRoot, CrewInfoScreen>("GUI/popups/crew/CrewInfoScreen", Vector4.zero, true).GetComponent<CrewInfoScreen>();
		menu.icon.spriteName = crew.name;
		menu.labelName.text = Localization.Get(crew.name);
		// crew.tier indexes Heap.romanTierSymbols directly, so it must lie within that array's
		// bounds.
		menu.labelTier.text = Heap.romanTierSymbols[crew.tier];
		menu.labelLevel.text = string.Format(Localization.Get("PLAYER_LVL_PARAM"), crew.level);
		menu.flag.spriteName = UnitSideIcon.GetSideFlag(crew.side);
		HangarUnit tank = Query.instance.GetCrewTank(crew);
		// Shows the tank's name when Query finds a tank holding this crew, and otherwise the
		// localized free text.
		menu.labelTank.text = tank != null ? string.Format(Localization.Get("crewInfo.inTank_PARAM"), tank.GetName()) : Localization.Get("crewInfo.free");
		menu.Init(() => menu.crewInfo.SetData(crew));
	}

	public void OnBtnClickClose()
	{
		Close();
	}
}
