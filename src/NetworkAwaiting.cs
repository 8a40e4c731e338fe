/*
 * Waiting screen shown while a PvP room fills up. The instance property finds the screen or loads
 * it from a resource prefab, and Show passes through it to _Show. _Show resets the wait state,
 * wires both cancel buttons to CancelWait, fills the player's own selection and result data, and
 * asks NetworkMenu to set up the Photon room. Each frame, Update gates the cancel buttons, ends a
 * cancel after 1.5 s, starts the battle 3 s after preStartBattle is set, and refreshes the team
 * grids at most once per second. OnGUI draws the countdown, and on the master it sets
 * preStartBattle when the room is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Tanks;

public class NetworkAwaiting : MonoBehaviour
{
    static NetworkAwaiting _instance;
	
    public UIButton buttonCancel;
	public UILabel description;
	public UILabel timeLabel;
	public UILabel gameDescrDifficulty;
	public UILabel gameDescrMapName;
	public UILabel gameDescrObjective;
	public UITexture mapImage;

	bool selectedCreated = false;
	Tanks.HangarUnit[] tanks;

	bool connectFailed = false;
	[HideInInspector]
	public bool cancelClick = false;
	/// <summary>
	/// tmCancel records when CancelWait ran. Update hides the screen once 1.5 s have passed since
	/// then.
	/// </summary>
	float tmCancel = 0f;
	/// <summary>
	/// preStartBattle and startBattleTime form the auto-start countdown. They are set together, and
	/// Update acts 3 s after startBattleTime.
	/// </summary>
	bool preStartBattle = false;
	float startBattleTime = 0f;
	
	public UIGrid newSelectedTankGrid;
	public UIScrollView selectedTankGridScrollView;

	TopMenu _topMenu;

	public UIScrollView mapDescrScrollView;
	public UIScrollView hintDescrScrollView;
    public UILabel labelHintDescription;

	public UIScrollView[] teamScrolls;
	public UIGrid[] teamGrids;

	/// <summary>
	/// Parsed from hex strings. Green marks the player's own team label and red the other team's.
	/// </summary>
	public static Color GREEN_COLOR = NGUIText.ParseColor("a5cb37", 0);
	public static Color RED_COLOR = NGUIText.ParseColor("f21314", 0);
	public static Color GREY_COLOR = NGUIText.ParseColor("9ca37a", 0);

	public GameObject playerPrefab;
	public GameObject playerPrefab2;
	public UILabel[] teamLabels;

	public UIGrid selectedPowerUpGrid;
	public Transform awaitingProgress;
	
	public UILabel gameType;
	public UILabel summPower;


	List<NetworkAwaitingPlayerSlot> playerSlots = new List<NetworkAwaitingPlayerSlot>();
	SelectedUnitSlot[] selectedSlots = new SelectedUnitSlot[5];

    [HideInInspector]
    public int lastPlayerCount = 0;

    public static NetworkAwaiting instance
    {
	    get
        {
	        // Lookup order is the cached field, then any object of this type in the scene, then a
	        // fresh instance from the resource prefab anchored to the UIRoot. _topMenu is assigned
	        // only in that last branch.
	        if (_instance == null) {
			
			    _instance = FindObjectOfType(typeof(NetworkAwaiting)) as NetworkAwaiting;
			    if (_instance == null) {
				    GameObject resNotification = Resources.Load("GUI/popups/NetworkAwaitingScreen") as GameObject;
				    GameObject goNotification = Instantiate(resNotification) as GameObject;
				    _instance = goNotification.GetComponent<NetworkAwaiting>();
				    UIRoot uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
				    UIWidget goWidget = goNotification.GetComponent<UIWidget>();
				    goWidget.SetAnchor(uiRoot.gameObject);
					_instance._topMenu = FindObjectOfType(typeof(TopMenu)) as TopMenu;
				    return _instance;
			    }
		    }
		
		    return _instance;
	    }
    }

    private Action<string> callbackExt;

    float nextUpdatePlayerGridTime = 0f;

    void Update()
    {
        // resetPvP is a one-shot request: it is cleared at once and answered with a forced cancel.
        if (Heap.resetPvP)
        {
            Heap.resetPvP = false;
            CancelWait(true);
        }

        // CANCEL
		_topMenu.btnCancelFight.isEnabled =
		buttonCancel.isEnabled = !(NetworkMenu.blockCancelButton || cancelClick
		                         || PhotonNetwork.room == null
		                         || PhotonNetwork.room.playerCount == Heap.playerCount);
		// Cancel is disabled while NetworkMenu blocks it, after a click, with no room, or once the
		// room holds Heap.playerCount players. Colliders follow isEnabled, so disabled buttons
		// also take no input.
		_topMenu.btnCancelFight.collider.enabled =
		buttonCancel.collider.enabled = buttonCancel.isEnabled;

		// cancelClick is cleared before the callback, so the screen deactivates and reports the
		// cancel exactly once per click.
		if (cancelClick && Time.time > tmCancel + 1.5f) {
			cancelClick = false;
			gameObject.SetActive(false);
			if (callbackExt != null)
				callbackExt.Invoke("Cancel wait network....");
		}

		// AUTO-START
		if (PhotonNetwork.isMasterClient || Heap.battleWithBot) {
			// For a player room, the start goes ahead only if the room is still full at the 3 s
			// mark. Otherwise preStartBattle stays false until OnGUI sets it again.
			if (preStartBattle && Time.time >= startBattleTime + 3f) {
				preStartBattle = false;
				if (Heap.battleWithBot) {
					NetworkMenu.instance.RaiseEventLoadScene(); // before master start scene !
					ProxyScene.TransitionLoadMap(Heap.currentMapName);
				} else {
					if (PhotonNetwork.room.playerCount == Heap.playerCount) {
						FightService.Instance.StartSyncPvPGame(false, NetworkMenu.roomID, null, null, null);
						NetworkMenu.instance.RaiseEventLoadScene();
						ScenesLoader.instance.Load(Heap.currentMapName);
					}
				}
			}
		}
		
		// Result users with a non-zero ID count as real players. Bots are created only when real
		// players plus the bots needed equal Heap.playerCount, for example 1 real plus 3 needed
		// with a playerCount of 4. Once bots exist, the countdown starts.
		if (Heap.battleWithBot && PhotonNetwork.isMasterClient && !preStartBattle) {

			int realFriendlyPlayerCount = 0;
			foreach(var p in Query.instance.usersResult) {
				if (p.user.ID != 0) {
					realFriendlyPlayerCount++;
				}
			}

			if (NetworkMenu.botsCreated) {
				startBattleTime = Time.time;
				preStartBattle = true;
		    } else if (!NetworkMenu.botsCreated && realFriendlyPlayerCount + NetworkMenu.botNeedCreateCount == Heap.playerCount) {
				NetworkMenu.instance.CreateBotNew();
			}
		}

        NetworkMenu.CheckAndRetryRNDGame();

		// Called every frame but throttled inside to one rebuild check per second.
		UpdatePlayersGrid();
    }
	
	void CancelWait(bool forceExit) {
		// Without forceExit this is the same condition that disables the buttons, so a click that
		// could not be made is ignored. Forced calls come from resetPvP and a failed room request.
		if (forceExit || !(NetworkMenu.blockCancelButton || cancelClick
		              || PhotonNetwork.room == null
		              || PhotonNetwork.room.playerCount == Heap.playerCount)) {
			Query.instance.LeaveGame(Query.instance.CurrentUser.id, false);
			if (PhotonNetwork.connected && PhotonNetwork.room != null) {
				PhotonNetwork.LeaveRoom();
			}

			// The screen is not hidden here. cancelClick and tmCancel start the 1.5 s delay that
			// Update completes.
			cancelClick = true;
			tmCancel = Time.time;
			_topMenu.btnCancelFight.gameObject.SetActive(false);
		}
	}
	
	void _Show(Tanks.HangarUnit[] selectedUnits, Action<string> callback) {
		if (_topMenu != null) {
			_topMenu.Show(true, false, true, true);
		}

        // Per-wait state is reset, so a reused instance keeps no previous countdown, cancel or
        // player count.
        CleanPlayerGrids();
        lastPlayerCount = 0;
		cancelClick = false;
		preStartBattle = false;

		Heap.awaitingPlayers = true;
		callbackExt = callback;
		tanks = selectedUnits;

		// Both buttons get one shared delegate list, which replaces any handlers they had.
		buttonCancel.onClick = _topMenu.btnCancelFight.onClick = new List<EventDelegate>(){ new EventDelegate(() => {
			CancelWait(false);
		})};
		_topMenu.btnCancelFight.gameObject.SetActive(true);

        SelectionUnits.instance.createNewSelected(newSelectedTankGrid, true);

		SelectionUnits.instance.SetSelected(null);

        SelectionUnits.instance.UpdateSelectedPowerUps(selectedPowerUpGrid, true);

		Heap.menu = _Menu.NetworkAwait;
		// Paired with the unsubscribe in OnDisable, so room changes update the text only while the
		// screen is active.
		NetworkMenu.instance.onRoomChanged += UpdateDescription;
		
		gameObject.SetActive(true);

	    // Two-player rooms use one preview image and all other sizes use another.
	    mapImage.mainTexture = Heap.playerCount == 2
			? DLCManager.GetData<Texture>("crossroads_01")
			: DLCManager.GetData<Texture>("defense_line_01");
		
		description.text = "Waiting...";

        labelHintDescription.text = string.Format(Localization.Get("HINT_SELECTION"), 
            Localization.Get(HintService.Instance.GetHint(HintType.General)));

        // create userResult entities
        Heap.CreateResultUsers(Heap.playerCount);
		// fill in the player's own data
		Heap.FillCurrentUserResult(Heap.side, false);

		// UpdateScrolls waits one frame before resetting the three scroll views.
		StartCoroutine(UpdateScrolls());

        summPower.text = Heap.sumCost + "";

        gameType.text = SelectionUnits.instance.GetLocaleGameType();

        // A failed room request that the player closes cancels the wait.
        NetworkMenu.instance.InitPhotonRoom(() => CancelWait(true));
	}
	
	IEnumerator UpdateScrolls() {
		yield return null;
		selectedTankGridScrollView.ResetPosition();
		mapDescrScrollView.ResetPosition();
		hintDescrScrollView.ResetPosition();
	}

	void OnDisable() {
		NetworkMenu.instance.onRoomChanged -= UpdateDescription;
	}

	IEnumerator UpdateMapDescrScroll() {
		yield return null;
		mapDescrScrollView.ResetPosition();
	}

    /// <summary>
    /// Runs on NetworkMenu.onRoomChanged and fills the map, objective and game-type text from the
    /// current Heap values. The map scroll is reset a frame later.
    /// </summary>
    public void UpdateDescription()
    {
        gameDescrDifficulty.text = Localization.Get("GAME_DSC_TYPE_TYPICAL");
        gameDescrMapName.text = Localization.Get(Heap.currentMapName + "_Map.name");
        gameDescrObjective.text = Localization.Get(Heap.currentMultiPlayerBattleType + ".objective");
        description.text = Localization.Get(Heap.currentMapName + "_Map.dsc");

        gameType.text = SelectionUnits.instance.GetLocaleGameType();

        StartCoroutine(UpdateMapDescrScroll());
    }
	
	public static void Show(Tanks.HangarUnit[] selectedUnits, Action<string> callback) {
	
		instance._Show(selectedUnits, callback);
	}

	// GUI
	
	public static string buffer = string.Empty;
	
	void OnGUI()
	{
		// buffer is rebuilt on every OnGUI call and only drawn as a label in dev builds.
		buffer = PhotonNetwork.connectionStateDetailed + "   " + Heap.menu;
		// Remaining time is clamped to 0..GetMaxAwaitingTime(); e.g. with a limit of 120 and 30 s
		// elapsed, 90 s is left and the progress bar scale is 0.25.
		float timeLeft = Mathf.Clamp(NetworkMenu.GetMaxAwaitingTime() - (Time.realtimeSinceStartup - NetworkMenu.tmStart), 0, NetworkMenu.GetMaxAwaitingTime());
		// With 75 s left, minutes is 1 and seconds is 15, shown as "1:15".
		int minutes = Mathf.FloorToInt(timeLeft / 60F);
		int seconds = Mathf.FloorToInt(timeLeft - minutes*60);
		if (!cancelClick) {
			// Once cancel is clicked, the bar and label stop updating.
			awaitingProgress.localScale = new Vector3(1 - (timeLeft / NetworkMenu.GetMaxAwaitingTime()), 1, 1);
			timeLabel.text = string.Format("{0}:{1:00}", minutes, seconds);
	    }

		if (!Heap.battleWithBot && PhotonNetwork.connected && PhotonNetwork.networkingPeer.State == PeerState.Joined) {
			if (PhotonNetwork.isMasterClient) {
				buffer += " Roomname:" + NetworkMenu.instance.roomName;
				// On the master this is where a player room's countdown starts. The
				// !preStartBattle check keeps later calls from pushing startBattleTime back.
				if (PhotonNetwork.room.playerCount == Heap.playerCount && !preStartBattle) {
					Debug.Log("full room");
					startBattleTime = Time.time;
					preStartBattle = true;
				}
			} else {
				buffer += " Roomname:" + NetworkMenu.instance.roomName;
			}
		}
	
		if (Heap.menu == _Menu.NetworkAwait) {
			if (Query.instance.UserLoaded) {
				if (!PhotonNetwork.connected) {
					if (PhotonNetwork.connectionState == ConnectionState.Connecting) {
						buffer += "Connecting " + PhotonNetwork.ServerAddress;
					} else {
						buffer += "Not connected. Check console output.";
					}
								
					if (connectFailed) {
						buffer += "Connection failed. Check setup and use Setup Wizard to fix configuration.";
					}
							
	    		    // Returning here skips the dev label while disconnected.
	    		    return;
				} else {
					buffer += " Roomname:" + NetworkMenu.instance.roomName;
				}
			}
		}

        if (Heap.isDev)
        {
		    if (Heap.menu == _Menu.MultiPlayer || Heap.menu == _Menu.NetworkAwait)
		    {
		        GUI.Label(new Rect(0, Screen.height - 20, 400, 20), buffer);
        	}
	    }
	}

	public void MoveScrollRight() {
		Vector3 localPos = selectedTankGridScrollView.transform.localPosition;
		float cellWidth = newSelectedTankGrid.cellWidth;
		// With cellWidth 100 and x of -150, turnCount is (int)(-2.5) = -2 and destPosX is -200.
		// The minimum uses integer division, so 10 slots with 3 per line give -300 + 100 = -200.
		int turnCount = (int)((localPos.x - cellWidth) / cellWidth);
		float minPosX = -cellWidth * ((SelectionUnits.instance.slotsCount - 1) / newSelectedTankGrid.maxPerLine) + cellWidth;
		float destPosX = turnCount * cellWidth;
		if (destPosX < minPosX) {
			destPosX = minPosX + 1;
		}
	}

	public void MoveScrollLeft() {
		Vector3 localPos = selectedTankGridScrollView.transform.localPosition;
		float cellWidth = newSelectedTankGrid.cellWidth;
		int turnCount = (int)((localPos.x + cellWidth) / cellWidth);
		float destPosX = turnCount * cellWidth;
		// The target is kept just below -cellWidth, one unit past the first position.
		if (destPosX > -cellWidth) {
			destPosX = -cellWidth - 1;
		}
	}
	
	public void OnScrollBar() {
		Vector3 localPos = selectedTankGridScrollView.transform.localPosition;
		float cellWidth = newSelectedTankGrid.cellWidth;
		bool toLeft = false;
		bool toRight = false;
		// With fewer than 7 slots it returns at once. Otherwise a position near the first cell
		// flags right, near the last flags left, and anywhere between flags both.
		if (SelectionUnits.instance.slotsCount < 7) {
            return;
		}

		if (localPos.x >= -cellWidth - 5) {
			toRight = true;
		} 
		else if (localPos.x <= -cellWidth * ((SelectionUnits.instance.slotsCount - 1) / newSelectedTankGrid.maxPerLine) + cellWidth + 5) {
			toLeft = true;
		} else {
			toRight = true; toLeft = true;
		}
	}
	
	void CleanPlayerGrids() {
	    foreach (var teamGrid in teamGrids) {
			if (teamGrid != null) {
		        teamGrid.transform.ClearUIGridOrTable();
			}
		}
	}

    public void UpdatePlayersGrid()
    {
        if (!PhotonNetwork.connected || PhotonNetwork.room == null) {
			return;
		}

		// Together with the line below, this limits grid rebuild checks to one per second.
		if (Time.time < nextUpdatePlayerGridTime) {
			return;
		}

		nextUpdatePlayerGridTime = Time.time + 1.0f;

		List<NetworkPlayer> players = NetworkMenu.instance.GetNetworkPlayers();
		// Rows are rebuilt only when the player count changes or no slots exist yet.
		if (lastPlayerCount != players.Count || playerSlots.Count == 0) {
			lastPlayerCount = players.Count;
			playerSlots.Clear();

			GameObject playerRow;
			
			// Each team gets half the room's max players. With a maxPlayers of 6 that is 3 rows,
			// filled with players first and then with empty slots.
			int capacity = NetworkMenu.receivedRoom.maxPlayers / 2;
			
			for (int teamIndex = 0; teamIndex < teamGrids.Count(); teamIndex++) {
				// The grid index is cast to _PlayerSide, so teamGrids and teamLabels must follow
				// the enum's order.
				var side = (_PlayerSide)teamIndex;
				var teamGrid = teamGrids[teamIndex];

				teamGrid.repositionNow = true;
				teamGrid.transform.ClearUIGridOrTable();
				teamLabels[teamIndex].color = Heap.side == side ? GREEN_COLOR : RED_COLOR;
				teamLabels[teamIndex].text = Localization.Get(Heap.side == side ? "networkAwaiting.allyTeam" : "networkAwaiting.enemyTeam");

				int countPlayers = 0;

                // The first team uses playerPrefab and every other team uses playerPrefab2.
                GameObject prefab = teamIndex == 0 ? playerPrefab : playerPrefab2;
				foreach (var p in players) {
					
					if (p.side != side) {
						continue;
					}
					
					// Spawn players row 
					playerRow = NGUITools.AddChild(teamGrid.gameObject, prefab);
					NetworkAwaitingPlayerSlot slot = playerRow.GetComponent<NetworkAwaitingPlayerSlot>();
					slot.SetSlot(p);
					playerSlots.Add(slot);
					countPlayers++;
				}
								
				// A team with more players than capacity gets a negative count here and no empty
				// rows.
				int empty = capacity - countPlayers;
				if (empty > 0) {
					for (int j = 0; j < empty; j++) {
						
						// Spawn players row 
						playerRow = NGUITools.AddChild(teamGrid.gameObject, prefab);
						NetworkAwaitingPlayerSlot slot = playerRow.GetComponent<NetworkAwaitingPlayerSlot>();
						slot.SetSlot(null);
						playerSlots.Add(slot);
					}
				}
			}

			StartCoroutine(UpdatePlayerScrolls());
		}
	}

	IEnumerator UpdatePlayerScrolls() {
		yield return null;
		foreach (var scroll in teamScrolls) {
			if (scroll != null) {
				scroll.ResetPosition();
			}
		}
	}
}
