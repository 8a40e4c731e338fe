/*
 * Drives the in-battle HUD: on load it records the session in PlayerPrefs, subscribes to RTMModel
 * events and configures panels for the current battle type and game mode. Start then runs a
 * pre-battle countdown coroutine that ends in StartGame, which spawns units or starts the AI,
 * shows the panels and unblocks input. While the game state is Started, Update refreshes the
 * remaining-time label and asks Query to check for the end of the game. Other game code calls the
 * public methods to push control-point captures, score changes, power-up lists and reload progress
 * into the labels. GameEndChanged hides the HUD once an end status arrives.
 */
using System.Collections.Generic;
using Tanks;
using UnityEngine;

public class RTMScreen : MonoBehaviour
{
  /// <summary>
  /// Cap on lines kept in the message panel; AddMessage drops the oldest line beyond this.
  /// </summary>
  private const int MAX_MESSAGES_VISIBLE = 3;
  /// <summary>
  /// Set in Awake so other code can reach the live HUD; the last screen to wake overwrites it.
  /// </summary>
  public static RTMScreen instance;
  public UnityEngine.GameObject tankPrefab;
  public UnityEngine.GameObject powerUpPrefab;
  public UIWidget leftPanel;
  public UIWidget rightPanel;
  public UIWidget bottomPanel;
  public UnityEngine.GameObject powerUpContainer;
  public UnityEngine.GameObject controlPointsPanel;
  public UISprite pointsFlag;
  public UILabel myPointsLabel;
  public UILabel enemyPointsLabel;
  public UILabel myCapturedLabel;
  public UILabel enemyCapturedLabel;
  public UnityEngine.GameObject myCapturedContainer;
  public UnityEngine.GameObject enemyCapturedContainer;
  public UIGrid gridMyCaptured;
  public UIGrid gridEnemyCaptured;
  public UIWidget timerPanel;
  public UILabel timerLabel;
  public UnityEngine.GameObject messagesPanel;
  public UILabel messagesLabel;
  public UnityEngine.GameObject objective;
  public UILabel objectiveLabel;
  public UIGrid tankGrid;
  public UIGrid powerUpGrid;
  public UnityEngine.GameObject btnSelectAll;
  public StateButton btnSelectAllState;
  public StateButton btnFormation1State;
  public StateButton btnFormation2State;
  public UIWidget blockUI;
  public UnityEngine.GameObject baseDestroyerAReload;
  public UnityEngine.GameObject baseDestroyerBReload;
  public UnityEngine.Transform baseDestroyerAReloadBar;
  public UnityEngine.Transform baseDestroyerBReloadBar;
  /// <summary>
  /// Cached copy of RTMModel.selectedTower, compared in SelectedTankChanged so repeated
  /// notifications for the same tower are ignored; the ammo buttons act on it.
  /// </summary>
  private UnitTower selectedTower;
  /// <summary>
  /// Held so the end menu is shown at most once per screen instance.
  /// </summary>
  private UIMenu gameEndMenu;
  /// <summary>
  /// Chosen in Start; when false, single-player Update shows no countdown and never checks for
  /// timeout.
  /// </summary>
  private bool showSingleTimer;
  private List<string> messages = new List<string> ();
  /// <summary>
  /// Scale reused for the reload bars: x and z stay 1 and only y is rewritten with the reload
  /// fraction.
  /// </summary>
  private Vector3 baseReloadBar = new Vector3 (1f, 0f, 1f);

