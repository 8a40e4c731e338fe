/*
 * Drives a tap cursor: PlayTap shows the object, restarts its Stand animation and turns on the
 * arrow mesh. Update then scrolls the arrow's texture offset until it passes 0.5, and at that
 * point the arrow hides itself.
 */
using UnityEngine;

public class CursorAnimate: MonoBehaviour
{
    Vector2 offset = new Vector2(0.0f, 0.0f);
    MeshRenderer arrow;

    GameObject thisGO;

    void Awake() {
        Transform arrowNode = transform.FindChild("Cylinder002");
        this.arrow = arrowNode.GetComponent<MeshRenderer>();
        this.arrow.enabled = false;

        this.thisGO = this.gameObject;
        this.thisGO.SetActive(false);

        this.animation["Stand"].speed = 0.5f;
    }

    void Update() {
        if (this.arrow.enabled) {
            if (this.offset.y > 0.5) {
                this.arrow.enabled = false;
                return;
            }

            this.arrow.material.SetTextureOffset("_MainTex", this.offset);
            this.offset.y += Time.deltaTime;
        }
    }

    public void PlayTap() {
        this.offset.y = 0.0f;
        this.arrow.enabled = true;

        gameObject.SetActive(true);

        gameObject.animation.Stop();
        gameObject.animation.Play("Stand");
    }

    void OnDisable() {
        this.arrow.enabled = false;

        // Setting the offset past 0.5 keeps Update's cut-off in effect until PlayTap resets it to
        // 0.
        this.offset.y = 2f;

        this.thisGO.SetActive(false);
    }
}
