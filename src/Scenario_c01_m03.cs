/*
 * Handles the air strike power-up click in one tutorial scenario: it removes a highlight and sets
 * the child behaviour tree's AirStrikeSelected variable to true.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityInput;
using UnityEngine;

public class Scenario_c01_m03 : MonoBehaviour
{
    public const string AIRSTRIKE_SELECTED = "AirStrikeSelected";

    public void onAirStrikePowerUpClick()
    {
        removeHighlight();
        BehaviorTree behaviorTree = this.GetComponentInChildren<BehaviorTree>();

        if (behaviorTree == null)
        {
            return;
        }

        SharedVariable airstrikeSelectedParameter = behaviorTree.GetVariable(AIRSTRIKE_SELECTED);

        // The variable is set only when the tree already defines it with a non-null value.
        if (airstrikeSelectedParameter == null || airstrikeSelectedParameter.GetValue() == null)
        {
            return;
        }

        airstrikeSelectedParameter.SetValue(true);
    }

    void removeHighlight()
    {
        // The first ElementHighlightInit found is destroyed, whichever element it is on.
        ElementHighlightInit highlightInit = FindObjectOfType<ElementHighlightInit>();
        if (highlightInit != null)
        {
            Destroy(highlightInit.gameObject);
        }
    }
}