  private void Awake ()
  {
    // Registered before any other setup so code reached during loading can find the screen.
    RTMScreen.instance = this;
    ApplicationManager.SetAllowSleep (false, null);
    // The mode, battle type and network time are stored under keys suffixed with the current
    // user's id, so each user's values are kept separately.
    PlayerPrefs.SetInt ("multi_game_mode" + Query.instance.CurrentUser.id, (int)Heap.GameMode);
    PlayerPrefs.SetInt ("multi_game_type" + Query.instance.CurrentUser.id, (int)Heap.currentBattleType);
    PlayerPrefs.SetFloat ("multi_battle_disconnect_time" + Query.instance.CurrentUser.id, (float)PhotonNetwork.time);
    this.timerLabel.text = string.Empty;
    // The model is reset before the handlers are attached, so data left from an earlier battle is
    // cleared first.
    RTMModel.Clean ();
    RTMModel.onGameEndChanged += new System.Action (this.GameEndChanged);
    RTMModel.onSelectedTankChanged += new System.Action (this.SelectedTankChanged);
    RTMModel.onTanksListChanged += new System.Action (this.TankListChanged);
    // Closes any end menu this instance already holds before the new battle is set up.
    if (this.gameEndMenu != null) {
      this.gameEndMenu.Close ();
      this.gameEndMenu = null;
    }
    // Only tournaments show the control-point panel; the local flag picks the base-mode sprite,
    // shows both reload indicators and applies the matching panel anchor offsets.
    if (Heap.currentBattleType == BattleType.Tournament) {
      this.controlPointsPanel.SetActive (true);
      bool dominationMode = false;
      this.pointsFlag.spriteName = !dominationMode ? "base_mode_01" : "domination_mode_01";
      this.myCapturedContainer.SetActive (true);
      this.enemyCapturedContainer.SetActive (true);
      this.baseDestroyerAReload.SetActive (!dominationMode);
      this.baseDestroyerBReload.SetActive (!dominationMode);
      UIWidget panelWidget = this.controlPointsPanel.GetComponent<UIWidget> ();
      panelWidget.leftAnchor.absolute = !dominationMode ? -151 : -111;
      panelWidget.rightAnchor.absolute = !dominationMode ? 158 : 119;
    } else
      this.controlPointsPanel.SetActive (false);
    // Objectives are shown only in single-player campaign, radar, asynchronous PvP, event and
    // deathmatch battles; the text comes from a localization key built from the episode, mission
    // or map name.
    if (Heap.GameMode == _GameMode.Single && (Heap.currentBattleType == BattleType.SingleCampaign || Heap.currentBattleType == BattleType.RadarMissions || (Heap.currentBattleType == BattleType.AsynchronousPvP || Heap.currentBattleType == BattleType.EventMission) || Heap.currentBattleType == BattleType.DeathMatch)) {
      this.objective.SetActive (true);
      string message = "NO OBJECTIVES";
      if (Heap.currentBattleType == BattleType.SingleCampaign) {
        if (!string.IsNullOrEmpty (Heap.currentCampaign.episodeName))
          message = Heap.currentCampaign.episodeName;
      } else if (Heap.currentBattleType == BattleType.RadarMissions)
        message = Heap.currentNewMission.name;
      else if (Heap.currentBattleType == BattleType.AsynchronousPvP)
        message = Heap.currentNewMission.name;
      else if (Heap.currentBattleType == BattleType.EventMission)
        message = Heap.currentNewMission.name;
      else if (Heap.currentBattleType == BattleType.DeathMatch)
        message = Heap.currentMapName;
      // For example, a deathmatch on a map named "desert" looks up "desert.objective"; with no
      // usable name the key is "NO OBJECTIVES.objective".
      this.objectiveLabel.text = Localization.Get (message + ".objective");
    } else
      this.objective.SetActive (false);
    this.messagesPanel.SetActive (false);
    this.messages.Clear ();
    // The power-up bar is hidden only for single-player asynchronous PvP.
    this.powerUpContainer.SetActive (Heap.currentBattleType != BattleType.AsynchronousPvP || Heap.GameMode != _GameMode.Single);
    this.PowerUpListChanged ();
    if (!Heap.isDev)
      return;
    SuperAdmin.ShowStatsWindow ();
  }

  private void Start ()
  {
    // Because && binds tighter than ||, this is true for single-player asynchronous PvP and for
    // any event mission regardless of game mode.
    this.showSingleTimer = Heap.GameMode == _GameMode.Single && Heap.currentBattleType == BattleType.AsynchronousPvP || Heap.currentBattleType == BattleType.EventMission;
    SoundManager.MusicVolume = 0.5f;
    // Input stays blocked until StartGame runs, or until the reconnect branch below unblocks it.
    this.BlockUITap (true);
    this.SelectedTankChanged ();
    this.TankListChanged ();
    BuildManager.buildManager.GenerateSceneEvent (TriggerClass.EventCondition.onStartScene);
    // A reconnecting player skips the pre-battle countdown and only needs the multiplayer battle
    // length set.
    if (Heap.reconnectedPlay) {
      this.BlockUITap (false);
      this.SetTotalTime ();
    } else
      this.CheckMatchStart ();
    Resources.UnloadUnusedAssets ();
  }

