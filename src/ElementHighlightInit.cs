/*
 * Sizes and animates the tutorial highlight that BringToFront attaches to an element. SetData fits
 * the sprite to the parent's BoxCollider plus the sprite borders and can turn on the click
 * blocker, while Update pulses the sprite's alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementHighlightInit : MonoBehaviour
{
    public UIPanel panel;
    public UITexture sprite;
    public bool canStartOnLoad;
    public UIButton clickBlocker;
    public float tweenSpeed = 3.0f;

    void Start()
    {
        if (canStartOnLoad)
        {
            SetData();
        }
    }

    public void SetData(bool blockClick = false)
    {
        if (panel == null || sprite == null)
        {
            Debug.LogWarning("Tutorial element Backlight not Init");
            return;
        }

        this.clickBlocker.GetComponent<BoxCollider>().enabled = blockClick;
        // When blocking, a click on the blocker goes to
        // TutorialMenu.OnBtnClickBackgroundAsContinue; otherwise the blocker's click list is
        // cleared.
        this.clickBlocker.onClick = blockClick ? new List<EventDelegate>() { new EventDelegate(TutorialMenu.Instance.OnBtnClickBackgroundAsContinue) } : null;

        panel.depth = 752;

        BoxCollider collider = this.transform.parent.gameObject.GetComponent<BoxCollider>();

        if (collider == null)
        {
            Debug.LogWarning("BoxCollider for tutorial Backlight not found");
            sprite.width = 5000;
            sprite.height = 5000;
        }
        else
        {
            sprite.depth = 1;
            // The sprite's left and right borders are added to the collider width; for example, a
            // 200-wide collider with 10-pixel borders gives a width of 220.
            sprite.width = (int)(collider.size.x + (sprite.border.x + sprite.border.z));
            sprite.height = (int)(collider.size.y + (sprite.border.y + sprite.border.w));
        }
    }


    void Update()
    {
        if (sprite != null)
        {
            // Alpha rises from 0 to 1 and back once every 2/tweenSpeed seconds of unscaled time,
            // so the pulse keeps running when timeScale is 0.
            sprite.alpha = Mathf.Lerp(0.0f, 1.0f, Mathf.PingPong(Time.unscaledTime * this.tweenSpeed, 1.0f));
        }
    }


}
