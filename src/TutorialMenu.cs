using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// The narrator window over the behaviour-tree tutorial. The tree's steps wait for its "Continue"
/// variable, which the next button sets, and a click on a blocked element as well.
/// </summary>
public class TutorialMenu : MonoBehaviour
{
	public enum NarratorType
	{
		General,
		Engineer
	}

	public static TutorialMenu Instance;

	public UISprite portrait;

	void Awake()
	{
		Instance = this;
	}

	public void SetNarratorPortrait(NarratorType narrator)
	{
		portrait.spriteName = "narrator_" + narrator.ToString().ToLower();
	}

	public void OnBtnClickBackgroundAsContinue()
	{
		SharedBool next = new SharedBool();
		next.Value = true;
		TutorialService.Instance.CurrentTutorialTree.SetVariable("Continue", next);
	}
}
