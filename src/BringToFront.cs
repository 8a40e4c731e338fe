using BehaviorDesigner.Runtime;
using UnityEngine;

public class BringToFront : BehaviorDesigner.Runtime.Tasks.Action
{
    /// <summary>
    /// Passed inverted to the highlight: when false, the highlight's click blocker turns on and
    /// sends clicks to TutorialMenu.OnBtnClickBackgroundAsContinue.
    /// </summary>
    public bool enableOnClick = true;

    public SharedGameObject target;
    /// <summary>
    /// When set, this takes priority over target, and the task keeps returning Running until a
    /// TutorialElement with this id exists.
    /// </summary>
    public string targetName;
    public SharedGameObject nextButton;
    public bool needNextButton;
    public SharedGameObject skipButton;
    public bool needSkipButton;
    public SharedGameObject blockerLabel;
    public string labelText;
    public Vector2 narratorPos;
    public TutorialMenu.NarratorType narrator;
    public bool disableHighlignt;

    /// <summary>
    /// One highlight is shared by every BringToFront task; it is re-parented to each new element
    /// rather than re-created.
    /// </summary>
    private static GameObject highlight;
    private float autoDisableIn;

    public override void OnStart()
    {
        // A behaviour-tree action that lifts one tutorial UI element above the rest of the screen
        // and sets up the tutorial overlay around it. OnUpdate finds the element, first by
        // matching a TutorialElement id against targetName and otherwise from the shared target
        // variable. It then gives the element its own UIPanel, stores it in the current tutorial
        // tree's "TutorialElement" variable, attaches the shared highlight, and sets the next and
        // skip buttons, the label text and the narrator window. When no element is found, the same
        // overlay setup runs, but the highlight is hidden and the tree variable is cleared.
        this.autoDisableIn = Time.time + 35f;
    }

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
    {
        if (TutorialService.Instance.CurrentTutorialTree == null)
        {
            Debug.LogError("CurrentTutorialTree is null. Stop Tutorial");
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        if (Time.time > this.autoDisableIn)
        {
            Debug.LogError("Disable tutorial by timeout");
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

        GameObject tutorialElementObject = null;

        if (!string.IsNullOrEmpty(targetName))
        {
            TutorialElement[] objects = GameObject.FindObjectsOfType<TutorialElement>();
            foreach (TutorialElement element in objects)
            {
                if (element.id.Equals(targetName))
                {
                    tutorialElementObject = element.gameObject;
                    break;
                }
            }

            if (tutorialElementObject == null)
            {
                // The named element is not in the scene yet, so the task waits for later ticks
                // until the timeout.
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }
        }

        // The shared target is used only when no name was given, because a missing named element
        // has already returned above.
        tutorialElementObject = tutorialElementObject != null ? tutorialElementObject : this.target.Value;

        // With no element at all, the overlay still updates, but without a highlight, and the
        // tree's TutorialElement variable becomes null.
        if (tutorialElementObject == null)
        {
            HideHighlight();
            ShowNextButton();
            ShowSkipButton();
            ShowText();
            PlaceNarratorWindow();
            RemoveCurrentElement();
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }

        UIPanel panel = tutorialElementObject.gameObject.GetComponent<UIPanel>();
        // If the element already has a UIPanel, the task logs it and fails instead of adding a
        // second panel.
        if (panel == null)
        {
            panel = tutorialElementObject.gameObject.AddComponent<UIPanel>();
            // UITutorialMenu.ReturnTarget looks for this same pair of UIPanel and DepthSkipLayer
            // before it removes a panel.
            tutorialElementObject.gameObject.AddComponent<DepthSkipLayer>();
            panel.depth = 751;

            SaveCurrentElement(tutorialElementObject);
            AddHighlight(tutorialElementObject);
            ShowNextButton();
            ShowSkipButton();
            ShowText();
            PlaceNarratorWindow();

            NGUITools.MarkParentAsChanged(tutorialElementObject.gameObject);

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
        else
        {
            Debug.Log("Tutorial element already has UIPanel");
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }
    }

    private void ShowNextButton()
    {
        if (this.nextButton.Value != null)
        {
            this.nextButton.Value.SetActive(needNextButton);
        }
    }

    private void ShowSkipButton()
    {
        if (this.skipButton.Value != null)
        {
            this.skipButton.Value.SetActive(needSkipButton);
        }
    }

    private void ShowText()
    {
        if (blockerLabel != null && !string.IsNullOrEmpty(labelText))
        {
            UILabel label = this.blockerLabel.Value.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = Localization.Get(labelText);
            }
        }
    }

    private void SaveCurrentElement(GameObject go)
    {
        SharedGameObject sharedGameObject = new SharedGameObject();
        sharedGameObject.SetValue(go);

        // This publishes the element to the whole tree under "TutorialElement";
        // RemoveCurrentElement writes null under the same name.
        TutorialService.Instance.CurrentTutorialTree.SetVariable("TutorialElement", sharedGameObject);
    }

    private void RemoveCurrentElement()
    {
        SharedGameObject sharedGameObject = new SharedGameObject();
        sharedGameObject.SetValue(null);

        TutorialService.Instance.CurrentTutorialTree.SetVariable("TutorialElement", sharedGameObject);
    }

    private void PlaceNarratorWindow()
    {
        // When the tree has no "Narrator" variable, only the portrait is updated; z of the
        // position is set to 0.
        var value = TutorialService.Instance.CurrentTutorialTree.GetVariable("Narrator");

        if (value != null)
        {
            Transform narratorWindow = value.GetValue() as Transform;
            narratorWindow.localPosition = new Vector3(narratorPos.x, narratorPos.y);
        }

        TutorialMenu.Instance.SetNarratorPortrait(narrator);
    }

    public override void OnBehaviorComplete()
    {
        if (highlight != null)
        {
            GameObject.Destroy(highlight);
        }
    }

    private void AddHighlight(GameObject go)
    {
        if (disableHighlignt)
        {
            return;
        }
        // The prefab is loaded and instantiated only once; if it is missing, the method returns
        // without showing anything or logging.
        if (highlight == null)
        {
            Object highlightPrefab = Resources.Load("GUI/Tutorial/Highlight");
            if (highlightPrefab == null)
            {
                return;
            }
            highlight = Object.Instantiate(highlightPrefab) as GameObject;
        }

        if (highlight != null)
        {
            // Zero local offset centres the highlight on the element; ElementHighlightInit.SetData
            // then sizes it from the element's BoxCollider.
            highlight.transform.parent = go.transform;
            highlight.transform.localPosition = Vector3.zero;
            highlight.transform.localRotation = Quaternion.identity;
            highlight.transform.localScale = Vector3.one;

            ElementHighlightInit highlighter = highlight.GetComponent<ElementHighlightInit>();
            highlighter.SetData(!enableOnClick);
        }
        else
        {
            Debug.LogWarning("Can not create Backlight GameObject");
        }
    }

    private void HideHighlight()
    {
        if (highlight == null)
        {
            return;
        }
        // The highlight is parked far off-screen instead of being deactivated, and AddHighlight
        // resets its local position when it is reused.
        highlight.transform.localPosition = new Vector3(9999f, 9999f, 9999f);

        ElementHighlightInit highlighter = highlight.GetComponent<ElementHighlightInit>();
        highlighter.SetData(false);
    }
}
