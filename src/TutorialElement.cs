using UnityEngine;

/// <summary>
/// Names an object that the tutorial points at.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string id;
}
