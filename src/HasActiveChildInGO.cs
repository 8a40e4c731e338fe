/*
 * A conditional that succeeds when the tutorial element with tutorialElementId has a direct child
 * named childName that is active itself.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

public class HasActiveChildInGO : BehaviorDesigner.Runtime.Tasks.Conditional
{
    public string tutorialElementId;
    public string childName;

    private GameObject target;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (string.IsNullOrEmpty(tutorialElementId) || string.IsNullOrEmpty(childName))
        {
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        // The first tick only does the lookup and returns Running; the child check starts on the
        // next tick, and a failed lookup is retried each tick.
        if (target == null)
        {
            target = TutorialUtils.getTutorialElementById(tutorialElementId);
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }

        // Only direct children are checked, and activeSelf ignores whether a parent is inactive.
        foreach (Transform child in target.transform)
        {
            if (childName.Equals(child.name) && child.gameObject.activeSelf)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }
        }

        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
    }
}
