// Stand-in for the Photon Unity Networking client: the networked MonoBehaviour, the PhotonView and the object that runs the client each frame.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>The PhotonView on this object, as the editor would have added it; null without one.</summary>
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	/// <summary>The same on every client; a player's views are numbered from its actor number times 1000, scene views below 1000.</summary>
	public int viewID;

	internal int ownerId
	{
		get { return viewID / 1000; }
	}
}

/// <summary>Lives on the hidden "PhotonMono" object and gives the client its frame.</summary>
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	private void Update()
	{
		PhotonNetwork.Service();
	}
}
