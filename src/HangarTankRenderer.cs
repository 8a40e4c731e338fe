using UnityEngine;

public class HangarTankRenderer : MonoBehaviour
{
	/// <summary>
	/// The colour of each modification of a tank, from the first.
	/// </summary>
	public static readonly Color[] MODIFICATION_COLORS = { Color.white, Color.green, Color.cyan, Color.yellow };
}
