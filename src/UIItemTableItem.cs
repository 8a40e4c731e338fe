using UnityEngine;

/// <summary>
/// An item of a sliding table: the nearer the centre of its panel, the larger it is drawn.
/// </summary>
public class UIItemTableItem : MonoBehaviour
{
	protected Transform mTrans;

	/// <summary>
	/// Scales the item to 1 at the centre of its panel, down to 0.5 at the panel's edge and beyond.
	/// </summary>
	protected void Move()
	{
		mTrans = transform;
		UIPanel panel = GetComponentInParent<UIPanel>();
		float half = panel == null ? 0f : panel.width / 2f;
		float distance = half <= 0f ? 0f : Mathf.Min(1f, Mathf.Abs(mTrans.position.x - panel.transform.position.x) / half);
		mTrans.localScale = Vector3.one * (1f - distance / 2f);
	}
}
