/*
 * The popup for the step-by-step UI tutorial. Show creates it and fills in the step text and the
 * "step/total" counter. BringTargetForward lifts the step's object above the popup by giving it
 * its own UIPanel one depth above referencePanel and disabling its button. Skip and Next first
 * undo that lift with ReturnTarget, then pass control back to UITutorialService, which either ends
 * the tutorial or shows the next step in the same popup.
 */
using UnityEngine;

public class UITutorialMenu : UIMenu
{
    public UILabel stepCountLabel;
    public UILabel infoLabel;
    public UIWidget forwardLayer;
    public UIPanel referencePanel;

    private GameObject target;
    private Transform oldParent;
    private int oldDepth;

    /// <summary>
    /// The Init callback reads this static, so it fills the popup that was created most recently.
    /// </summary>
    private static UITutorialMenu instance;

    public static UITutorialMenu Show(string id, GameObject obj, int step, int total)
    {
        GameObject menu = UIMenu.Create<UIRoot, UITutorialMenu>("GUI/popups/tutorial/UITutorialPopup", Vector4.zero, true);
        instance = menu.GetComponent<UITutorialMenu>();
        instance.Init(() =>
        {
            instance.SetData(id, obj, step, total);
        });

        return instance;
    }

    protected override void AfterCreate()
    {
    }

    public void SetData(string key, GameObject obj, int step, int total)
    {
        // The service sends a 1-based step; for example, the first of three objects shows "1/3".
        this.stepCountLabel.text = step + "/" + total;
        // key is the localization key that UITutorialService builds for the current step.
        this.infoLabel.text = Localization.Get(key);

        BringTargetForward(obj);
    }

    public void OnBtnClickSkip()
    {
        ReturnTarget();
        UITutorialService.EndTutorial();
    }

    public void OnBtnClickNext()
    {
        ReturnTarget();
        UITutorialService.ShowNextStep();
    }

    private void BringTargetForward(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        target = obj;
        oldParent = obj.transform.parent;

        UIWidget widget = obj.GetComponent<UIWidget>();
        oldDepth = widget == null ? 0 : widget.depth;
        UIButton button = obj.GetComponent<UIButton>();
        if (button != null)
        {
            button.enabled = false;
        }

        UIPanel panel = target.gameObject.GetComponent<UIPanel>();
        // An object that already has a panel keeps its own depth and gets no DepthSkipLayer, so
        // ReturnTarget only re-enables its button.
        if (panel == null)
        {
            panel = target.gameObject.AddComponent<UIPanel>();
            target.gameObject.AddComponent<DepthSkipLayer>();
            // One depth above referencePanel makes the object draw over the popup.
            panel.depth = referencePanel.depth + 1;

            NGUITools.MarkParentAsChanged(target.gameObject);
        }
    }

    public void ReturnTarget()
    {
        if (target != null)
        {
            UIButton button = target.GetComponent<UIButton>();
            if (button != null)
            {
                button.enabled = true;
            }
            DepthSkipLayer depthSkipLayer = target.GetComponent<DepthSkipLayer>();
            if (depthSkipLayer != null)
            {
                NGUITools.DestroyImmediate(depthSkipLayer);
                // Only the panel added with it goes; a panel the object had of its own stays.
                UIPanel panel = target.GetComponent<UIPanel>();
                if (panel != null)
                {
                    NGUITools.DestroyImmediate(panel);
                }
            }
        }
        
        // The target is cleared even when there was none, so a second call does nothing.
        target = null;
        oldDepth = 0;
    }
}
