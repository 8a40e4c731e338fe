/*
 * A conditional that succeeds only when the player has no radar and TutorialLauncher reports none
 * under construction; otherwise it fails.
 */
using BehaviorDesigner.Runtime;
using Tanks;

public class DoesntHasRadar : BehaviorDesigner.Runtime.Tasks.Conditional
{

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (! BuildingHelper.HasRadar() && !TutorialLauncher.IsRadarUnderConstruction())
        {
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }

        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
    }
}