  private void OnDestroy ()
  {
    // Removing a newly built delegate works because delegates compare equal by target and method,
    // so the handlers attached in Awake are detached.
    RTMModel.onTanksListChanged -= new System.Action (this.TankListChanged);
    RTMModel.onGameEndChanged -= new System.Action (this.GameEndChanged);
    RTMModel.onSelectedTankChanged -= new System.Action (this.SelectedTankChanged);
  }

  private void GameEndChanged ()
  {
    // Events that report no end status are ignored.
    if (RTMModel.gameEndStatus == GameEndStatus.None)
      return;
    if (Heap.MissionActions != null && Heap.MissionActions.OnGameEnd != null)
      Heap.MissionActions.OnGameEnd ();
    // The ?? keeps an existing menu, so a second end notification does not open another one.
    this.gameEndMenu = this.gameEndMenu ?? GameEndMenu.Show (null);
    // Deactivating the screen stops Update and its timers.
    this.gameObject.SetActive (false);
  }

  public void OnBtnClickShowSettings ()
  {
    Debug.Log ("OnBtnClickShowSettings!");
    // Taps on the HUD stay blocked while the settings menu is open.
    RTMScreen.instance.BlockUITap (true);
    RTMMenu.Show ();
  }

  public void OnBtnClickShowChat ()
  {
    Debug.Log ("OnBtnClickShowChat!");
  }

  public void OnBtnClickSelectAll ()
  {
    if (RTMModel.myTanks.Count <= 0)
      return;
    // Ignored when the player has no tanks; otherwise all tanks are selected and the select-all
    // button shows pressed until SelectedTankChanged sees a different tower.
    RTMModel.SelectManyTanks (RTMModel.myTanks);
    this.btnSelectAllState.Select (true);
  }

  public void OnBtnClickFormation1 ()
  {
    Debug.Log ("OnBtnClickFormation1!");
    GameControl.gameControl.MakeLineFormation (RTMModel.myTanks);
  }

  public void OnBtnClickFormation2 ()
  {
    Debug.Log ("OnBtnClickFormation2!");
    this.btnFormation1State.Select (false);
    this.btnFormation2State.Select (true);
    GameControl.gameControl.MakeLineFormation (RTMModel.myTanks);
  }

  /// <summary>
  /// Does nothing when the player owns no tanks.
  /// </summary>
  public void OnBtnClickHold ()
  {
    if (RTMModel.myTanks.Count <= 0)
      return;
    RTMModel.HoldSelected ();
  }

