/*
 * A tutorial action that pushes the main base scroll view by writing position into its
 * currentMomentum on every tick; the task never finishes on its own.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

[TaskCategory("Tutorial")]
public class MoveMainBase : BehaviorDesigner.Runtime.Tasks.Action
{
     public Vector3 position;

    /// <summary>
    /// After the first lookup by the "MainBase_ScrollView" element id, the scroll view is cached
    /// statically for all instances.
    /// </summary>
    private static UIScrollView uiScrollView;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (uiScrollView == null)
        {
            GameObject uiScrollViewGo = TutorialUtils.getTutorialElementById("MainBase_ScrollView");
            if (uiScrollViewGo == null)
            {
                // The scroll view element is not in the scene yet, so the task waits without
                // failing.
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }

            uiScrollView = uiScrollViewGo.GetComponent<UIScrollView>();
        }

        if (uiScrollView == null)
        {
            Debug.LogError("UIScrollView not fount for tutorial");
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        uiScrollView.currentMomentum = this.position;

        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
    }
}
