using UnityEngine;

/// <summary>
/// An effect in the scene that a FastPopup may be shown in.
/// </summary>
public class StandardEffect : MonoBehaviour
{
}
