/*
 * Runs two-player online matches over Photon as a singleton that survives scene loads. Connect
 * enters the lobby. BeginPlayerMatch joins a matching room or creates one, and when an opponent
 * joins, MatchSuccess runs on both clients and loads the map stored in the room. Ready taps
 * exchange serialized generals and then unit-ready flags, after which the master client starts the
 * battle. Turns alternate on the CountDonwTime timer: each expiry ends the turn locally and tells
 * the peer. If nobody joins within 30 seconds, an AI takes the second player. Custom server
 * operations handle login, results and leaderboards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanzerClient : Photon.MonoBehaviour
{
    public class PlayerRecord
    {
        public string name;
        public int WinTimes = 0;
        public int LostTimes = 0;
        public int TotalScore = 0;
    }

    public LoadingBar loadBar;

    /// <summary>
    /// Text of the waiting popup; UpdateConnectWindow grows it with dots and PopNetWorkInfo resets
    /// it.
    /// </summary>
    string WaitMsg = StringTable.netWaitMsg;
    private ConfirmPanelOKCancel PopWindow;
    public Transform playerPrefab;
    public Transform playerPrefabAir;
    public Transform playerPrefabPanzer;

    /// <summary>
    /// Set to true here when a match is made or the AI fallback starts; other components read it
    /// through NetWorkMode.
    /// </summary>
    bool isNetWork = false;
    static PanzerClient sm_client;

    private List<General> GeneralList = new List<General>();

    private List<UnitBase> RemotePlayUnitList;

    /// <summary>
    /// Handshake flags polled by the coroutines below: the Ready pair marks that each side has
    /// tapped Ready and sent its generals, and the UnitReady pair that each side has deployed the
    /// other's units.
    /// </summary>
    bool SelfReady = false;
    bool OtherReady = false;
    bool SelfUnitReady = false;
    bool OtherUnitReady = false;
    int InstantiateUnitNum = 0;

    /// <summary>
    /// Local input gate, written only through SetPlayerInputEnable and read through
    /// GetPlayerInputEnable.
    /// </summary>
    bool WaitForPlayerTurn = false;
    RoomPropBuilder PropBuilder;

    /// <summary>
    /// Real time of the first failed connect attempt, or 0 while no failure is being timed.
    /// </summary>
    float TimeCounter;
    /// <summary>
    /// Frame counter for the dot animation in UpdateConnectWindow.
    /// </summary>
    int ConnectCount = 0;
    /// <summary>
    /// True while this client waits in its own room for an opponent; Update then accumulates
    /// DisconnectTime toward the AI fallback.
    /// </summary>
    bool UpdateMatchCount = false;
    float DisconnectTime = 0f;
    /// <summary>
    /// Set when the match falls back to an AI second player; it makes SendPlayerReady skip the
    /// handshake and TurnOver skip the TurnBegin RPC.
    /// </summary>
    bool AutoDroidMode = false;

    string strDebug = "Debug Disconnet";

    /// <summary>
    /// True from loading a match map until a connection failure handles it, so OnConnectionFail
    /// knows whether to end the campaign.
    /// </summary>
    bool InGameScene = false;
    /// <summary>
    /// Id from the login reply; it is sent with results and player-data queries and used to filter
    /// player-data replies.
    /// </summary>
    int PlayerId;

    GUIOnlineMode.RecvPlayerData recvPlayerDataDel;
    GUIOnlineMode.RecvLeadBoardData recvLeadBoardDataDel;

    /// <summary>
    /// Whether the waiting popup is up; it drives the dot animation and tells OnConnectionFail to
    /// close the popup.
    /// </summary>
    bool PopUpConnectWindow = false;
    /// <summary>
    /// Set once a result has been reported, so an opponent leaving afterwards does not cause a
    /// second report.
    /// </summary>
    bool isGetMatchResult = false;

    void Start()
    {
        // The client survives scene loads, so the connection and match state carry into the game
        // map.
        DontDestroyOnLoad(gameObject);
        // The builder must exist before any matchmaking, since CreatePlayerMatch and
        // BeginPlayerMatch read their room properties from it.
        RegisterPropBuilder(new PanzerRoomPropBuilder());
        PopWindow = GUIPopup.GetIt().success;

        sm_client = this;
        ExitNetModeBtn.AddInputDelegate(ButtonAction);
    }

    /// <summary>
    /// Opens the shared one-button popup as a waiting box whose only button cancels matching;
    /// UpdateConnectWindow fills in its text each frame.
    /// </summary>
    private void PopNetWorkInfo(string msg)
    {
        PopWindow.Popup(MessageBoxType.MB_ONE_BTN);
        WaitMsg = StringTable.netWaitMsg;
        PopUpConnectWindow = true;
        PopWindow.SetConfirmDelegate(null, null, null, null, StringTable.ButtonCancel, CancelMatch);
    }

    /// <summary>
    /// Dismisses the shared popup and stops the dot animation.
    /// </summary>
    private void CloseNetWorkInfo()
    {
        PopWindow.GetComponent<UIPanel>().Dismiss();
        PopUpConnectWindow = false;
    }

    public void Connect()
    {
        // Without internet access, the popup offers only a confirm, which goes through
        // ConfirmReconnect back to the profile screen instead of connecting.
        if (!AndroidCommonPlugin.InternetAvailable())
        {
            PopWindow.Popup(MessageBoxType.MB_ONE_BTN);
            PopWindow.SetConfirmDelegate("", null, "", null, StringTable.confirmYes, ConfirmReconnect);
            PopWindow.SetConfirmMsg(StringTable.DisconnectToServer);
            return;
        }

        // Only an unconnected client starts a connection. autoJoinLobby makes Photon enter the
        // lobby after connecting, so BeginPlayerMatch can read the room list. The AI fallback
        // timer is also reset here.
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.autoJoinLobby = true;
            PhotonNetwork.ConnectUsingSettings("1.0");
            UpdateMatchCount = false;
            DisconnectTime = 0f;

            PopNetWorkInfo(string.Empty);
        }

        // A blank Photon name is filled from the clock: day of year, hour, minute, second and
        // millisecond are joined without separators, so day 45 at 9:05:07.123 gives
        // Player45957123.
        if (string.IsNullOrEmpty(PhotonNetwork.playerName))
            PhotonNetwork.playerName = "Player" + System.DateTime.Now.DayOfYear + System.DateTime.Now.Hour + 
                System.DateTime.Now.Minute + System.DateTime.Now.TimeOfDay.Seconds + System.DateTime.Now.Millisecond;

        // The name is saved only when none is stored yet, so after the first run the saved name
        // stays, and that saved name is what LoginPlayer sends.
        if (string.IsNullOrEmpty(GetPlayerName()))
        {
            PlayerPrefs.SetString("PlayerName", PhotonNetwork.playerName);
        }
    }

    private void ConfirmReconnect(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        // Hides the popup, then triggers ButtonAction on a BackToProfile object if one exists in
        // the scene; otherwise nothing more happens.
        PopWindow.DelayDeactive(0f);
        GameObject profileBtn = GameObject.Find("BackToProfile");
        if (profileBtn != null)
        {
            profileBtn.SendMessage("ButtonAction");
        }
        
    }

    public void CancelMatch(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        // Besides leaving the room, this stops the 30-second AI fallback by clearing
        // UpdateMatchCount and DisconnectTime.
        PhotonNetwork.LeaveRoom();
        beginmatch = false;
        UpdateMatchCount = false;
        DisconnectTime = 0f;
    }

    public void Disconnect()
    {
        Debug.Log("Disconnect");
        PhotonNetwork.Disconnect();
        beginmatch = false;
    }

    string GetPlayerName()
    {
        return PlayerPrefs.GetString("PlayerName");
    }

    /// <summary>
    /// Sends the stored name as a custom operation under key 205; OnLoginPlayer reads the reply,
    /// with the id under key 204.
    /// </summary>
    void LoginPlayer(string name)
    {
        Dictionary<byte, object> operationParameters = new Dictionary<byte, object>();
        operationParameters[205] = name;
        PhotonNetwork.GetPeer().OpCustom(210, operationParameters, true);
    }

    void OnLoginPlayer(Dictionary<byte, object> parameters)
    {
        Debug.Log("Parameter count = " + parameters.Count);
        // The reply must carry an int under key 204; a missing key or another type throws here and
        // leaves PlayerId unchanged.
        PlayerId = (int)parameters[204];
        Debug.Log("OnLoginPlayer id = " + PlayerId + " name = " + parameters[205]);
    }

    public static PanzerClient GetIt()
    {
        return sm_client;
    }

    void OnConnectedToPhoton()
    {
        Debug.Log("Success Connect!");        
        // Clearing TimeCounter makes any later connect failure start a fresh 90-second retry
        // window.
        TimeCounter = 0f;
        CloseNetWorkInfo();
        // Login needs a live connection, so it is sent only from this callback.
        LoginPlayer(GetPlayerName());
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // TimeCounter holds the time of the first failed attempt; the retries stop 90 seconds after it.
        if (TimeCounter == 0f)
            TimeCounter = Time.realtimeSinceStartup;
        if (Time.realtimeSinceStartup - TimeCounter >= 90f)
        {
            Debug.Log("Fail to Connect Photon " + cause.ToString());
            GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
            GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.confirmYes, null);
            // Giving up also clears beginmatch; no further retry is made.
            beginmatch = false;
        }
        else
        {            
            // Each failure inside the window retries at once with the same settings, so attempts
            // follow one another until one connects or 90 seconds pass.
            PhotonNetwork.ConnectUsingSettings("1.0");
        }
    }

    void OnJoinedLobby()
    {
        Debug.Log("Joined Lobby");
    }

    void CreatePlayerMatch()
    {
        Hashtable property = PropBuilder.BuildCreateRoomProperties();

        string tempName = "Room" + PhotonNetwork.playerName;
        // A two-player room named after this player, visible and open, carrying the builder's
        // properties. Setting UpdateMatchCount starts the AI fallback timer in Update.
        PhotonNetwork.CreateRoom(tempName, true, true, 2, property, PropBuilder.GetJoinRoomProps());
        UpdateMatchCount = true;
    }

    public IEnumerator BeginPlayerMatch()
    {
        beginmatch = true;
        // The one-second wait gives the lobby time to deliver the room list before it is counted.
        yield return new WaitForSeconds(1f);
        Debug.Log("Room num = " + PhotonNetwork.GetRoomList().Length + "ID = " + PhotonNetwork.playerName);
        // With any rooms listed, it tries a random join filtered by the builder's properties; a
        // failed join reaches OnPhotonRandomJoinFailed, which creates a room instead.
        if (PhotonNetwork.GetRoomList().Length > 0)
        {
            Hashtable expectedCustomRoomProperties = PropBuilder.BuildJoinRoomProperties();            
            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
        }
        else
        {
            CreatePlayerMatch();
        }

        // The waiting popup opens after the request is sent, whichever branch ran.
        PopNetWorkInfo(string.Empty);
    }

    public void RegisterPropBuilder(RoomPropBuilder builder)
    {
        PropBuilder = builder;
    }

    /// <summary>
    /// True while matchmaking is under way; cleared on cancel, disconnect, final connect failure,
    /// connection loss and when a match map loads.
    /// </summary>
    public bool beginmatch = false;
    public UIButton ExitNetModeBtn;
    void Update()
    {
        UpdateConnectWindow();

        if (!UpdateMatchCount)
        {
            return;
        }
        // DisconnectTime counts seconds spent waiting in an own room. From 20 seconds the room is
        // closed, so no late opponent can join; at 30 the match starts against an AI.
        // MoveToGameWithDroid clears UpdateMatchCount, so that step fires once.
        DisconnectTime += Time.deltaTime;
        if (DisconnectTime >= 30f)
        {
            SetNetWorkMode(true);
            MoveToGameWithDroid();
        }
        else if (DisconnectTime >= 20f)
        {
            if (PhotonNetwork.room != null && PhotonNetwork.room.open)
            {
                PhotonNetwork.room.open = false;
            }
        }
    }

    void MoveToGameWithDroid()
    {
        if (PhotonNetwork.player.isMasterClient)
        {
            // A master client closes the room again so nobody can join while the AI match loads.
            PhotonNetwork.room.open = false;
        }
        UpdateMatchCount = false;
        PopUpConnectWindow = false;
        CloseNetWorkInfo();
        // Pausing the Photon message queue keeps incoming messages from being dispatched while the
        // campaign scene loads.
        PhotonNetwork.isMessageQueueRunning = false;

        // The map name comes from the room's custom property "map"; if the room lacks it, ToString
        // on the null entry throws.
        string data = PhotonNetwork.room.customProperties["map"].ToString();
        Debug.Log("Room map = " + data);
        Campaign.DataFile = data;

        // Player 2 becomes AI controlled, and AutoDroidMode switches the later ready and turn
        // steps to the single-client path.
        PlayerManager.GetIt().SetPlayerControl(PlayerIDType.EM_PLAYER_2, PlayerControl.AI_PLAYER);
        AutoDroidMode = true;
        
        SetPlayerInputEnable(false);

        loadBar.gameObject.SetActiveRecursively(true);
        loadBar.Reset();
        Campaign.LoadCampaign();

        InGameScene = true;
        beginmatch = false;
    }

    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("Random Join Failed");
        CreatePlayerMatch();
    }

    void OnPhotonCreateRoomFailed()
    {
        Debug.Log("Create Room Failed");
        // A failed create restarts the whole search, so join and create failures alternate until a
        // room is entered.
        StartCoroutine(BeginPlayerMatch());
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("Player Joined Room open = " + PhotonNetwork.room.open);
        // Runs when the opponent enters. The master closes the room, the AI timer stops, and
        // MatchSuccess runs on every client, this one included.
        if (PhotonNetwork.player.isMasterClient)
        {
            PhotonNetwork.room.open = false;
        }

        UpdateMatchCount = false;
        photonView.RPC("MatchSuccess", PhotonTargets.All);
    }

    void OnJoinedRoom()
    {
        Debug.Log("Self JoinedisMaster = " + PhotonNetwork.player.isMasterClient);
        // The player slot follows from whether this client is master, so registration waits until
        // the room is joined.
        RegisterGeneral();        
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("Connection Fail Because of " + cause.ToString());
        strDebug = "Connection Fail Because of " + cause.ToString();
        PhotonNetwork.Disconnect();
        if (PopUpConnectWindow)
        {
            CloseNetWorkInfo();
        }

        GameStart.EntryType = GameEnterPoint.EM_NETMODE_SELECT;
        GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
        GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.DisconnectToServer);

        // Mid-game, the campaign is ended and the confirm button exits it; in the menus, the
        // confirm has no action attached.
        if (InGameScene)
        {
            Campaign.GetIt().EndCampaign();
            GUIPopup.GetIt().fail.SetConfirmDelegate(string.Empty, null, string.Empty, null, StringTable.confirmYes, Campaign.ExitCampaign);
            InGameScene = false;        
        }
        else
        {
            GUIPopup.GetIt().fail.SetConfirmDelegate(string.Empty, null, string.Empty, null, StringTable.confirmYes, null);
        }
        UpdateMatchCount = false;
        beginmatch = false;
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom (local)");
        // Undoes the slot choice made in RegisterGeneral, back to player 1.
        UnRegisterGeneral();
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("OnPlayerDisconneced: " + otherPlayer);
        // If the opponent leaves before any result is reported, the local player is credited with
        // a win.
        if (!isGetMatchResult)
        {
            VictoryResult(true);        
        }
    }

    public void MoveToGameScene()
    {
        // Both clients reach this through MatchSuccess. Unlike the AI path, player 2 control is
        // set to NONE_PLAYER, and input stays off until the battle begins.
        PopUpConnectWindow = false;
        CloseNetWorkInfo();
        PhotonNetwork.isMessageQueueRunning = false;
        PlayerManager.GetIt().SetPlayerControl(PlayerIDType.EM_PLAYER_2, PlayerControl.NONE_PLAYER);

        string data = PhotonNetwork.room.customProperties["map"].ToString();
        Debug.Log("Room map = " + data);
        Campaign.DataFile = data;

        SetPlayerInputEnable(false);
        
        loadBar.gameObject.SetActiveRecursively(true);
        loadBar.Reset();
        Campaign.LoadCampaign();

        InGameScene = true;
        beginmatch = false;
    }

    public void SendPlayerReady(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        SelfReady = true;

        // Against the AI there is no peer to wait for, so the battle, the result check and the
        // local timer start at once, and the Ready button is hidden.
        if (AutoDroidMode)
        {
            SetPlayerInputEnable(true);
            Campaign.GetIt().BeginCampaign();
            StartCoroutine(CheckForVictory());
            StartCoroutine("TimeCountDown");
            InGameUI.GetIt().NetReadyBtn.gameObject.SetActiveRecursively(false);
            return;
        }

        // Each local unit's general is serialized under its list index 0, 1, 2 and so on; the peer
        // passes the table to GeneralMgr.RecvGeneralData in PlayerReady.
        List<UnitBase> unitList = UnitManager.GetIt().GetPlayerUnitList(PlayerManager.GetIt().GetLocalPlayer());

        Hashtable rawData = new Hashtable();
        for (int i = 0; i < unitList.Count; i++)
        {
            rawData.Add(i, unitList[i].UnitGeneral.SerializeData());
        }
        photonView.RPC("PlayerReady", PhotonTargets.Others, rawData);
        StartCoroutine(CheckForAllPlayerReady());
    }

    public bool GetSelfReady()
    {
        return SelfReady;
    }

    IEnumerator CheckForAllPlayerReady()
    {
        // Polls every frame until both Ready flags are set, then deploys each remote general
        // received from the peer.
        while (!SelfReady || !OtherReady)
        {
            yield return 0;
        }

        Debug.Log("RemoteGeneral num = " + GeneralMgr.GetIt().RemoteGeneralList.Count);
        for (int i = 0; i < GeneralMgr.GetIt().RemoteGeneralList.Count; i++)
        {
            PhotonViewID netID = GeneralMgr.GetIt().RemoteGeneralList[i].NetId;
            Debug.LogError("Remote ViewID = " + netID);
            
            UnitBase RemoteUnit = UnitManager.GetIt().Deploy(GeneralMgr.GetIt().RemoteGeneralList[i]);
            RemoteUnit.UpdateAreaInfo();
            RemoteUnit.RegisterSelectDelegate(new UnitBase.SelectDelegate(RemoteUnit.ImpTapSelect));
            PhotonView nView = RemoteUnit.GetComponent<PhotonView>();
            // Giving the deployed unit the view id carried in its general makes this copy and the
            // peer's original share one PhotonView id, so their network messages pair up.
            nView.viewID = netID;
        }

        SelfUnitReady = true;
        StartCoroutine(CheckForBeginBattle());
        // The peer is told only after the remote units exist, so BeginBattle cannot start before
        // both sides have deployed.
        photonView.RPC("UnitsReady", PhotonTargets.Others);
    }

    IEnumerator CheckForBeginBattle()
    {
        while (!SelfUnitReady || !OtherUnitReady)
        {
            yield return 0;
        }
        // Only the master sends BeginBattle, so the battle starts exactly once on both clients.
        if (PhotonNetwork.player.isMasterClient)
        {
            photonView.RPC("BeginBattle", PhotonTargets.All);
        }
    }

    IEnumerator CheckForVictory()
    {
        isGetMatchResult = false;
        int victory = 0;
        // CheckCampaignResult is polled once a second: 0 means undecided, -1 a loss and 1 a win.
        // Any other value ends the loop without reporting a result.
        while (victory == 0)
        {
            victory = Campaign.GetIt().CheckCampaignResult();
            yield return new WaitForSeconds(1f);
        }

        if (victory == -1)
        {
            VictoryResult(false);
        }
        else if (victory == 1)
        {
            VictoryResult(true);
        }
        // Stopping by name works because both timer coroutines are started by name through
        // StartCoroutine(string).
        StopCoroutine("TimeCountDown");
        StopCoroutine("OtherTimeCountDown");
    }

    /// <summary>
    /// Grants the local award (100 on a loss, 1000 on a win), reports the outcome with PlayerId to
    /// the server, ends the campaign and saves the profile.
    /// </summary>
    private void VictoryResult(bool flag)
    {
        Dictionary<byte, object> opParameters = new Dictionary<byte, object>();

        opParameters[204] = PlayerId;        
        if (!flag)
        {
            Campaign.GetIt().ActiveAward(100, 0, StringTable.AwardMsg, StringTable.CampaignFailText);
            opParameters[199] = false;
        }
        else
        {
            Campaign.GetIt().ActiveAward(1000, 0, StringTable.AwardMsg, StringTable.VictoryText);
            opParameters[199] = true;
        }
        Debug.Log("Send Op BattleResult");
        PhotonNetwork.GetPeer().OpCustom(245, opParameters, true);
        Campaign.GetIt().EndCampaign();
        isGetMatchResult = true;
        Profile.SaveProfile();
    }

    IEnumerator TimeCountDown()
    {
        // Runs the green 60-second count, polling Over each physics step; when it runs out, the
        // local turn ends through TurnOver. TurnBegin and CheckForVictory stop it by name when
        // needed.
        CountDonwTime.GetIt().SetCountDownSelf(60f);
        while (!CountDonwTime.GetIt().Over())
        {
            yield return new WaitForFixedUpdate();
        }
        TurnOver();
    }

    IEnumerator OtherTimeCountDown()
    {
        // Shows the red count for the opponent's turn but ends no turn itself; the switch arrives
        // through the TurnBegin RPC.
        CountDonwTime.GetIt().SetCountDownOther(60f);
        while (!CountDonwTime.GetIt().Over())
        {
            yield return new WaitForFixedUpdate();
        }
    }

    public void TurnOver()
    {
        // The Photon message queue is paused during the switch, so no incoming message is handled
        // halfway through it, and it is resumed at the end.
        PhotonNetwork.isMessageQueueRunning = false;
        Campaign.GetIt().TurnOver();
        SetPlayerInputEnable(false);

        // The local switch runs before the peer is told; in AI mode there is no peer to tell.
        TurnBegin();
        if (!AutoDroidMode)
        {
            photonView.RPC("TurnBegin", PhotonTargets.Others);
        }
        PhotonNetwork.isMessageQueueRunning = true;
    }

    void TurnBegin()
    {
        SetPlayerInputEnable(true);

        Debug.LogWarning("Current = " + PlayerManager.GetIt().GetCurrentPlayer() + "LocalPlayer = " + PlayerManager.GetIt().GetLocalPlayer());
        // After the campaign has advanced, the current player decides which timer runs: red when
        // the current player is not the local one, green when it is. The other timer is stopped.
        if (PlayerManager.GetIt().GetCurrentPlayer() != PlayerManager.GetIt().GetLocalPlayer())
        {
            StartCoroutine("OtherTimeCountDown");
            StopCoroutine("TimeCountDown");
        }
        else
        {
            StartCoroutine("TimeCountDown");
            StopCoroutine("OtherTimeCountDown");
        }
    }

    [RPC]
    public void TurnBegin(PhotonMessageInfo info)
    {
        // The peer's TurnOver lands here: the same pause, campaign turn switch and timer choice,
        // without sending anything back.
        PhotonNetwork.isMessageQueueRunning = false;
        Campaign.GetIt().TurnOver();
        TurnBegin();
        PhotonNetwork.isMessageQueueRunning = true;
    }

    [RPC]
    void UnitsReady(PhotonMessageInfo info)
    {
        OtherUnitReady = true;
    }

    [RPC]
    void MatchSuccess(PhotonMessageInfo info)
    {
        // Runs on both clients after the opponent joins, marking network mode and loading the
        // room's map.
        SetNetWorkMode(true);
        MoveToGameScene();
    }

    [RPC]
    void PlayerReady(Hashtable data, PhotonMessageInfo info)
    {
        Debug.LogWarning("Recv PlayerReady so recv data");
        GeneralMgr.GetIt().RecvGeneralData(data);
        // Marks the peer as ready once its generals are stored for CheckForAllPlayerReady to
        // deploy.
        OtherReady = true;
    }

    [RPC]
    public void BeginBattle(PhotonMessageInfo info)
    {
        // The master client takes the first turn, with input and the green timer; the other client
        // gets the red timer.
        if (PhotonNetwork.player.isMasterClient)
        {
            StartCoroutine("TimeCountDown");
            SetPlayerInputEnable(true);
        }
        else
        {
            StartCoroutine("OtherTimeCountDown");
        }        
        
        Campaign.GetIt().BeginCampaign();
        StartCoroutine(CheckForVictory());
        
        if (InGameUI.GetIt().NetReadyBtn != null)
        {
            Destroy(InGameUI.GetIt().NetReadyBtn.gameObject);
        }
    }

    public bool NetWorkMode()
    {
        return isNetWork;
    }

    public void SetNetWorkMode(bool flag)
    {
        isNetWork = flag;
    }

    void UpdateConnectWindow()
    {
        // Runs every frame from Update while the popup is up: every 20th frame adds a dot, and on
        // any other frame a text longer than 40 characters resets. A 30-character base message
        // gains a dot every 20 frames and resets after its eleventh dot.
        if (PopUpConnectWindow)
        {
            ConnectCount++;
            if (ConnectCount == 20)
            {
                WaitMsg += ".";
                ConnectCount = 0;
            }
            else if (WaitMsg.Length > 40)
            {
                WaitMsg = StringTable.netWaitMsg;
            }
            PopWindow.SetConfirmMsg(WaitMsg);
        }
    }

    public void ButtonAction(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        Disconnect();           
    }

    public void RegisterGeneral()
    {
        // The master plays player 1; the other client registers as player 2 and makes that its
        // local player.
        if (!PhotonNetwork.player.isMasterClient)
        {
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_2);
            GeneralMgr.GetIt().RegisterGeneral(PlayerIDType.EM_PLAYER_2);
        }
        else
        {
            GeneralMgr.GetIt().RegisterGeneral(PlayerIDType.EM_PLAYER_1);
        }
    }

    public void UnRegisterGeneral()
    {
        // Restores the default assignment, with player 1 registered and local.
        GeneralMgr.GetIt().RegisterGeneral(PlayerIDType.EM_PLAYER_1);
        PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
    }

    public void SetPlayerInputEnable(bool flag)
    {
        WaitForPlayerTurn = flag;
    }

    public bool GetPlayerInputEnable()
    {
        return WaitForPlayerTurn;
    }

    public bool Droid()
    {
        return AutoDroidMode;
    }

    public void QueryPlayerData()
    {
        Dictionary<byte, object> operationParameters = new Dictionary<byte, object>();
        operationParameters[204] = PlayerId;
        
        // The answer arrives in OnRecvPlayerData, and the waiting popup stays up until then.
        PhotonNetwork.GetPeer().OpCustom(209, operationParameters, true);
        PopNetWorkInfo(string.Empty);
    }

    public void QueryLeadBoard(int num)
    {
        Dictionary<byte, object> operationParameters = new Dictionary<byte, object>();        
        // Key 189 carries num; the by-days variant also sends day under key 188. Both replies end
        // in OnRecvLeadBoard.
        operationParameters[189] = num;

        PhotonNetwork.GetPeer().OpCustom(199, operationParameters, true);
        PopNetWorkInfo(string.Empty);
    }

    public void QueryLeadBoardInDays(int num, int day)
    {
        Dictionary<byte, object> operationParameters = new Dictionary<byte, object>();
        operationParameters[189] = num;
        operationParameters[188] = day;
        PhotonNetwork.GetPeer().OpCustom(198, operationParameters, true);
        PopNetWorkInfo(string.Empty);
    }

    void OnRecvPlayerData(Dictionary<byte, object> parameters)
    {
        CloseNetWorkInfo();
        Debug.Log("OnRecvPlayerData keys num" + parameters.Count);
        foreach (byte item in parameters.Keys)
        {
            Debug.Log("OnRecvPlayerData keys" + item);
        }        
        int val = (int)parameters[204];
        // Replies for another id are dropped after the popup has already closed.
        if (val != PlayerId)
        {
            return;   
        }

        int win = (int)parameters[202];
        int lost = (int)parameters[201];
        int Score = (int)parameters[203];
        // A delegate must already be registered through RegisterDelegatePlayerData; it receives
        // the stored name with wins, losses and score.
        recvPlayerDataDel(GetPlayerName(), win, lost, Score);
    }

    public void RegisterDelegatePlayerData(GUIOnlineMode.RecvPlayerData del)
    {
        recvPlayerDataDel = del;
    }

    public void RegisterDelegateLBData(GUIOnlineMode.RecvLeadBoardData del)
    {
        recvLeadBoardDataDel = del;
    }

    void OnRecvLeadBoard(Dictionary<byte, object> parameters)
    {
        CloseNetWorkInfo();
        ArrayList record = (ArrayList)parameters[185];                
        // Needs a delegate registered through RegisterDelegateLBData; the record list under key
        // 185 is handed over as is.
        recvLeadBoardDataDel(record);
    }

    void OnRecvLeadBoardDays(Dictionary<byte, object> parameters)
    {
        OnRecvLeadBoard(parameters);
    }

    public void SyncAirBorne(General general, HexArea area)
    {
        Hashtable data = general.SerializeData();
        // Sends the serialized general with the target hex coordinates, so the peer lands the same
        // unit on the same hex.
        photonView.RPC("SyncAirBorne", PhotonTargets.Others, data, area.HexPos.x, area.HexPos.y);
    }

    [RPC]
    public void SyncAirBorne(Hashtable data, int x, int y, PhotonMessageInfo info)
    {
        General general = new General();
        general.DeserializeData(data);

        TitleMap.PolyXY pos = new TitleMap.PolyXY();
        pos.x = x;
        pos.y = y;

        // The hex is looked up by the key built from its coordinates, and the landed unit takes
        // the general's view id so both copies share one PhotonView.
        HexArea area = HexAreaManager.AreaDataList[pos.Key()];
        UnitBase unit = UnitManager.GetIt().AirBorne(general, area);
        PhotonViewID netID = general.NetId;

        PhotonView nView = unit.GetComponent<PhotonView>();
        nView.viewID = netID;
    }

    public void SyncObject(UnitBase unit)
    {
        // A newly deployed unit is mirrored only in network mode during a running campaign.
        if (!GetIt().NetWorkMode())
        {
            return;
        }
        if (!Campaign.GetIt().IsCampaign())
        {
            return;
        }

        Hashtable rawData = unit.UnitGeneral.SerializeData();
        photonView.RPC("SyncObject", PhotonTargets.Others, rawData);
    }

    [RPC]
    public void SyncObject(Hashtable data, PhotonMessageInfo info)
    {
        General tmpGeneral = new General();
        tmpGeneral.DeserializeData(data);
        PhotonViewID netID = tmpGeneral.NetId;

        // Deploys a copy of the peer's unit, gives it the sender's view id and refreshes its area
        // info.
        UnitBase unit = UnitManager.GetIt().Deploy(tmpGeneral);

        PhotonView nView = unit.GetComponent<PhotonView>();
        nView.viewID = netID;
        unit.UpdateAreaInfo();
    }

    public void SyncCancelDeploy(UnitBase unit)
    {
        // The unit is identified by its view id, which the receiving overload resolves with
        // PhotonView.Find.
        photonView.RPC("SyncCancelDeploy", PhotonTargets.Others, unit.UnitGeneral.NetId);
    }

    [RPC]
    public void SyncCancelDeploy(PhotonViewID id, PhotonMessageInfo info)
    {
        if (!GetIt().NetWorkMode())
        {
            return;
        }
        if (!Campaign.GetIt().IsCampaign())
        {
            return;
        }
        PhotonView pView = PhotonView.Find(id.ID);

        UnitBase unit = pView.GetComponent<UnitBase>();
        UnitManager.GetIt().UnDeploy(unit);
    }
}
