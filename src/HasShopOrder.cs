/*
 * A conditional that succeeds when Query.instance reports at least count blind-buy orders for
 * orderId, and fails otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

[TaskCategory("Tutorial")]
public class HasShopOrder : Conditional
{
    public string orderId;
    public int count;

    public override TaskStatus OnUpdate()
    {
        return Query.instance.GetBlindBuyOrdersCount(this.orderId) >= this.count ? TaskStatus.Success : TaskStatus.Failure;
    }
}