  /// <summary>
  /// Shows the pre-battle menu with the HUD panels hidden, sets battle length and countdown per
  /// mode, sets the state to Idle and starts DelayedStartGame.
  /// </summary>
  private void CheckMatchStart ()
  {
    switch (Heap.GameMode) {
    case _GameMode.Single:
      this.ActivatePanels (false);
      PreBattleMenu.Show (Heap.currentBattleType, Heap.currentBattleType == BattleType.AsynchronousPvP);
      // Single-player defaults are a 5-second countdown and the configured battle length; the
      // cases below override them by battle type.
      float delay = 5f;
      RTMModel.totalBattleTimeS = RTMModel.configBattleTimeS;
      switch (Heap.currentBattleType) {
      case BattleType.AsynchronousPvP:
        AI.instance.CPUInit (99);
        delay = 5f;
        RTMModel.totalBattleTimeS = 300f;
        break;
      case BattleType.RadarMissions:
        AI.instance.CPUInit (99);
        delay = 0.0f;
        break;
      case BattleType.SingleCampaign:
        int campaignNumber = Query.instance.GetCampaignNumber (Heap.currentCampaign);
        if (string.IsNullOrEmpty (PlayerPrefs.GetString ("MissionStart#" + Heap.currentCampaign.episodeName))) {
          AnaliticsManager.MissionFirstRun (Heap.currentCampaign.episodeName, AnaliticsManager.MissionType.Campaign);
          PlayerPrefs.SetString ("MissionStart#" + Heap.currentCampaign.episodeName, "ok");
        }
        AnaliticsManager.EpisodeStart (campaignNumber, Heap.currentCampaign.episodeName);
        delay = 0.0f;
        break;
      case BattleType.SingleTutorial:
        delay = 0.0f;
        break;
      case BattleType.EventMission:
        AI.instance.CPUInit (99);
        delay = 0.0f;
        RTMModel.totalBattleTimeS = 121f;
        break;
      case BattleType.DeathMatch:
        AI.instance.CPUInit (5);
        delay = 5f;
        RTMModel.totalBattleTimeS = 180f;
        break;
      }
      // Idle is required: DelayedStartGame counts down only while the state stays Idle.
      GameControl.gameState = _GameState.Idle;
      this.StartCoroutine (this.DelayedStartGame (delay));
      break;
    // Multiplayer always waits up to 15 seconds; the countdown is shortened once all expected
    // players are connected.
    case _GameMode.Multi:
      this.ActivatePanels (false);
      PreBattleMenu.Show (Heap.currentBattleType, true);
      this.SetTotalTime ();
      if (Heap.currentBattleType == BattleType.DeathMatch)
        AnaliticsManager.StartPVPbattle (1);
      else if (Heap.currentBattleType == BattleType.Tournament)
        AnaliticsManager.StartPVPbattle (3);
      if (Heap.currentBattleType == BattleType.AsynchronousPvP) {
        AnaliticsManager.StartPVPbattle (4);
        RTMModel.totalBattleTimeS = 300f;
      }
      GameControl.gameState = _GameState.Idle;
      this.StartCoroutine (this.DelayedStartGame (15f));
      break;
    }
  }

  /// <summary>
  /// Ticks once per second, writing the whole seconds left to the timer label and pre-battle menu,
  /// and ends when delay reaches zero or the state leaves Idle.
  /// </summary>
  private System.Collections.IEnumerator DelayedStartGame (float delay)
  {
    // Ensures the countdown is reset to 10 only once, the first time enough network players are
    // present.
    bool spawned = false;
    int realPlayersCount = Heap.RealPlayersInResultCount ();
    if (Heap.isDev)
      Debug.Log ("real players cnt:" + realPlayersCount);
    while (delay > 0.0 && GameControl.gameState == _GameState.Idle) {
      // Losing the room ends the countdown at once, so StartGame runs immediately.
      if (Heap.GameMode == _GameMode.Multi && PhotonNetwork.room == null)
        delay = 0.0f;
      // For example, with 2 real players expected and 2 connected at delay 12, delay becomes 10,
      // then shows 10, 9, … until it passes zero.
      if (!spawned && Heap.GameMode == _GameMode.Multi && RTMModel.GetNetPlayers() >= realPlayersCount) {
        Debug.Log ("connected players:" + RTMModel.GetNetPlayers () + "/" + realPlayersCount);
        spawned = true;
        delay = 10f;
      }
      this.timerLabel.text = string.Empty + (int)delay;
      PreBattleMenu.SetTimeLeft ((int)delay);
      --delay;
      yield return new WaitForSeconds (1f);
    }
    Debug.Log ("delayed start game");
    this.StartGame ();
    // Single-player and asynchronous PvP battles are marked Started here; other multiplayer
    // battles are left in their current state.
    if (Heap.GameMode != _GameMode.Multi || Heap.currentBattleType == BattleType.AsynchronousPvP)
      GameControl.gameState = _GameState.Started;
  }

