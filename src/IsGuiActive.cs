/*
 * A conditional that checks whether the tutorial element whose id equals target exists and is
 * active, scanning every TutorialElement in the scene on each tick.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class IsGuiActive : BehaviorDesigner.Runtime.Tasks.Conditional
{
    public string target;
    /// <summary>
    /// When true, a missing or inactive element keeps the task Running so it waits; when false, the
    /// task fails at once.
    /// </summary>
    public bool inCycle = true;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (TutorialService.Instance.CurrentTutorialTree == null)
        {
            Debug.LogError("CurrentTutorialTree is null. Stop Tutorial");
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        GameObject tutorialElementObject = null;
        if (!string.IsNullOrEmpty(target))
        {
            TutorialElement[] objects = GameObject.FindObjectsOfType<TutorialElement>();
            foreach (TutorialElement element in objects)
            {
                if (element.id.Equals(target))
                {
                    tutorialElementObject = element.gameObject;
                    break;
                }
            }

            if (tutorialElementObject == null || ! tutorialElementObject.GetActive())
            {
                return this.inCycle ? BehaviorDesigner.Runtime.Tasks.TaskStatus.Running : BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
        // An empty target fails no matter what inCycle is.
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
    }
}
