/*
 * A conditional that succeeds only when a building of buildingType exists and BuildingHelper does
 * not report it as still being constructed.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using Tanks;
using UnityEngine;

[TaskCategory("Tutorial")]
public class HasBuilding : Conditional
{
    public BuildingType buildingType;

    public override TaskStatus OnUpdate()
    {
        return !BuildingHelper.HasBuildingByType(this.buildingType) || BuildingHelper.isConstructingBuilding(this.buildingType) ? TaskStatus.Failure : TaskStatus.Success;
    }
}
