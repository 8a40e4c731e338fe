using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// The narrator window over the behaviour-tree tutorial. A click on the background, or on an
/// element whose clicks are blocked, continues: it sets the tree's "Continue" variable, which the
/// tree's steps wait for.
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