  private void StartGame ()
  {
    if (Heap.GameMode == _GameMode.Single) {
      // A single-player deathmatch against a bot starts the bot, sets the state to Started and
      // lets both sides move before the general AI start.
      if (Heap.currentBattleType == BattleType.DeathMatch && Heap.battleWithBot) {
        AI.instance.RunBot ();
        GameControl.gameState = _GameState.Started;
        AI.CanMoveAllyAndEnemy (true);
      }
      // Time.time at the start of the single-player battle is recorded on the model.
      RTMModel.startBattleTimeS = Time.time;
      if (AI.instance != null)
        AI.instance.RunAI ();
      else
        Debug.Log ("AI.instance is null");
      // These battle types also run the bot and release CPU movement.
      switch (Heap.currentBattleType) {
      case BattleType.Duel:
      case BattleType.RadarMissions:
      case BattleType.DeathMatch:
      case BattleType.AsynchronousPvP:
      case BattleType.EventMission:
        AI.instance.RunBot ();
        AI.CanMoveCPU (true);
        break;
      }
    } else if (Heap.GameMode == _GameMode.Multi) {
      // Multiplayer spawns this player's units, the network bot units when playing with a bot,
      // then the network objects, and records the Photon start time.
      BuildManager.SpawnSelectedPlayerUnits ();
      if (Heap.battleWithBot) {
        BuildManager.SpawnNetBotUnits ();
        AI.instance.RunAI ();
        AI.instance.RunBot ();
      }
      BuildManager.buildManager.InstantiateNetworkObjects ();
      RTMModel.startBattleTimeM = PhotonNetwork.time;
      // Only the master client broadcasts the start and the start time to the other clients.
      if (PhotonNetwork.isMasterClient) {
        NetworkInterface.Instance.SendStartBattle ();
        NetworkInterface.Instance.SendBattleTime (RTMModel.startBattleTimeM);
      }
      AI.CanMoveAllyAndEnemy (true);
    }
    // Shared ending for both modes: reveal the HUD, close the pre-battle menu, fire the
    // start-battle scene event and unblock input.
    this.ActivatePanels (true);
    PreBattleMenu.Close ();
    BuildManager.buildManager.GenerateSceneEvent (TriggerClass.EventCondition.onStartBattle);
    this.timerLabel.text = string.Empty;
    // Tutorial and campaign battles open without the "FIGHT" popup.
    if (Heap.currentBattleType != BattleType.SingleTutorial && Heap.currentBattleType != BattleType.SingleCampaign)
      FastPopup.Show (Localization.Get ("FIGHT"), string.Empty, null, null, null, 0.5f);
    // Campaign battles hide the timer panel and show a dashed placeholder.
    if (Heap.currentBattleType == BattleType.SingleCampaign) {
      this.timerPanel.gameObject.SetActive (false);
      this.timerLabel.text = "--:--";
    }
    this.BlockUITap (false);
  }

  private void ActivatePanels (bool show)
  {
    this.leftPanel.gameObject.SetActive (show);
    this.rightPanel.gameObject.SetActive (show);
    this.bottomPanel.gameObject.SetActive (show);
  }

  /// <summary>
  /// Formats the single-player remaining time as mm:ss, clamping negatives to zero.
  /// </summary>
  private void ShowBattleRemainingTimeS ()
  {
    float battleRemainingTimeS = Query.instance.GetBattleRemainingTimeS ();
    if (battleRemainingTimeS < 0.0)
      battleRemainingTimeS = 0.0f;
    // For example, 125.7 seconds gives minutes (int)(125.7/60)=2 and seconds 125−120=5, displayed
    // "02:05".
    this.timerLabel.text = string.Format ("{0:00}:{1:00}", (int)(battleRemainingTimeS / 60.0), (int)battleRemainingTimeS - (int)(battleRemainingTimeS / 60.0) * 60);
  }

  private void ShowBattleRemainingTimeM ()
  {
    // While no start time has been received, the start time is requested from the network before
    // the remaining time is read.
    if (RTMModel.startBattleTimeM == 0.0)
      NetworkInterface.Instance.GetStartBattleTime ();
    double battleRemainingTimeM = Query.instance.GetBattleRemainingTimeM ();
    if (battleRemainingTimeM < 0.0)
      battleRemainingTimeM = 0.0;
    this.timerLabel.text = string.Format ("{0:00}:{1:00}", (int)(battleRemainingTimeM / 60.0), (int)battleRemainingTimeM - (int)(battleRemainingTimeM / 60.0) * 60);
  }

