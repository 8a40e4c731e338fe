using UnityEngine;

/// <summary>
/// Marks the swipe grid whose children wrap around as it scrolls; the grid here holds one child
/// for each item, so nothing needs wrapping.
/// </summary>
public class UIWrapContentExt : MonoBehaviour
{
}
