using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tanks
{
	/// <summary>
	/// The game's static state.
	/// </summary>
	public static class Heap
	{
		/// <summary>
		/// A developer build: shows the log on screen when SuperAdmin.show_log is set.
		/// </summary>
		public static bool isDev;

		public static string version = Application.version;

		/// <summary>
		/// The player's choice of notices, 1 = on: tournament, resources, daily, event, buildings.
		/// </summary>
		public static int[] pushSettings = { 1, 1, 1, 1, 1 };

		/// <summary>
		/// The power-ups the player takes into the battle; null before a choice.
		/// </summary>
		public static List<UserItem> selectedPowerUps;

		/// <summary>
		/// The arena's battle log entries not yet seen.
		/// </summary>
		public static int newLogsCount;

		/// <summary>
		/// Tiers as roman numbers, indexed by tier.
		/// </summary>
		public static string[] romanTierSymbols = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
		// The battle: set by the multiplayer menu, the squad selection and the lobby (NetworkMenu).

		public static _Menu menu;

		public static _GameMode GameMode;

		public static BattleType currentBattleType;

		public static MultiPlayerBattleType currentMultiPlayerBattleType;

		/// <summary>The multiplayer menu's quick random battle, off for a chosen mode.</summary>
		public static bool fastRandomMatchSelect;

		public static string currentMapName = string.Empty;

		public static Campaign currentCampaign;

		public static NewMission currentNewMission;

		/// <summary>What the scenario of the mission does at the battle's end.</summary>
		public static MissionActions MissionActions;

		/// <summary>The hangar ids of the squad; 0 is an empty slot.</summary>
		public static List<int> selectedUnits = new List<int>();

		public static int selectedSquadTotalPower;

		/// <summary>The squad's total as the waiting screen shows it.</summary>
		public static int sumCost
		{
			get { return selectedSquadTotalPower; }
		}

		public static _PlayerSide side;

		public static int playerCount = 2;

		public static int currPlatform;

		/// <summary>A network battle's length in seconds.</summary>
		public static double multiPlayerBattleTime = 300;

		public static bool awaitingPlayers;

		public static bool battleWithBot;

		public static bool reconnectedPlay;

		/// <summary>Set to make the waiting screen give up the search.</summary>
		public static bool resetPvP;

		public static readonly bool ENABLE_RECONNECT = true;

		public static List<UserBattleResult> bots = new List<UserBattleResult>();

		public static List<HangarUnit> enemyUnits = new List<HangarUnit>();

		/// <summary>The local player's result, slot 0 of Query.usersResult.</summary>
		public static UserBattleResult currentResultUser = new UserBattleResult(string.Empty);

		public static bool GameStarted
		{
			get { return GameControl.gameState == _GameState.Started; }
		}

		/// <summary>
		/// Empty results for a room of count players.
		/// </summary>
		public static void CreateResultUsers(int count)
		{
			Query.instance.usersResult = new List<UserBattleResult>();
			for (int i = 0; i < count; i++)
			{
				Query.instance.usersResult.Add(new UserBattleResult(string.Empty));
			}
		}

		/// <summary>
		/// Fills slot 0 with the player and the squad: Heap.selectedUnits, or with fromPrefs the squad
		/// saved for a reconnect.
		/// </summary>
		public static void FillCurrentUserResult(_PlayerSide side, bool fromPrefs = false)
		{
			User user = Query.instance.CurrentUser;
			currentResultUser = Query.instance.usersResult[0];
			currentResultUser.user.ID = user.id;
			currentResultUser.user.Name = user.name;
			currentResultUser.user.Level = user.level;
			currentResultUser.user.Side = side;
			currentResultUser.user.ClanName = Query.instance.clan == null ? string.Empty : Query.instance.clan.name;
			currentResultUser.user.SyncPVPBattles = user.synPVP;
			if (fromPrefs)
			{
				string saved = PlayerPrefs.GetString(NetworkMenu.PREFS_SELECTED_UNITS + user.id, string.Empty);
				selectedUnits = saved.Split(',').Where(s => s.Length > 0).Select(int.Parse).ToList();
			}
			currentResultUser.units.Clear();
			foreach (int id in selectedUnits)
			{
				HangarUnit unit = Query.instance.GetHangarUnitByID(id);
				if (unit == null)
				{
					continue;
				}
				currentResultUser.units.Add(new UnitBattleResult(unit.unit.name, unit.id, unit.GetHp(), unit.GetBaseMaxHp(), unit.shell_num, 0,
				                                                 0, 0, 0, 0,
				                                                 0, 0, 0, 0,
				                                                 unit.unit.type, unit.unit.id, unit.GetJSONStats(), unit.power));
			}
		}

		/// <summary>
		/// The players of the room that are people.
		/// </summary>
		public static int RealPlayersInResultCount()
		{
			return Query.instance.usersResult.Count(u => u.user.ID > 0 && !u.user.IsBot);
		}

		/// <summary>
		/// A network battle whose results go to the other players: not one with a bot.
		/// </summary>
		public static bool isMultiAndNeedSend()
		{
			return GameMode == _GameMode.Multi && !battleWithBot && PhotonNetwork.room != null;
		}

		public static void LoadLoginMenu()
		{
			menu = _Menu.Main;
			Application.LoadLevel("Login");
		}

		public static void LoadStartMenu()
		{
			menu = _Menu.Main;
			Application.LoadLevel("MainScene");
		}

		/// <summary>
		/// Ends the battle's mode and goes back to the main scene.
		/// </summary>
		public static void ReturnToMainScreen()
		{
			GameMode = _GameMode.none;
			awaitingPlayers = false;
			LoadStartMenu();
		}
	}
}