  /// <summary>
  /// Rebuilds the tank grid from scratch so it always matches RTMModel.myTanks; a null list leaves
  /// the grid empty.
  /// </summary>
  private void TankListChanged ()
  {
    UIUtility.ClearUIGridOrTable (this.tankGrid.transform);
    List<Tank> myTanks = RTMModel.myTanks;
    if (myTanks == null)
      return;
    for (int index = 0; index < myTanks.Count; ++index) {
      Tank tank = myTanks [index];
      // Entries are named tank000, tank001 and so on, and each renderer gets the 1-based slot
      // number.
      string tankName = "tank" + string.Format ("{0:000}", index);
      GameObject gameObject = NGUITools.AddChild (this.tankGrid.gameObject, this.tankPrefab);
      gameObject.name = tankName;
      gameObject.GetComponent<RTMTankRenderer> ().SetTank (tank, null, index + 1);
    }
    this.tankGrid.Reposition ();
  }

  /// <summary>
  /// Reacts only when the selected tower actually changes, then clears the select-all button state.
  /// </summary>
  private void SelectedTankChanged ()
  {
    UnitTower selectedTower = RTMModel.selectedTower;
    if (this.selectedTower == selectedTower)
      return;
    this.selectedTower = selectedTower;
    this.btnSelectAllState.Select (false);
  }

  /// <summary>
  /// Ammo buttons do nothing when no tower is selected; SelectAmmo1 works the same way with shell
  /// 1.
  /// </summary>
  public void SelectAmmo0 ()
  {
    if (this.selectedTower == null)
      return;
    this.selectedTower.SetCurrentShell (0);
  }

  public void SelectAmmo1 ()
  {
    if (this.selectedTower == null)
      return;
    this.selectedTower.SetCurrentShell (1);
  }

  /// <summary>
  /// Toggles the full-screen blocker widget that catches taps while menus or the countdown are up.
  /// </summary>
  public void BlockUITap (bool block)
  {
    this.blockUI.gameObject.SetActive (block);
  }

  /// <summary>
  /// Control points are shown to the player 1-based, so id 0 appears as point 1.
  /// </summary>
  public void StartCapture (ControlPoint cp)
  {
    this.AddMessage (string.Format (Localization.Get ("tryCaptureByEnemy"), cp.id + 1));
  }

  /// <summary>
  /// Chooses the own-side or enemy message by comparing the point's side with Heap.side, then
  /// recounts captured points and plays the capture sound at the point.
  /// </summary>
  public void ControlPointCaptured (ControlPoint cp)
  {
    if (cp.side == Heap.side)
      this.AddMessage (string.Format (Localization.Get ("capturedBySelf"), cp.id + 1));
    else
      this.AddMessage (string.Format (Localization.Get ("capturedByEnemy"), cp.id + 1));
    this.UpdateCapturedControlPointsCount ();
    AudioManager.PlaySound (SoundManager.instance.GetCaptureControlPointEffect (), cp.transform.position);
  }

  /// <summary>
  /// Recounts ownership from all control points each call instead of adjusting counters, so
  /// repeated calls give the same result.
  /// </summary>
  public void UpdateCapturedControlPointsCount ()
  {
    RTMModel.myCapturedPoints = 0;
    RTMModel.enemyCapturedPoints = 0;
    using (List<ControlPoint>.Enumerator enumerator = RTMModel.controlPoints.GetEnumerator ()) {
      while (enumerator.MoveNext ()) {
        ControlPoint current = enumerator.Current;
        // Neutral points count for neither side.
        if (current.side != _PlayerSide.Neutral) {
          if (current.side == Heap.side)
            RTMModel.myCapturedPoints++;
          else
            RTMModel.enemyCapturedPoints++;
        }
      }
    }
    this.myCapturedLabel.text = string.Empty + RTMModel.myCapturedPoints;
    this.enemyCapturedLabel.text = string.Empty + RTMModel.enemyCapturedPoints;
    // The first N icons of each grid are shown for N captured points; for example, 2 captured
    // shows children 0 and 1.
    for (int i = 0; i < this.gridEnemyCaptured.transform.childCount; ++i) {
      this.gridMyCaptured.transform.GetChild (i).gameObject.SetActive (i < RTMModel.myCapturedPoints);
      this.gridEnemyCaptured.transform.GetChild (i).gameObject.SetActive (i < RTMModel.enemyCapturedPoints);
    }
  }

