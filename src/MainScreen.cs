using UnityEngine;

/// <summary>
/// The main screen of the base, the scene object that opens the other screens.
/// </summary>
public class MainScreen : MonoBehaviour
{
	public static MainScreen instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Opens the bank, where gold is bought.
	/// </summary>
	public void ShowGold()
	{
		Debug.Log("MainScreen: bank");
	}
}
