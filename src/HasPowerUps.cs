/*
 * A conditional that succeeds when any power-up selected in Heap maps, through its item id, to the
 * custom id powerUpId and has an amount above zero.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using Tanks;
using UnityEngine;

[TaskCategory("Tutorial")]
public class HasPowerUps : Conditional
{
    public int powerUpId;

    public override TaskStatus OnUpdate()
    {
        // If no power-ups have been selected yet, the check fails.
        if (Heap.selectedPowerUps == null)
        {
            return TaskStatus.Failure;
        }

        foreach (UserItem userItem in Heap.selectedPowerUps)
        {
            int itemCustomId = ItemService.Instance.GetItemCustomIdByItemId(userItem.itemId);

            if (itemCustomId == this.powerUpId && userItem.amount > 0)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