  /// <summary>
  /// Appends a line, keeps the newest three, shows them joined by newlines and resizes the panel to
  /// fit.
  /// </summary>
  public void AddMessage (string msg)
  {
    this.messages.Add (msg);
    // With three lines shown, a fourth removes the oldest, so the label always holds the latest
    // messages.
    if (this.messages.Count > MAX_MESSAGES_VISIBLE)
      this.messages.RemoveAt (0);
    string text = string.Empty;
    for (int index = 0; index < this.messages.Count; ++index)
      text = text + this.messages [index] + (index < this.messages.Count - 1 ? "\n" : string.Empty);
    this.messagesLabel.text = text;
    this.messagesPanel.SetActive (true);
    // For example, font size 20, spacing 4 and 3 lines give a height of 72.
    int messagesHeight = (this.messagesLabel.fontSize + this.messagesLabel.spacingY) * this.messages.Count;
    UIWidget panelWidget = this.messagesPanel.GetComponent<UIWidget> ();
    // The panel bottom is anchored that height below its top, offset by the label's top anchor.
    panelWidget.bottomAnchor.absolute = panelWidget.topAnchor.absolute + this.messagesLabel.topAnchor.absolute - messagesHeight;
    // Restarting the clip makes the hide animation run again from the beginning for each new
    // message.
    this.animation.Stop ();
    this.animation.Play ("RTMHideMessages");
  }

  /// <summary>
  /// Model scores are stored per side; a SideB player has them swapped so "my" label shows their
  /// own score.
  /// </summary>
  public void ControlPointsCountChanged ()
  {
    int myPoints = RTMModel.sideAPoints;
    int enemyPoints = RTMModel.sideBPoints;
    if (Heap.side == _PlayerSide.SideB) {
      myPoints = RTMModel.sideBPoints;
      enemyPoints = RTMModel.sideAPoints;
    }
    this.myPointsLabel.text = myPoints.ToString ();
    this.enemyPointsLabel.text = enemyPoints.ToString ();
    // Receiving a score makes the points panel visible even when Awake hid it.
    this.controlPointsPanel.SetActive (true);
  }

  /// <summary>
  /// Clears the stored lines as well as hiding the panel, so the next message starts a new list.
  /// </summary>
  public void HideMessages ()
  {
    this.messages.Clear ();
    this.messagesPanel.SetActive (false);
  }

  /// <summary>
  /// Rebuilds the power-up grid and RTMModel.powerUps from Heap.selectedPowerUps, in the same
  /// order, then lets the model check them.
  /// </summary>
  public void PowerUpListChanged ()
  {
    UIUtility.ClearUIGridOrTable (this.powerUpGrid.transform);
    RTMModel.powerUps.Clear ();
    int index = 0;
    foreach (UserItem selected in Heap.selectedPowerUps) {
      UserItem item = new UserItem ();
      item.id = selected.id;
      item.userId = selected.userId;
      item.itemId = selected.itemId;
      // A copy is made so the selected item is left unchanged; the amount shown is capped at 4, so
      // 7 becomes 4.
      item.amount = Mathf.Min (selected.amount, 4);
      string powerUpName = "powerup" + string.Format ("{0:000}", index++);
      GameObject gameObject = NGUITools.AddChild (this.powerUpGrid.gameObject, this.powerUpPrefab);
      gameObject.name = powerUpName;
      // The added TutorialElement id is "powerUp_" plus the item id, one per button.
      gameObject.AddComponent<TutorialElement> ().id = "powerUp_" + item.itemId;
      RTMPowerUpRenderer powerUpRenderer = gameObject.GetComponent<RTMPowerUpRenderer> ();
      RTMModel.powerUps.Add (powerUpRenderer);
      powerUpRenderer.Set (item);
    }
    RTMModel.CheckPowerUps ();
    this.powerUpGrid.Reposition ();
  }

