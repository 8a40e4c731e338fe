// Stand-in for the Photon Unity Networking client: this process's client of the in-process cloud, moved on by the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public enum PeerState
{
	PeerCreated,
	Connecting,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Leaving,
	Disconnecting,
	Disconnected
}

public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting
}

public enum ServerConnection
{
	MasterServer,
	GameServer
}

public enum CloudRegionCode
{
	eu = 0,
	none = 4
}

public enum DisconnectCause
{
	ExceptionOnConnect = 1023
}

public class NetworkingPeer
{
	public PeerState State = PeerState.PeerCreated;
	public ServerConnection server = ServerConnection.MasterServer;
}

/// <summary>
/// The client's requests are answered a frame later, in the Update of a hidden "PhotonMono" object,
/// and the answers reach every active MonoBehaviour by message, as PUN sends them.
/// </summary>
public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);

	public static EventCallback OnEventCall;

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	public static bool autoJoinLobby = true;

	public static bool autoCleanUpPlayerObjects = true;

	public static bool automaticallySyncScene;

	public static bool UsePrefabCache = true;

	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

	private static Room currentRoom;
	private static PhotonPlayer localPlayer = new PhotonPlayer(string.Empty);
	private static CloudRegionCode bestRegion = CloudRegionCode.none;
	private static readonly List<System.Action> pending = new List<System.Action>();
	private static PhotonHandler handler;
	private static string listedRooms;

	public static Room room
	{
		get { return currentRoom; }
	}

	public static PhotonPlayer player
	{
		get { return localPlayer; }
	}

	public static string playerName
	{
		get { return localPlayer.name; }
		set { localPlayer.name = value; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return currentRoom == null ? new PhotonPlayer[0] : currentRoom.players.ToArray(); }
	}

	public static bool isMasterClient
	{
		get { return currentRoom != null && currentRoom.masterId == localPlayer.ID; }
	}

	public static PeerState connectionStateDetailed
	{
		get { return networkingPeer.State; }
	}

	public static ConnectionState connectionState
	{
		get
		{
			switch (networkingPeer.State)
			{
			case PeerState.PeerCreated:
			case PeerState.Disconnected:
				return ConnectionState.Disconnected;
			case PeerState.Connecting:
				return ConnectionState.Connecting;
			case PeerState.Disconnecting:
				return ConnectionState.Disconnecting;
			default:
				return ConnectionState.Connected;
			}
		}
	}

	public static bool connected
	{
		get { return connectionState == ConnectionState.Connected; }
	}

	/// <summary>Connected and not between two servers, so operations can be called.</summary>
	public static bool connectedAndReady
	{
		get { return connected && networkingPeer.State != PeerState.Joining && networkingPeer.State != PeerState.Leaving; }
	}

	public static bool insideLobby
	{
		get { return networkingPeer.State == PeerState.JoinedLobby; }
	}

	public static string ServerAddress
	{
		// PUN reports the real server's address. This stub builds a name from the region and the
		// server kind, for example cloud-eu/MasterServer.
		get { return connectionState == ConnectionState.Disconnected ? "<not connected>" : "cloud-" + bestRegion + "/" + networkingPeer.server; }
	}

	/// <summary>The cloud's clock in seconds, the same for every client of the process.</summary>
	public static double time
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static int ServerTimestamp
	{
		get { return (int)(time * 1000.0); }
	}

	public static void OverrideBestCloudServer(CloudRegionCode region)
	{
		bestRegion = region;
	}

	/// <summary>Connects to the region kept by OverrideBestCloudServer, else to the best one (the cloud has one).</summary>
	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		if (networkingPeer.State != PeerState.PeerCreated && networkingPeer.State != PeerState.Disconnected)
		{
			Debug.LogWarning("ConnectToBestCloudServer() failed: can only connect while disconnected. State: " + networkingPeer.State);
			return false;
		}
		// PUN pings the regions to pick the fastest. This stub has no pings and takes eu when no
		// region was set.
		if (bestRegion == CloudRegionCode.none)
		{
			bestRegion = CloudRegionCode.eu;
		}
		networkingPeer.State = PeerState.Connecting;
		networkingPeer.server = ServerConnection.MasterServer;
		Queue(Connected);
		return true;
	}

	public static void Disconnect()
	{
		if (networkingPeer.State == PeerState.PeerCreated || networkingPeer.State == PeerState.Disconnected)
		{
			Debug.LogWarning("Disconnect() while not connected: nothing changed. State: " + networkingPeer.State);
			return;
		}
		networkingPeer.State = PeerState.Disconnecting;
		Queue(Disconnected);
	}

	public static RoomInfo[] GetRoomList()
	{
		if (!insideLobby)
		{
			return new RoomInfo[0];
		}
		return PhotonCloud.rooms.Where(r => r.visible).Select(r => new RoomInfo(r, false)).ToArray();
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// The typedLobby is ignored here, while PUN lists the room in that lobby.
		return RequestRoom("JoinOrCreateRoom", roomName, roomOptions, true);
	}

	public static bool JoinRoom(string roomName)
	{
		return RequestRoom("JoinRoom", roomName, null, false);
	}

	private static bool RequestRoom(string operation, string roomName, RoomOptions options, bool create)
	{
		if (!connectedAndReady || networkingPeer.server != ServerConnection.MasterServer)
		{
			Debug.LogError(operation + "() failed: the client is not ready on the master server; wait for OnJoinedLobby. State: " + networkingPeer.State);
			return false;
		}
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError(operation + "() failed: a room name is required.");
			return false;
		}
		PeerState before = networkingPeer.State;
		networkingPeer.State = PeerState.Joining;
		Queue(delegate
		{
			if (networkingPeer.State != PeerState.Joining)
			{
				return;
			}
			PhotonCloud.CloudRoom entered;
			bool created;
			short error = PhotonCloud.Enter(roomName, options, create, localPlayer, out entered, out created);
			if (error != 0)
			{
				networkingPeer.State = before;
				Send("OnPhotonJoinRoomFailed", new object[] { error, PhotonCloud.ErrorMessage(error) });
				return;
			}
			currentRoom = new Room(entered);
			networkingPeer.State = PeerState.Joined;
			networkingPeer.server = ServerConnection.GameServer;
			if (created)
			{
				Send("OnCreatedRoom");
			}
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (currentRoom == null || networkingPeer.State != PeerState.Joined)
		{
			Debug.LogWarning("LeaveRoom() needs the client in a room. State: " + networkingPeer.State);
			return false;
		}
		networkingPeer.State = PeerState.Leaving;
		Queue(delegate
		{
			if (networkingPeer.State == PeerState.Leaving)
			{
				LeftRoom();
				networkingPeer.State = PeerState.ConnectedToMaster;
				networkingPeer.server = ServerConnection.MasterServer;
				if (autoJoinLobby)
				{
					Queue(JoinedLobby);
				}
			}
		});
		return true;
	}

	/// <summary>Merges the properties into the local player's (a null value removes its key; a null table removes all); in a room the others see them at once.</summary>
	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		// Only the local table changes. In a room PUN also sends the new values to the server and
		// calls OnPhotonPlayerPropertiesChanged, which this stub never sends.
		Hashtable own = localPlayer.customProperties;
		if (customProperties == null)
		{
			own.Clear();
			return;
		}
		foreach (KeyValuePair<object, object> p in customProperties)
		{
			if (!(p.Key is string))
			{
				continue;
			}
			if (p.Value == null)
			{
				own.Remove(p.Key);
			}
			else
			{
				own[p.Key] = p.Value;
			}
		}
	}

	/// <summary>Sends an event to the room's players chosen by the options (the others, when none); they get it on the next frame.</summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (currentRoom == null || networkingPeer.State != PeerState.Joined || eventCode >= 200)
		{
			Debug.LogWarning("RaiseEvent() failed: the client must be in a room and the event code below 200.");
			return false;
		}
		PhotonCloud.Route(currentRoom.cloud, localPlayer, eventCode, eventContent, sendReliable, options);
		return true;
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null)
		{
			Debug.LogError("PhotonNetwork.Destroy() failed: the object is null.");
			return;
		}
		if (targetGo.GetComponent<PhotonView>() == null)
		{
			Debug.LogError("PhotonNetwork.Destroy() failed: " + targetGo.name + " has no PhotonView.");
			return;
		}
		// Destroys only this client's copy, with no owner check. PUN's Destroy refuses objects
		// this client doesn't control and removes the object on every client.
		UnityEngine.Object.Destroy(targetGo);
	}

	/// <summary>Destroys the objects whose PhotonView belongs to the player; only the master client may destroy another player's.</summary>
	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		if (targetPlayer == null)
		{
			Debug.LogError("DestroyPlayerObjects() failed: the player is null.");
			return;
		}
		if (!connected)
		{
			Debug.LogError("DestroyPlayerObjects() failed: not connected.");
			return;
		}
		if (targetPlayer != localPlayer && !isMasterClient)
		{
			Debug.LogError("DestroyPlayerObjects() failed: only the master client may destroy another player's objects.");
			return;
		}
		// Only objects on this client are destroyed. PUN also has the server and the other clients
		// remove that player's objects.
		DestroyViews(owner => owner == targetPlayer.ID);
	}

	private static void DestroyViews(Func<int, bool> ownedBy)
	{
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (ownedBy(view.ownerId))
			{
				UnityEngine.Object.Destroy(view.gameObject);
			}
		}
	}

	private static void Connected()
	{
		if (networkingPeer.State != PeerState.Connecting)
		{
			return;
		}
		if (!PhotonCloud.reachable)
		{
			networkingPeer.State = PeerState.PeerCreated;
			Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			Send("OnDisconnectedFromPhoton");
			return;
		}
		networkingPeer.State = PeerState.ConnectedToMaster;
		networkingPeer.server = ServerConnection.MasterServer;
		Send("OnConnectedToPhoton");
		// With autoJoinLobby off, PUN calls OnConnectedToMaster at this point. This stub sends
		// nothing more and stays ConnectedToMaster.
		if (autoJoinLobby)
		{
			Queue(JoinedLobby);
		}
	}

	private static void JoinedLobby()
	{
		if (networkingPeer.State != PeerState.ConnectedToMaster)
		{
			return;
		}
		networkingPeer.State = PeerState.JoinedLobby;
		listedRooms = null;
		Send("OnJoinedLobby");
	}

	private static void LeftRoom()
	{
		Room left = currentRoom;
		PhotonCloud.Leave(left.cloud, localPlayer);
		currentRoom = null;
		localPlayer.actorId = -1;
		if (left.cloud.cleanUp)
		{
			DestroyViews(owner => owner != 0);
		}
		Send("OnLeftRoom");
	}

	private static void Disconnected()
	{
		if (currentRoom != null)
		{
			LeftRoom();
		}
		networkingPeer.State = PeerState.PeerCreated;
		networkingPeer.server = ServerConnection.MasterServer;
		Send("OnDisconnectedFromPhoton");
	}

	internal static void LoseConnection()
	{
		Queue(delegate
		{
			if (networkingPeer.State != PeerState.PeerCreated && networkingPeer.State != PeerState.Disconnected)
			{
				Disconnected();
			}
		});
	}

	internal static void RemoteEntered(PhotonCloud.CloudRoom cloudRoom, PhotonPlayer entered)
	{
		Queue(delegate
		{
			if (currentRoom == null || currentRoom.cloud != cloudRoom || currentRoom.players.Contains(entered))
			{
				return;
			}
			currentRoom.Add(entered);
			Send("OnPhotonPlayerConnected", entered);
		});
	}

	internal static void RemoteLeft(PhotonCloud.CloudRoom cloudRoom, PhotonPlayer gone)
	{
		Queue(delegate
		{
			if (currentRoom == null || currentRoom.cloud != cloudRoom || !currentRoom.players.Contains(gone))
			{
				return;
			}
			currentRoom.Remove(gone);
			if (gone.ID == currentRoom.masterId)
			{
				PhotonPlayer master = currentRoom.players.OrderBy(p => p.ID).First();
				currentRoom.masterId = master.ID;
				Send("OnMasterClientSwitched", master);
			}
			if (cloudRoom.cleanUp)
			{
				DestroyViews(owner => owner == gone.ID);
			}
			Send("OnPhotonPlayerDisconnected", gone);
		});
	}

	internal static void EventArrived(PhotonCloud.CloudRoom cloudRoom, byte eventCode, object content, int senderId)
	{
		Queue(delegate
		{
			if (currentRoom != null && currentRoom.cloud == cloudRoom && OnEventCall != null)
			{
				OnEventCall(eventCode, content, senderId);
			}
		});
	}

	/// <summary>Back to a client that never connected, with PUN's default settings.</summary>
	internal static void Reset()
	{
		pending.Clear();
		networkingPeer.State = PeerState.PeerCreated;
		networkingPeer.server = ServerConnection.MasterServer;
		currentRoom = null;
		localPlayer = new PhotonPlayer(string.Empty);
		bestRegion = CloudRegionCode.none;
		listedRooms = null;
		OnEventCall = null;
		autoJoinLobby = true;
		autoCleanUpPlayerObjects = true;
		automaticallySyncScene = false;
		UsePrefabCache = true;
		PrefabCache.Clear();
	}

	/// <summary>Runs a step of the client on the next frame.</summary>
	private static void Queue(System.Action step)
	{
		if (handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		pending.Add(step);
	}

	/// <summary>One frame of the client: the answers that arrived since the last frame, then the lobby's room list.</summary>
	internal static void Service()
	{
		System.Action[] due = pending.ToArray();
		pending.Clear();
		foreach (System.Action step in due)
		{
			try
			{
				step();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		if (insideLobby)
		{
			string listed = string.Join(";", GetRoomList().Select(r => r.name + ":" + r.playerCount + "/" + r.maxPlayers + (r.open ? "" : " closed")).ToArray());
			if (listed != listedRooms)
			{
				listedRooms = listed;
				Send("OnReceivedRoomListUpdate");
			}
		}
	}

	/// <summary>A callback as PUN sends it: to every active object with a MonoBehaviour, once per object.</summary>
	private static void Send(string methodName, object argument = null)
	{
		HashSet<GameObject> reached = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			if (mb && reached.Add(mb.gameObject))
			{
				mb.gameObject.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
