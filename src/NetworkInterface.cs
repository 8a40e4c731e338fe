using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tanks;
using UnityEngine;

/// <summary>
/// The battle's messages between the players of the room (Photon events, _RoomEvent): the room's
/// id, the start and its time, the bots, the results. Lives beside NetworkMenu.
/// </summary>
public class NetworkInterface : MonoBehaviour
{
	public static NetworkInterface Instance;

	private float lastTimeRequest = -1f;

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		PhotonNetwork.OnEventCall += OnEvent;
	}

	private void OnDisable()
	{
		PhotonNetwork.OnEventCall -= OnEvent;
	}

	/// <summary>
	/// To every player of the room, this one too; to one actor when given.
	/// </summary>
	public static RaiseEventOptions GetRaiseEventOptions(int actor = -1)
	{
		RaiseEventOptions options = new RaiseEventOptions();
		if (actor >= 0)
		{
			options.TargetActors = new int[] { actor };
		}
		else
		{
			options.Receivers = ReceiverGroup.All;
		}
		return options;
	}

	/// <summary>
	/// A player's result as the others read it: {"i": id, "s": side, "b": bot, "f": final, "e": end status, "u": [{"i": unit, "h": HP, "k": kills}]}.
	/// </summary>
	public static string UserResultsToString(UserBattleResult user, bool isBot, bool final)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"i\":").Append(user.user.ID ?? 0).Append(",\"s\":").Append((int)user.user.Side)
			.Append(",\"b\":").Append(isBot ? 1 : 0).Append(",\"f\":").Append(final ? 1 : 0)
			.Append(",\"e\":").Append((int)user.gameStatus.EndStatus).Append(",\"u\":[");
		sb.Append(string.Join(",", user.units.Select(u => "{\"i\":" + u.id + ",\"h\":" + u.HP + ",\"k\":" + u.kills + "}").ToArray()));
		return sb.Append("]}").ToString();
	}

	public void SendRoomId(int roomId)
	{
		PhotonNetwork.RaiseEvent((byte)_RoomEvent.ROOM_ID, roomId, true, GetRaiseEventOptions());
	}

	public void SendStartBattle()
	{
		PhotonNetwork.RaiseEvent((byte)_RoomEvent.START_BATTLE, null, true, GetRaiseEventOptions());
	}

	public void SendBattleTime(double startTime)
	{
		PhotonNetwork.RaiseEvent((byte)_RoomEvent.BATTLE_TIME, startTime, true, GetRaiseEventOptions());
	}

	/// <summary>
	/// Asks the master for the battle's start time, at most once a second.
	/// </summary>
	public void GetStartBattleTime()
	{
		if (lastTimeRequest >= 0f && Time.realtimeSinceStartup - lastTimeRequest < 1f)
		{
			return;
		}
		lastTimeRequest = Time.realtimeSinceStartup;
		PhotonNetwork.RaiseEvent((byte)_RoomEvent.GET_BATTLE_TIME, null, true, new RaiseEventOptions { Receivers = ReceiverGroup.MasterClient });
	}

	/// <summary>
	/// The control points go back to no side, to be told again.
	/// </summary>
	public void ClearControlPoints()
	{
		foreach (ControlPoint cp in RTMModel.controlPoints)
		{
			cp.side = _PlayerSide.Neutral;
		}
	}

	/// <summary>
	/// A player has dropped out: the master's computer drives their tanks until they are back.
	/// </summary>
	public void EnableBotOnDisconnectedPlayer(PhotonPlayer player)
	{
		object id = player.customProperties["#PID"];
		foreach (Tank tank in RTMModel.allyTanks.Concat(RTMModel.enemyTanks).Where(t => id is int && t.vehicle.ownerId == (int)id))
		{
			tank.vehicle.multiplayerBot = true;
			if (PhotonNetwork.isMasterClient)
			{
				tank.tower.isMine = true;
				tank.tower.Run();
			}
		}
	}

	/// <summary>
	/// The player is back: their tanks are theirs again.
	/// </summary>
	public void DisableBotOnAgainConnectedUserUnits(int userId, List<Tank> tanks)
	{
		foreach (Tank tank in tanks.Where(t => t.vehicle.ownerId == userId))
		{
			tank.vehicle.multiplayerBot = false;
			tank.tower.isMine = false;
		}
	}

	private void OnEvent(byte code, object content, int senderId)
	{
		switch ((_RoomEvent)code)
		{
		case _RoomEvent.BOT_PARAMS:
			Heap.bots = NetworkMenu.instance.GetBotParams((string)content);
			break;
		case _RoomEvent.ROOM_ID:
			NetworkMenu.roomID = (int)content;
			Query.instance.roomID = (int)content;
			break;
		case _RoomEvent.START_BATTLE:
			GameControl.gameState = _GameState.Started;
			break;
		case _RoomEvent.BATTLE_TIME:
			RTMModel.startBattleTimeM = (double)content;
			break;
		case _RoomEvent.GET_BATTLE_TIME:
			if (RTMModel.startBattleTimeM != 0.0)
			{
				PhotonNetwork.RaiseEvent((byte)_RoomEvent.BATTLE_TIME, RTMModel.startBattleTimeM, true, GetRaiseEventOptions(senderId));
			}
			break;
		case _RoomEvent.REQUEST_RESULT:
			NetworkMenu.SendOthersResult(true);
			break;
		case _RoomEvent.RESULT:
		case _RoomEvent.RESULT_GET:
			ReadResults((string)content);
			break;
		case _RoomEvent.LOAD_SCENE:
			if (Heap.menu == _Menu.NetworkAwait)
			{
				ScenesLoader.instance.Load(Heap.currentMapName);
			}
			break;
		}
	}

	/// <summary>
	/// The units' state of other players' results; a final one is their end.
	/// </summary>
	private void ReadResults(string message)
	{
		JSONObject users = new JSONObject(message, false).GetField("users");
		foreach (JSONObject u in users.list)
		{
			UserBattleResult user = Query.instance.GetUserResultByID((int)u.GetField("i").n);
			if (user == null || user == Heap.currentResultUser)
			{
				continue;
			}
			foreach (JSONObject unit in u.GetField("u").list)
			{
				UnitBattleResult ur = user.units.Find(r => r.id == (int)unit.GetField("i").n);
				if (ur != null)
				{
					ur.HP = (int)unit.GetField("h").n;
					ur.kills = (int)unit.GetField("k").n;
				}
			}
			if (u.GetField("f").n == 1)
			{
				user.gameStatus.ResultReceived = true;
				user.gameStatus.EndStatus = (GameEndStatus)(int)u.GetField("e").n;
			}
		}
		if (Query.instance.waitForExchangeResults && Query.instance.AllUnitsExchangedResults())
		{
			Query.instance.allResultsSended = true;
		}
	}
}
