/*
 * An action that asks TutorialLauncher to load the next tutorial once, when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class LoadNextTutorial : BehaviorDesigner.Runtime.Tasks.Action
{
    public override void OnStart()
    {
        TutorialLauncher.Instance().TryLoadNextTutorial();
    }
}
