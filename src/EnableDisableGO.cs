/*
 * A tutorial action that sets the active state of one GameObject. It tries three sources in order:
 * the assigned go, a GameObject stored in the owner tree's variable named sharedGameObjectName,
 * and then a tutorial element found by id.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

[TaskCategory("Tutorial")]
public class EnableDisableGO : BehaviorDesigner.Runtime.Tasks.Action
{
    public bool enabled;
    public string tutorialElementId;
    public string sharedGameObjectName;
    public GameObject go;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (go != null)
        {
            go.SetActive(this.enabled);
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
        else if (!string.IsNullOrEmpty(sharedGameObjectName))
        {
            SharedVariable variable = Owner.GetVariable(sharedGameObjectName);

            if (variable.GetValue() != null)
            {
                GameObject storedObject = variable.GetValue() as GameObject;

                if (storedObject != null)
                {
                    storedObject.SetActive(this.enabled);
                }
                // A stored value that is not a GameObject still returns Success without changing
                // anything.
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }
        }

        // This is reached when neither earlier source applied; only a null id is skipped, so an
        // empty id still triggers a lookup.
        if (tutorialElementId != null)
        {
            GameObject element = TutorialUtils.getTutorialElementById(tutorialElementId);
            if (element != null)
            {
                element.SetActive(this.enabled);
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }
        }

        // The element is not found yet, so the task stays Running and retries on the next tick.
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
    }
}
