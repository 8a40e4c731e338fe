/*
 * A behaviour-tree action that sets ObjectCollider.enabled to the enabled field and succeeds, or
 * fails at once when no collider is assigned.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class ColliderAction : BehaviorDesigner.Runtime.Tasks.Action
{
    public bool enabled;
    public Collider ObjectCollider;

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (ObjectCollider == null)
        {
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        this.ObjectCollider.enabled = this.enabled;

        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
    }
}
