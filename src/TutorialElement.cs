using UnityEngine;

/// <summary>
/// Marks an object that the tutorial's steps find by id.
/// </summary>
public class TutorialElement : MonoBehaviour
{
	public string id;
}
