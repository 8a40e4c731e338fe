/*
 * A conditional that succeeds when the player's item with itemId has an amount of at least count;
 * it fails when the player has no such item, even if count is 0.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;

public class HasItem: Conditional
{
    public int itemId;
    public int count;

    public override TaskStatus OnUpdate()
    {
        UserItem userItem = ItemService.Instance.GetUserItemByItemId(this.itemId);

        if (userItem == null || userItem.amount < this.count)
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
