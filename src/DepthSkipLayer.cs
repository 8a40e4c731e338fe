using UnityEngine;

/// <summary>
/// Marks a panel that the tutorial added to lift an element, so that it can be told from the
/// element's own panels and taken away again.
/// </summary>
public class DepthSkipLayer : MonoBehaviour
{
}
