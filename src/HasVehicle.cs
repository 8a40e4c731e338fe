/*
 * A conditional that succeeds when Query.instance finds a hangar unit named itemName, and fails
 * when the lookup returns null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using Tanks;
using UnityEngine;

public class HasVehicle : Conditional
{
    public string itemName;

    public override TaskStatus OnUpdate()
    {
        HangarUnit hangarUnit = Query.instance.GetHangarUnitByName(this.itemName);

        if (hangarUnit == null)
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
