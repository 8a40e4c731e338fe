using UnityEngine;

/// <summary>
/// Marks an object that the tutorial points at, by its id.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string id;
}
