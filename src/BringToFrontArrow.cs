/*
 * A behaviour-tree action that waits for a tutorial element by id, lifts it into its own UIPanel
 * and points a shared arrow at it. OnUpdate advances a small step machine: Init polls for the
 * element, then Show positions and shows the arrow once. After that the task stays Running until
 * the tree ends it, and OnEnd then hides the arrow.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class BringToFrontArrow : BehaviorDesigner.Runtime.Tasks.Action
{
    private enum Step
    {
        None,
        Init,
        Show,
        Twitch,
        Stop,
        Hide,
    }

    public string TutorialElementId;
    public UIArrowController.ArrowDirection ArrowDirection;
    public float offset;

    private Step step;
    private GameObject target;
    /// <summary>
    /// The arrow panel is created once under "UI Root" and shared by every instance of this task.
    /// </summary>
    private static UIArrowController arrow;
    private static GameObject highlight;

    public override void OnStart()
    {
        if (arrow == null)
        {
            GameObject arrowPanel =  NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("ArrowPanel"));
            arrow = arrowPanel.GetComponent<UIArrowController>();
        }

        if (arrow == null)
        {
            Debug.LogError("Arrow for tutorial not found in Resources");
        }

        this.step = Step.Init;
    }

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        switch (this.step)
        {
            case Step.Init:
                // The lookup is retried every tick while the element is missing; unlike
                // BringToFront, there is no timeout.
                this.target = TutorialUtils.getTutorialElementById(this.TutorialElementId);

                if (this.target == null)
                {
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
                }

                this.step = Step.Show;
                // The step advances before the panel is added, so the arrow is still shown on the
                // next tick when the element already had a panel.
                this.BringToFront(this.target);

                break;
            case Step.Show:
                arrow.SetPosition(this.target.transform.position);
                arrow.SetData(this.ArrowDirection, this.offset);
                arrow.Show();

                this.step = Step.Twitch;
                break;
        }
        // Twitch and later steps match no case, so the task never finishes on its own.
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
    }

    private void SaveCurrentElement(GameObject go)
    {
        SharedGameObject sharedGameObject = new SharedGameObject();
        sharedGameObject.SetValue(go);

        TutorialService.Instance.CurrentTutorialTree.SetVariable("TutorialElement", sharedGameObject);
    }

    private void BringToFront(GameObject go)
    {
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel == null)
        {
            panel = go.AddComponent<UIPanel>();
            panel.depth = 751;

            SaveCurrentElement(go);

            NGUITools.MarkParentAsChanged(go);
        }
        else
        {
            Debug.Log("Tutorial element already has UIPanel");
        }
    }

    public override void OnBehaviorComplete()
    {
        if (highlight != null)
        {
            GameObject.Destroy(highlight);
        }
    }

    public override void OnEnd()
    {
        if (arrow == null)
        {
            return;
        }

        // The arrow is hidden, not destroyed, so the next task reuses the static instance.
        arrow.Hide();
    }
}
