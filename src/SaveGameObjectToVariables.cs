/*
 * An action that stores a GameObject in the owning tree under the variable name saveAs. It takes
 * the assigned go first and otherwise the tutorial element found by id.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

public class SaveGameObjectToVariables: BehaviorDesigner.Runtime.Tasks.Action
{
    public string saveAs;
    public GameObject go;
    public string tutorialElementId;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (string.IsNullOrEmpty(this.saveAs))
        {
            return TaskStatus.Failure;
        }

        if (go != null)
        {
            Save(go);
            return TaskStatus.Success;
        }
        else if (tutorialElementId != null)
        {
            GameObject element = TutorialUtils.getTutorialElementById(tutorialElementId);
            if (element != null)
            {
                Save(element);
                return TaskStatus.Success;
            }
        }
    

        // A missing element fails instead of waiting, and a blank saveAs has already failed before
        // any lookup.
        return TaskStatus.Failure;
    }

    void Save(GameObject go)
    {
        SharedGameObject sharedGameObject = new SharedGameObject();
        sharedGameObject.Value = go;
        // Each call passes a new SharedGameObject wrapping the object.
        this.Owner.SetVariable(saveAs, sharedGameObject);
    }
}
