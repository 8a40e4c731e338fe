using System;
using System.Collections.Generic;
using System.Linq;
using Tanks;
using UnityEngine;

/// <summary>
/// The network battle: the room, the players' results, the battle's time and end, the result
/// sent to the server.
/// </summary>
public partial class Query
{
	private class BattleResultData
	{
		public int reward;
		public int money;
		public int synPVP;
	}

	public int roomID;

	/// <summary>The room's players' results, slot 0 the local player's (Heap.CreateResultUsers).</summary>
	public List<UserBattleResult> usersResult = new List<UserBattleResult>();

	/// <summary>The battle has ended and the players exchange their results.</summary>
	public bool waitForExchangeResults;

	/// <summary>The result has gone to the server.</summary>
	public bool trySendResult;

	/// <summary>Every player's result is in.</summary>
	public bool allResultsSended;

	/// <summary>The money the last battle earned, once the server has answered.</summary>
	public int battleReward = -1;

	public UserBattleResult GetUserResultByID(int id)
	{
		return usersResult.Find(u => u.user.ID == id);
	}

	public int GetCampaignNumber(Campaign campaign)
	{
		return zones.FindIndex(z => z.id == campaign.zone) + 1;
	}

	public float GetBattleRemainingTimeS()
	{
		return RTMModel.totalBattleTimeS - (Time.time - RTMModel.startBattleTimeS);
	}

	/// <summary>
	/// The whole time while the master's start time has not come.
	/// </summary>
	public double GetBattleRemainingTimeM()
	{
		if (RTMModel.startBattleTimeM == 0.0)
		{
			return RTMModel.totalBattleTimeM;
		}
		return RTMModel.totalBattleTimeM - (PhotonNetwork.time - RTMModel.startBattleTimeM);
	}

	/// <summary>
	/// Every other player's final result has come, or they are gone.
	/// </summary>
	public bool AllUnitsExchangedResults()
	{
		return usersResult.Skip(1).All(u => u.user.ID == 0 || u.user.IsBot || u.gameStatus.ResultReceived || u.gameStatus.Disconnected || u.gameStatus.ForceExit);
	}

	/// <summary>
	/// Ends the battle when a side has no tank left or no player left; at the time's end (timeOut)
	/// the side with more points (base vs base) or more tanks left wins. The players are sent the
	/// final result.
	/// </summary>
	public void CheckEndGame(bool timeOut = false)
	{
		if (RTMModel.gameEndStatus != GameEndStatus.None)
		{
			return;
		}
		int mine = RTMModel.myTanks.Concat(RTMModel.allyTanks).Count(t => !t.tower.IsDead());
		int enemies = RTMModel.enemyTanks.Count(t => !t.tower.IsDead());
		List<UserBattleResult> opponents = usersResult.FindAll(u => u.user.ID > 0 && !u.user.IsBot && u.user.Side != Heap.side);
		GameEndStatus status = GameEndStatus.None;
		if (RTMModel.myTanks.Count > 0 && mine == 0)
		{
			status = GameEndStatus.Lose;
		}
		else if (RTMModel.enemyTanks.Count > 0 && enemies == 0 || opponents.Count > 0 && opponents.All(u => u.gameStatus.ForceExit))
		{
			status = GameEndStatus.Win;
		}
		else if (timeOut)
		{
			int my = mine;
			int their = enemies;
			if (Heap.currentBattleType == BattleType.Tournament)
			{
				my = Heap.side == _PlayerSide.SideA ? RTMModel.sideAPoints : RTMModel.sideBPoints;
				their = Heap.side == _PlayerSide.SideA ? RTMModel.sideBPoints : RTMModel.sideAPoints;
			}
			status = my > their ? GameEndStatus.Win : my < their ? GameEndStatus.Lose : GameEndStatus.Draw;
		}
		if (status == GameEndStatus.None)
		{
			return;
		}
		GameControl.gameState = _GameState.Ended;
		Heap.currentResultUser.gameStatus.EndStatus = status;
		if (Heap.isMultiAndNeedSend())
		{
			waitForExchangeResults = true;
			NetworkMenu.SendOthersResult(true);
		}
		RTMModel.gameEndStatus = status;
	}

	/// <summary>
	/// Sends the battle's result to the server, which pays the reward; onComplete gets the reward.
	/// </summary>
	public void SendBattleResult(GameEndStatus status, Action<int> onComplete = null)
	{
		trySendResult = true;
		Dictionary<string, object> values = new Dictionary<string, object>();
		values["user"] = CurrentUser.id;
		values["r"] = roomID;
		values["s"] = (int)status;
		values["k"] = Heap.currentResultUser.units.Sum(u => u.kills);
		NetworkHelper.SendReceiveData<BattleResultData>("SendBattleResult", JsonHelper.ToJson(values), delegate(BattleResultData data, string str)
		{
			battleReward = data.reward;
			CurrentUser.money = data.money;
			CurrentUser.synPVP = data.synPVP;
			MoneyChanged();
			if (onComplete != null)
			{
				onComplete(data.reward);
			}
		}, null, null);
	}

	/// <summary>
	/// The player gives the battle up: a loss.
	/// </summary>
	public void ApplyResultsByTechnicalDefeat()
	{
		Heap.currentResultUser.gameStatus.ForceExit = true;
		SendBattleResult(GameEndStatus.Lose);
	}

	/// <summary>
	/// The player leaves the room they wait in.
	/// </summary>
	public void LeaveGame(int userId, bool started)
	{
		Heap.awaitingPlayers = false;
		NetworkMenu.instance.StopCoroutines();
		FightService.Instance.LeaveRoom(roomID, started);
	}

	/// <summary>
	/// Another player has left the battle for good.
	/// </summary>
	public void OthersSendLeaveGame(int userId)
	{
		UserBattleResult user = GetUserResultByID(userId);
		if (user != null)
		{
			user.gameStatus.ForceExit = true;
		}
		CheckEndGame();
	}

	/// <summary>
	/// The battle is lost to the network: the error, then the main screen.
	/// </summary>
	public void Disconnected(string errorKey)
	{
		DialogScreen.ShowInfo(Localization.Get(errorKey), string.Empty, "OK", Heap.ReturnToMainScreen);
	}

	/// <summary>
	/// The player gives up rejoining the battle: it is forgotten and the room left.
	/// </summary>
	public void DisconnectedPhoton()
	{
		PlayerPrefs.SetFloat(NetworkMenu.PREFS_DISCONNECT_TIME + CurrentUser.id, 0);
		Heap.GameMode = _GameMode.none;
		FightService.Instance.LeaveRoom(roomID, true);
	}

	/// <summary>
	/// Back in the battle's room: the battle goes on from the master's start time.
	/// </summary>
	public void delayReconnect()
	{
		NetworkMenu.pauseOnPlayerConnect = false;
		RTMModel.startBattleTimeM = 0.0;
		NetworkInterface.Instance.GetStartBattleTime();
		GameControl.gameState = _GameState.Started;
	}
}
