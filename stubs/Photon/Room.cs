// Stand-in for the Photon Unity Networking client: rooms, room options, players and event options.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>A room as the lobby lists it: a copy taken when the list was read.</summary>
public class RoomInfo
{
	protected string nameField;
	protected int playerCountField;
	protected int maxPlayersField;
	protected bool openField;
	protected bool visibleField;
	protected Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(PhotonCloud.CloudRoom room, bool allProperties)
	{
		nameField = room.name;
		playerCountField = room.players.Count;
		maxPlayersField = room.maxPlayers;
		openField = room.open;
		visibleField = room.visible;
		foreach (KeyValuePair<object, object> p in room.properties)
		{
			if (allProperties || room.lobbyProperties.Contains(p.Key))
			{
				customPropertiesField[p.Key] = p.Value;
			}
		}
	}

	public string name
	{
		get { return nameField; }
	}

	public int playerCount
	{
		get { return playerCountField; }
	}

	public int maxPlayers
	{
		get { return maxPlayersField; }
	}

	public bool open
	{
		get { return openField; }
	}

	public bool visible
	{
		get { return visibleField; }
	}

	/// <summary>The lobby-listed properties here; all of them in the room the client is in.</summary>
	public Hashtable customProperties
	{
		get { return customPropertiesField; }
	}
}

/// <summary>The room this client is in: its own view of the players, and the settings it sends to the cloud.</summary>
public class Room : RoomInfo
{
	internal readonly PhotonCloud.CloudRoom cloud;
	internal readonly List<PhotonPlayer> players;
	internal int masterId;

	internal Room(PhotonCloud.CloudRoom room) : base(room, true)
	{
		cloud = room;
		players = new List<PhotonPlayer>(room.players);
		masterId = room.masterId;
	}

	/// <summary>The client's name for the room; the cloud keeps the name the room was made with.</summary>
	public new string name
	{
		get { return nameField; }
		set { nameField = value; }
	}

	public new int maxPlayers
	{
		get { return maxPlayersField; }
		set
		{
			maxPlayersField = value;
			cloud.maxPlayers = value;
		}
	}

	public new bool open
	{
		get { return openField; }
		set
		{
			openField = value;
			cloud.open = value;
		}
	}

	public new bool visible
	{
		get { return visibleField; }
		set
		{
			visibleField = value;
			cloud.visible = value;
		}
	}

	internal void Add(PhotonPlayer player)
	{
		players.Add(player);
		playerCountField = players.Count;
	}

	internal void Remove(PhotonPlayer player)
	{
		players.Remove(player);
		playerCountField = players.Count;
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	/// <summary>0 means no limit.</summary>
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>The cloud has one lobby; this names it.</summary>
public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
	internal int actorId = -1;

	public string name;

	internal PhotonPlayer(string name)
	{
		this.name = name;
		customProperties = new Hashtable();
	}

	/// <summary>The actor number in the current room; -1 outside a room.</summary>
	public int ID
	{
		get { return actorId; }
	}

	public Hashtable customProperties { get; private set; }
}

public enum ReceiverGroup
{
	Others,
	All,
	MasterClient
}

public class RaiseEventOptions
{
	/// <summary>When set, the actor numbers that get the event, whatever Receivers says.</summary>
	public int[] TargetActors;
	public ReceiverGroup Receivers;
}
