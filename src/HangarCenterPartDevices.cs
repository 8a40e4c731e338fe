using UnityEngine;
using Cavy;
using Cavy.HUD;

/// <summary>
/// No members; only the component type exists.
/// </summary>
public class HangarCenterPartDevices : MonoBehaviour {
		
}
