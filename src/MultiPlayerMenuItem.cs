/*
 * Sets an icon's texture from DLC data looked up by image path.
 */
using UnityEngine;

public class MultiPlayerMenuItem : MonoBehaviour
{
	public UITexture icon;

	public void SetData(string imagePath)
	{
		this.icon.mainTexture = DLCManager.GetData<Texture>(imagePath);
	}
}