  /// <summary>
  /// Recalculates base-to-base points on the model and refreshes the score labels through
  /// ControlPointsCountChanged.
  /// </summary>
  public void Base2BasePointsUpdate ()
  {
    RTMModel.Base2BasePointsCalculate ();
    RTMScreen.instance.ControlPointsCountChanged ();
    int myBasesDestroyed = RTMModel.basesBySideADestroyed;
    int enemyBasesDestroyed = RTMModel.basesBySideBDestroyed;
    if (Heap.side == _PlayerSide.SideB) {
      myBasesDestroyed = RTMModel.basesBySideBDestroyed;
      enemyBasesDestroyed = RTMModel.basesBySideADestroyed;
    }
  }

  /// <summary>
  /// Sets the multiplayer battle length for deathmatch, asynchronous PvP, duel and tournament from
  /// Heap.multiPlayerBattleTime, overriding it to 240 seconds when exactly two players take part;
  /// other types leave it unchanged.
  /// </summary>
  public void SetTotalTime ()
  {
    if (Heap.currentBattleType == BattleType.DeathMatch || Heap.currentBattleType == BattleType.AsynchronousPvP || Heap.currentBattleType == BattleType.Duel) {
      RTMModel.totalBattleTimeM = Heap.multiPlayerBattleTime;
      if (Heap.playerCount != 2)
        return;
      RTMModel.totalBattleTimeM = 240.0;
    } else {
      if (Heap.currentBattleType != BattleType.Tournament)
        return;
      RTMModel.totalBattleTimeM = Heap.multiPlayerBattleTime;
      if (Heap.playerCount != 2)
        return;
      RTMModel.totalBattleTimeM = 240.0;
    }
  }

  /// <summary>
  /// The local side's progress goes to the A bar and captured label, the other side's to the B bar
  /// and enemy label.
  /// </summary>
  public void UpdateBaseDestroyerReloadBar (_PlayerSide side, double reloadTime, double totalTime)
  {
    Transform reloadBar = Heap.side != side ? this.baseDestroyerBReloadBar : this.baseDestroyerAReloadBar;
    UILabel uiLabel = Heap.side != side ? this.enemyCapturedLabel : this.myCapturedLabel;
    // Reload time is clamped to 0–1 as the bar's vertical scale; 0.4 gives a scale of (1, 0.4, 1).
    this.baseReloadBar.y = Mathf.Clamp ((float)reloadTime, 0.0f, 1f);
    reloadBar.localScale = this.baseReloadBar;
    // The total time is truncated for display, so 12.9 shows "12".
    uiLabel.text = ((int)totalTime).ToString ();
  }

  private void Update ()
  {
    if (Heap.isDev)
      SuperAdmin.UpdateRTM ();
    // Before the battle is Started nothing below runs, so neither timer nor end checks happen
    // during the countdown.
    if (GameControl.gameState != _GameState.Started)
      return;
    if (Heap.GameMode != _GameMode.Single) {
      if (PhotonNetwork.room != null)
        this.ShowBattleRemainingTimeM ();
      // Multiplayer ends by timeout only when time is up, the game is not paused for a connecting
      // player and no end status has been set yet.
      if (Query.instance.GetBattleRemainingTimeM () <= 0.0 && !NetworkMenu.pauseOnPlayerConnect && RTMModel.gameEndStatus == GameEndStatus.None)
        Query.instance.CheckEndGame (true);
    } else {
      // Single-player battles without a timer skip all checks here.
      if (!this.showSingleTimer)
        return;
      this.ShowBattleRemainingTimeS ();
      if (Query.instance.GetBattleRemainingTimeS () <= 0.0)
        Query.instance.CheckEndGame (true);
      else {
        // After a timeout check, only event missions also call CheckEndGame(false) each frame
        // while time remains.
        if (Heap.currentBattleType != BattleType.EventMission)
          return;
        Query.instance.CheckEndGame (false);
      }
    }
  }
}
