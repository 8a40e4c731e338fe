using UnityEngine;

/// <summary>
/// Marks an object the tutorial can point at by its id.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string id;
}
