using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

[TaskCategory("Tutorial")]
public class HasShopOrder : Conditional
{
    public string orderId;
    public int count;

    /// <summary>
    /// Always fails, whatever orderId and count are set to.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Failure;
    }
}
