// Stand-in for the Photon cloud: the rooms of this process, and the remote players a test puts in them in place of other devices.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonCloud
{
	internal const short GameFull = 32765;
	internal const short GameClosed = 32764;
	internal const short GameDoesNotExist = 32758;

	internal class CloudRoom
	{
		public string name;
		public int maxPlayers;
		public bool open = true;
		public bool visible = true;
		public bool cleanUp = true;
		public Hashtable properties = new Hashtable();
		public string[] lobbyProperties = new string[0];
		public readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
		/// <summary>The names of the players who have left; they may come back while the room lasts.</summary>
		public readonly HashSet<string> left = new HashSet<string>();
		public int masterId;
		public int lastActorId;
	}

	/// <summary>An event as the cloud passed it on: its room, its sender and the actor numbers that got it.</summary>
	public class RaisedEvent
	{
		public string room;
		public int senderId;
		public byte code;
		public object content;
		public bool reliable;
		public int[] receivers;
	}

	internal static readonly List<CloudRoom> rooms = new List<CloudRoom>();

	/// <summary>Every event raised in any room, in order.</summary>
	public static readonly List<RaisedEvent> events = new List<RaisedEvent>();

	/// <summary>When false, a client's connect fails.</summary>
	public static bool reachable = true;

	internal static string ErrorMessage(short error)
	{
		return error == GameFull ? "Game full" : error == GameClosed ? "Game closed" : "Game does not exist";
	}

	/// <summary>Puts the player into the room, making the room first when asked; the error code of a refusal, else 0. A closed room
	/// takes back a player who was in it (Photon's rejoin).</summary>
	internal static short Enter(string roomName, RoomOptions options, bool create, PhotonPlayer player, out CloudRoom room, out bool created)
	{
		created = false;
		room = rooms.FirstOrDefault(r => r.name == roomName);
		if (room == null)
		{
			if (!create)
			{
				return GameDoesNotExist;
			}
			room = new CloudRoom { name = roomName, cleanUp = PhotonNetwork.autoCleanUpPlayerObjects };
			if (options != null)
			{
				room.maxPlayers = options.maxPlayers;
				room.open = options.isOpen;
				room.visible = options.isVisible;
				room.lobbyProperties = options.customRoomPropertiesForLobby ?? new string[0];
				if (options.customRoomProperties != null)
				{
					foreach (KeyValuePair<object, object> p in options.customRoomProperties)
					{
						room.properties[p.Key] = p.Value;
					}
				}
			}
			rooms.Add(room);
			created = true;
		}
		else if (!room.open && !room.left.Contains(player.name))
		{
			return GameClosed;
		}
		else if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers)
		{
			return GameFull;
		}
		player.actorId = ++room.lastActorId;
		room.players.Add(player);
		if (room.players.Count == 1)
		{
			room.masterId = player.ID;
		}
		return 0;
	}

	/// <summary>Takes the player out; the lowest actor number left becomes master, and an empty room closes.</summary>
	internal static void Leave(CloudRoom room, PhotonPlayer player)
	{
		room.players.Remove(player);
		room.left.Add(player.name);
		if (room.players.Count == 0)
		{
			rooms.Remove(room);
		}
		else if (room.masterId == player.ID)
		{
			room.masterId = room.players.Min(p => p.ID);
		}
	}

	internal static void Route(CloudRoom room, PhotonPlayer sender, byte code, object content, bool reliable, RaiseEventOptions options)
	{
		IEnumerable<PhotonPlayer> receivers;
		if (options != null && options.TargetActors != null)
		{
			receivers = room.players.Where(p => options.TargetActors.Contains(p.ID));
		}
		else if (options != null && options.Receivers == ReceiverGroup.All)
		{
			receivers = room.players;
		}
		else if (options != null && options.Receivers == ReceiverGroup.MasterClient)
		{
			receivers = room.players.Where(p => p.ID == room.masterId);
		}
		else
		{
			receivers = room.players.Where(p => p != sender);
		}
		int[] ids = receivers.Select(p => p.ID).ToArray();
		events.Add(new RaisedEvent { room = room.name, senderId = sender.ID, code = code, content = content, reliable = reliable, receivers = ids });
		if (room.players.Contains(PhotonNetwork.player) && ids.Contains(PhotonNetwork.player.ID))
		{
			PhotonNetwork.EventArrived(room, code, content, sender.ID);
		}
	}

	/// <summary>A player of another device joins the room (made with the options when missing); this client, if inside, hears of it on the next frame. Null when refused.</summary>
	public static PhotonPlayer JoinRemotePlayer(string roomName, string playerName, Hashtable properties, RoomOptions options = null)
	{
		PhotonPlayer remote = new PhotonPlayer(playerName);
		if (properties != null)
		{
			foreach (KeyValuePair<object, object> p in properties)
			{
				remote.customProperties[p.Key] = p.Value;
			}
		}
		CloudRoom room;
		bool created;
		short error = Enter(roomName, options, true, remote, out room, out created);
		if (error != 0)
		{
			Debug.LogWarning("Remote player " + playerName + " can't join " + roomName + ": " + ErrorMessage(error));
			return null;
		}
		PhotonNetwork.RemoteEntered(room, remote);
		return remote;
	}

	public static void LeaveRemotePlayer(PhotonPlayer remote)
	{
		CloudRoom room = rooms.FirstOrDefault(r => r.players.Contains(remote));
		if (room != null)
		{
			Leave(room, remote);
			PhotonNetwork.RemoteLeft(room, remote);
		}
	}

	/// <summary>A remote player raises an event in its room, as PhotonNetwork.RaiseEvent does on its device.</summary>
	public static void RaiseEvent(PhotonPlayer remote, byte eventCode, object eventContent, RaiseEventOptions options)
	{
		CloudRoom room = rooms.FirstOrDefault(r => r.players.Contains(remote));
		if (room != null)
		{
			Route(room, remote, eventCode, eventContent, true, options);
		}
	}

	/// <summary>This process's client loses its connection, as when the network drops.</summary>
	public static void Drop()
	{
		PhotonNetwork.LoseConnection();
	}

	/// <summary>An empty cloud and a client that never connected.</summary>
	public static void Reset()
	{
		rooms.Clear();
		events.Clear();
		reachable = true;
		PhotonNetwork.Reset();
	}
}
