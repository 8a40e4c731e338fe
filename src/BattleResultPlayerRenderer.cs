using UnityEngine;

/// <summary>
/// The player's block of the battle result.
/// </summary>
public class BattleResultPlayerRenderer : MonoBehaviour
{
}
