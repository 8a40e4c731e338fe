using UnityEngine;

/// <summary>
/// A hangar tank's card.
/// </summary>
public class HangarTankRenderer : MonoBehaviour
{
	/// <summary>
	/// Indexed by modification: basic, modified, elite.
	/// </summary>
	public static readonly Color[] MODIFICATION_COLORS = EvolveMenu.ModificationColors;
}
