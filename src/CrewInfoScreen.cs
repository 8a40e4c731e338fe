using Tanks;
using UnityEngine;

/// <summary>
/// A crew's card and skills.
/// </summary>
public class CrewInfoScreen : UIMenu
{
	public CrewInfo crewInfo;

	public static void Show(UserCrew crew)
	{
		CrewInfoScreen instance = Create<UIRoot, CrewInfoScreen>("GUI/popups/crewInfoScreen/CrewInfoScreen", Vector4.zero, true).GetComponent<CrewInfoScreen>();
		instance.Init(() => instance.crewInfo.SetData(crew));
	}

	public void OnBtnClickClose()
	{
		Close();
	}
}
