using UnityEngine;

/// <summary>
/// Names an object for the tutorial to find.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string id;
}
