/*
 * Runs one campaign battle scene. A coroutine loads the map asset named by DataFile and builds
 * terrain, hex areas and starting units while advancing the loading bar, then hands control to the
 * deploy panel. Once BeginCampaign is called, Update moves units and fills the AI progress bar
 * each frame, and offline it also checks for a win or loss, which ends in an award popup. Turns
 * cycle through players by TurnOver and NextPlayer, and the static NewTurn flag tells other code
 * whether the local player's turn has begun. ResetGame clears the scene and reruns the same
 * initialization after the profile reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;
using ExitGames.Client.Photon;

public class Campaign : MonoBehaviour {

    /// <summary>
    /// Set in Start and read through GetIt and by the static ExitCampaign, so both need an instance
    /// that has started.
    /// </summary>
    static Campaign sm_campaign = null;
    public exSprite Map;
    public MeshRenderer MapRender;
    public GameCamera CampaignCamera;
    public TitleMapClick MapScreen;

    /// <summary>
    /// Name of the CampaignData asset that Initialize loads with Resources.Load; being static, it
    /// keeps its value across scene loads.
    /// </summary>
    public static string DataFile = "Europe";

    /// <summary>
    /// Map asset loaded by Initialize; null until then, which the read-only properties at the end
    /// check for.
    /// </summary>
    CampaignData		data;
    /// <summary>
    /// Gates Update: false until BeginCampaign, and set false again when the battle ends, in
    /// EndCampaign or ResetGame, so a result popup is raised once.
    /// </summary>
    bool                campaignBegin;
    public CampaignAwardUI AwardPopWindow;
    public static bool WaitForCamera;

    //turn
    int                 TurnNum;
    /// <summary>
    /// True from TurnBegin, the start of the local player's turn, until TurnOver; static and read
    /// through isNewTurn.
    /// </summary>
    static bool         NewTurn;
    /// <summary>
    /// Turn banner currently spawned from the Turn pool, kept so the next banner can despawn it
    /// first.
    /// </summary>
    Transform           turnExchangeTip;

    //sync
    public LoadingBar loadingBar;
    public AIProcessBar aiProcessBar;
    /// <summary>
    /// Share of the AI progress bar per unit, recomputed every frame by CalcAiProcessPercent.
    /// </summary>
    static  float aiProcessPercent;

    public GameObject TutorialPrefab;

	public rgBaseManager SceneMgr;

	/// <summary>
	/// Completed rounds since the map loaded: starts at 0, grows when play wraps back to player 1
	/// and returns to 0 in ResetGame.
	/// </summary>
	public int CurrentTurn { get { return TurnNum; } }

    /// <summary>
    /// Registers CampaignInitEnd as the loading bar's completion callback, locks input and starts
    /// Initialize; CampaignInitEnd unlocks input again once the bar completes.
    /// </summary>
    void Start () {
        sm_campaign = this;

        GameObject go = GameObject.Find("LoadBar");
        if (go != null) {
            loadingBar = go.GetComponent<LoadingBar>();
        }
        
        if (loadingBar != null) {
            loadingBar.SetDelegate(CampaignInitEnd);
        }
        loadingBar.SelfProcess();

        UIManager.instance.LockInput();
        StartCoroutine(Initialize());
    }

    /// <summary>
    /// Spawns the water plane and two wave layers at twice the tile-map size, at z 970, 960 and 955
    /// so they stack in that order. A 40 by 30 map, for example, gets an 80 by 60 water plane. It
    /// then restores the combined terrain mesh saved under the map's name and spawns one animated
    /// tile per entry in data.TerrianAnimAssets. It must run after TitleMap.TitleWidth and
    /// TitleHeight are set.
    /// </summary>
    void CreatedTerrian()
    {
        //Water
        Transform prefab = PoolManager.Pools["TerrianMap"].prefabs["Water"];
        Transform trans = PoolManager.Pools["TerrianMap"].Spawn(prefab, new Vector3(0, 0, 970), Quaternion.identity);
        exSprite water = trans.GetComponent<exSprite>();
        water.width = TitleMap.TitleWidth * 2;
        water.height = TitleMap.TitleHeight * 2;

        //Wave
        prefab = PoolManager.Pools["TerrianMap"].prefabs["Wave"];
        trans = PoolManager.Pools["TerrianMap"].Spawn(prefab, new Vector3(0, 0, 960), Quaternion.identity);
        Wave wave = trans.GetComponent<Wave>();
        wave.TileMapWidth = TitleMap.TitleWidth * 2;
        wave.TileMapHeight = TitleMap.TitleHeight * 2;

        prefab = PoolManager.Pools["TerrianMap"].prefabs["Wave2"];
        trans = PoolManager.Pools["TerrianMap"].Spawn(prefab, new Vector3(0, 0, 955), Quaternion.identity);
        wave = trans.GetComponent<Wave>();
        wave.TileMapWidth = TitleMap.TitleWidth * 2;
        wave.TileMapHeight = TitleMap.TitleHeight * 2;

        CombineMesh.Revert(Define.Scriptable_Object_SavePath + data.mapName, Define.Mesh_SavePath + data.mapName);

        Transform prefab2 = PoolManager.Pools["TerrianMap"].prefabs["AnimTerrian"];

        for (int i = 0; i < data.TerrianAnimAssets.Count; i++)
        {
            Transform trans2 = PoolManager.Pools["TerrianMap"].Spawn(prefab2, data.TerrianAnimAssets[i].pos, Quaternion.identity);
            TerrianAnim terrianAnim = trans2.GetComponent<TerrianAnim>();
            terrianAnim.LoadAnim(data.TerrianAnimAssets[i].type);
        }
    }

	/// <summary>
	/// Strongpoints and airports of the current map. CheckCampaignResult reports a win when the
	/// local player holds every one and a loss when it holds none; deploy areas are never added.
	/// </summary>
	List<HexBasePoint> CheckPoint = new List<HexBasePoint>();
    /// <summary>
    /// Builds the battle in a fixed order: map size and camera bounds, terrain, hex areas,
    /// HexAreaManager.Init, units, then the deploy panel. The WaitForFixedUpdate yields spread this
    /// work over frames so the loading bar can move. Progress grows by 0.3 for terrain, 0.01 per
    /// strongpoint or airport and 0.006 per deployed general, and every addition is clamped to
    /// 0.99, so these steps never fill the bar.
    /// </summary>
    IEnumerator Initialize() {
        data = (CampaignData)Resources.Load(DataFile);

        // The map size goes into TitleMap's static width and height, which CreatedTerrian reads.
        TitleMap.TitleWidth = data.mapWidth;
        TitleMap.TitleHeight = data.mapHeight;

        TitleMap.Initialize();

        CampaignCamera.SetMoveBound(data.mapWidth, data.mapHeight);
        MapScreen.SetScreenBound(data.mapWidth,data.mapHeight);

        // Player 1 moves first; offline, player 2 is driven by the AI.
        PlayerManager.GetIt().SetCurrentPlayer(PlayerIDType.EM_PLAYER_1);
        if (!PanzerClient.GetIt().NetWorkMode())  {
            PlayerManager.GetIt().SetPlayerControl(PlayerIDType.EM_PLAYER_2, PlayerControl.AI_PLAYER);
        }

        CreatedTerrian();

        LoadingBar.process += 0.3f;
        LoadingBar.process = Mathf.Clamp( LoadingBar.process, 0f, 0.99f);
        yield return new WaitForFixedUpdate();

        // Copies the map's battle player list into GameData, first clearing any list left from a
        // previous load.
        GameData.EnableBattlePlayerList.Clear();
        for (int i = 0; i < data.EnableBattlePlayerList.Count; i++)
        {
            GameData.EnableBattlePlayerList.Add(data.EnableBattlePlayerList[i]);
        }

        HexAreaManager.Initialize();

        Transform prefab_sp = PoolManager.Pools["Hexs"].prefabs["StrongPoint"];
        // Area tables are keyed by HexPos.Key(), and a position already present is skipped. Across
        // Areas, BasePoint, Airport and DeployArea, the first entry for a hex therefore wins.
        for(int i=0; i<data.Areas.Count; ++i) {
            if (HexAreaManager.AreaDataList.ContainsKey(data.Areas[i].HexPos.Key())) {
                continue;
            }
            HexArea new_area = data.Areas[i].Clone();

            HexAreaManager.AreaDataList.Add(data.Areas[i].HexPos.Key(), new_area);
        }

        for (int i = 0; i < data.BasePoint.Count; ++i) {
            if (HexAreaManager.AreaDataList.ContainsKey(data.BasePoint[i].HexPos.Key())) {
                continue;
            }
            HexBasePoint new_area = (HexBasePoint)data.BasePoint[i].Clone();

            HexAreaManager.AreaDataList.Add(new_area.HexPos.Key(), new_area);
            CheckPoint.Add(new_area);

            // When a saved campaign is continued, nation and owning player come from the saved
            // table instead of the map asset.
            if (Profile.IsCampaignSelected()) {
                if(HexAreaManager.SaveDataList.ContainsKey(new_area.HexPos.Key())) {
                    HexBasePoint area_data = HexAreaManager.SaveDataList[new_area.HexPos.Key()];
                    new_area.CurrentNation = area_data.CurrentNation;
                    new_area.CurrentPlayer = area_data.CurrentPlayer;
                }
            }

            // Each strongpoint gets a pooled StrongPoint object bound to its data; the airports
            // below reuse the same prefab.
            Transform sp = PoolManager.Pools["Hexs"].Spawn(prefab_sp);
            AreaObject area = sp.GetComponent<AreaObject>();

            area.data = new_area;
            area.Initialize();

            LoadingBar.process += 0.01f;
            LoadingBar.process = Mathf.Clamp(LoadingBar.process, 0f, 0.99f);
            yield return new WaitForFixedUpdate();
        }

        for (int i = 0; i < data.Airport.Count; ++i) {
            if (HexAreaManager.AreaDataList.ContainsKey(data.Airport[i].HexPos.Key())) {
                continue;
            }

            HexAirPort new_area = (HexAirPort)data.Airport[i].Clone();

            HexAreaManager.AreaDataList.Add(new_area.HexPos.Key(), new_area);
            CheckPoint.Add(new_area);

            if (Profile.IsCampaignSelected()) {
                if (HexAreaManager.SaveDataList.ContainsKey(new_area.HexPos.Key())) {
                    HexBasePoint area_data = HexAreaManager.SaveDataList[new_area.HexPos.Key()];
                    new_area.CurrentNation = area_data.CurrentNation;
                    new_area.CurrentPlayer = area_data.CurrentPlayer;
                }
            }

            Transform sp = PoolManager.Pools["Hexs"].Spawn(prefab_sp);
            AreaObject area = sp.GetComponent<AreaObject>();

            area.data = new_area;
            area.Initialize();

            LoadingBar.process += 0.01f;
            LoadingBar.process = Mathf.Clamp(LoadingBar.process, 0f, 0.99f);
            yield return new WaitForFixedUpdate();
        }

		for(int i=0; i<data.DeployArea.Count; ++i) {
			if (HexAreaManager.AreaDataList.ContainsKey(data.DeployArea[i].HexPos.Key()))  {
                continue;
            }

			// Deploy areas are only registered, with their saved ownership; they spawn no object
			// and play no part in the result check.
			HexDeployPoint new_area = (HexDeployPoint)data.DeployArea[i].Clone();
			HexAreaManager.AreaDataList.Add(new_area.HexPos.Key(), new_area);

            if (Profile.IsCampaignSelected()) {
                if (HexAreaManager.SaveDataList.ContainsKey(new_area.HexPos.Key())) {
                    HexBasePoint area_data = HexAreaManager.SaveDataList[new_area.HexPos.Key()];
                    new_area.CurrentNation = area_data.CurrentNation;
                    new_area.CurrentPlayer = area_data.CurrentPlayer;
                }
            }

            yield return new WaitForFixedUpdate();
		}

        

        HexAreaManager.Init();
        yield return new WaitForFixedUpdate();

        UnitManager.Initialize();

        // Counts the local player's generals placed here. Offline, CheckCampaignResult reports a
        // loss while this is 0.
        DeployManager.SurviveUnitCount = 0;
        // Preset generals come from the map only for a fresh campaign or in network mode; a
        // continued offline campaign deploys none here.
        if (!Profile.IsCampaignSelected() || PanzerClient.GetIt().NetWorkMode()) {
            General[] generals = data.Generals;
            for (int i = 0; i < generals.Length; i++) {
                // Skip rules: a replayed tutorial omits the local player's generals. In network
                // mode, a Droid client places only the other side's generals, and a client that is
                // not Droid places none.
                if (data.mapName.Contains("Tutorial") && Profile.isTutorialOnce() && generals[i].player == PlayerManager.GetIt().GetLocalPlayer()) {
                    continue;
                }

                if (PanzerClient.GetIt().NetWorkMode() && PanzerClient.GetIt().Droid() && PlayerManager.GetIt().GetLocalPlayer() == generals[i].player)
                {
                    continue;
                }

                if (PanzerClient.GetIt().NetWorkMode() && !PanzerClient.GetIt().Droid())
                {
                    continue;
                }

                General general = General.Clone(generals[i]);

				// Each NPC skill is looked up by its ID in Skill.SkillTable and attached to the
				// clone.
				for(int skillnum=0; skillnum<generals[i].NpcSkills.Count; skillnum++) {
					int skillid = generals[i].NpcSkills[skillnum].SkillId;
					general.SkillIDs.Add(skillid, Skill.SkillTable[skillid]);
				}
				
				general.Troop	= generals[i].Troop;
				// CurrentHp is filled after UpdateEffect, so it matches Hp as of that call.
				general.UpdateEffect();
				general.CurrentHp = general.Hp;

                // The general is flagged as deployed, and its area info is refreshed, only after
                // UnitManager has placed it.
                UnitBase unitObj = UnitManager.GetIt().Deploy(general);
                general.Deploy = true;
                unitObj.UpdateAreaInfo();

                if (generals[i].player == PlayerManager.GetIt().GetLocalPlayer()) {
                    DeployManager.SurviveUnitCount++;
                }

                LoadingBar.process += 0.006f;
                LoadingBar.process = Mathf.Clamp(LoadingBar.process, 0f, 0.99f);

                yield return new WaitForFixedUpdate();
            }


            // The tutorial overlay appears only on the first run of a map whose name contains
            // "Tutorial", with the title's tutorial switch on; off, the profile is marked as done
            // and saved, as the tutorial's skip does.
            if (data.mapName.Contains("Tutorial") && !Profile.isTutorialOnce()) {
                if (rgGameRunTimeData.TutorialOnOff) {
                    Instantiate(TutorialPrefab, new Vector3(0, 0, -50), Quaternion.identity);
                    GoogleInApp.Track(GoogleInApp.CAMPAIGN_TRACK_EVENT[0]);
                } else {
                    Profile.TutorialOnce();
                    Profile.SaveProfile();
                }
            }
        }

        // The deploy panel opens in initial-deploy mode whether or not preset generals were
        // placed.
        InGameUI.GetIt().ShowDeployPanel();
        DeployManager.GetIt().SetInitDeploy(true);

        if (Profile.IsCampaignSelected()) {
            DeployManager.GetIt().SetPlayerUnitNum();
        }

        // Dispatch of incoming Photon messages resumes only now that the map and units exist.
        PhotonNetwork.isMessageQueueRunning = true;
    }

    /// <summary>
    /// Completion callback of the loading bar, set in Start and in ResetGame; it hides the bar and
    /// unlocks input.
    /// </summary>
    void CampaignInitEnd() {
        loadingBar.gameObject.SetActiveRecursively(false);
        InGameUI.GetIt().ActiveCamera();
        UIManager.instance.UnlockInput();
    }

    public void BeginCampaign() {
        campaignBegin = true;			
    }

    /// <summary>
    /// Stops Update's per-frame work and result checks and returns input to the player.
    /// </summary>
    public void EndCampaign() {
        campaignBegin = false;
        UIManager.instance.UnlockInput();
    }

    public bool IsCampaign()
    {
        return campaignBegin;
    }

    /// <summary>
    /// Destroys every object tagged SceneObjects, forces a garbage collection and loads the
    /// Campaign scene asynchronously, whose Campaign then runs Start.
    /// </summary>
    public static void LoadCampaign()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SceneObjects");
        for (int i = 0; i < objs.Length; i++)
        {
            Destroy(objs[i]);
        }

        System.GC.Collect();
        Application.LoadLevelAsync("Campaign");
    }

    /// <summary>
    /// Tears down in order: the network connection, the skill and deploy panels, units, campaign
    /// generals, hex areas, the client object and the scene manager. It then destroys the loading
    /// bar and loads the start scene.
    /// </summary>
    public static void ExitCampaign()
    {
        if (PanzerClient.GetIt().NetWorkMode())
        {
            PanzerClient.GetIt().Disconnect();

        }
        DestroyImmediate(InGameUI.GetIt().SkillBtnPanel.gameObject);
        InGameUI.GetIt().HideDeployPanel();

        UnitManager.GetIt().UnDeployAll();
        GeneralMgr.GetIt().ReleaseCampaignGeneral();
        GeneralMgr.GetIt().ResetGeneralData();

        HexAreaManager.Release();
        Destroy(PanzerClient.GetIt().gameObject);
        sm_campaign.SceneMgr.ReleaseMgr();
		

        System.GC.Collect();
        Destroy(sm_campaign.loadingBar.gameObject);

		Application.LoadLevelAsync("GameStartScene");
    }
	
	/// <summary>
	/// Button-input form: it acts only on release, so press and drag events don't exit.
	/// </summary>
	public static void ExitCampaign(ref POINTER_INFO ptr) 	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE) {
			return;
		}
		ExitCampaign ();
    }

    /// <summary>
    /// Restarts the current map in place. It shows the loading bar again with CampaignInitEnd as
    /// its callback, releases hex areas, empties the Hexs, Objects and UI pools and reloads the
    /// profile, whose loaded callback reruns Initialize. The callback is registered before
    /// LoadProfile starts, so it is in place when loading finishes.
    /// </summary>
    public void ResetGame() {
        UIManager.instance.LockInput();
        // The battle being replaced ends here: no result check on the half-built map, no stale
        // strongpoints in CheckPoint, and the turn count starts again.
        campaignBegin = false;
        CheckPoint.Clear();
        TurnNum = 0;

        loadingBar.gameObject.SetActiveRecursively(true);
        loadingBar.SetDelegate(CampaignInitEnd);
        LoadingBar.process = 0f;
        loadingBar.SelfProcess();

        HexAreaManager.Release();
        PoolManager.Pools["Hexs"].DespawnAll();
        PoolManager.Pools["Objects"].DespawnAll();
        PoolManager.Pools["UI"].DespawnAll();

        Profile.SetLoadedDelegate(ResetCampaignInitialize);
        StartCoroutine(Profile.LoadProfile(Profile.CurrentProfileIndex));
    }
    void ResetCampaignInitialize() {
        StartCoroutine( Initialize());
    }

    void UnLockInput()	{
		UIManager.instance.UnlockInput();
    }

    public static Campaign GetIt()
    {
        return sm_campaign;
    }

    /// <summary>
    /// Ends the current player's turn. If that player is local, input is locked and the enemy-turn
    /// banner plays; TurnBegin unlocks input again when play returns to the local player.
    /// </summary>
    public void TurnOver()
    {
        if(PlayerManager.GetIt().GetLocalPlayer() == PlayerManager.GetIt().GetCurrentPlayer())  {
            UIManager.instance.LockInput();
            AiTurnExchangeInfo();
            InGameUI.GetIt().HideSkillPanel();
            InGameUI.GetIt().HideDeployPanel();
        }

        NewTurn = false;
        NextPlayer();
    }

    /// <summary>
    /// Advances play. After the last player, play wraps to player 1 and TurnNum grows, so TurnNum
    /// counts full rounds. Otherwise the next ID is the current one shifted left by one bit, so an
    /// ID value of 2 becomes 4, and the AI processed count restarts at 0.
    /// </summary>
    public void NextPlayer()
    {
		UnitManager.GetIt().PostPlayerTurn();

		if (PlayerManager.GetIt().LastPlayer()) {
			Debug.Log("Last Player!");

			PlayerManager.GetIt().SetCurrentPlayer(PlayerIDType.EM_PLAYER_1);
			TurnNum++;
		}
		else {
			int PlayerID = (int)PlayerManager.GetIt().GetCurrentPlayer();
			PlayerID <<= 1;
			PlayerManager.GetIt().SetCurrentPlayer((PlayerIDType)(PlayerID));
            UnitManager.GetIt().CurrentAiProcessed = 0;
        }

		Debug.Log("Current Player = " + PlayerManager.GetIt().GetCurrentPlayer());
        // TurnBegin runs only when the new current player is local, while ResetPlayerTurn runs
        // after every switch.
        if (PlayerManager.GetIt().GetLocalPlayer() == PlayerManager.GetIt().GetCurrentPlayer())  {
            TurnBegin();
		}
		UnitManager.GetIt().ResetPlayerTurn();
	}

    public void TurnBegin()
    {
        NewTurn = true;
        PlayerExchangeInfo();

        UIManager.instance.UnlockInput();
    }

    public static bool isNewTurn()
    {
        return NewTurn;
    }

    /// <summary>
    /// Hides the AI bar and slides a new turn banner showing TurnNum from x = 800 to x = -800 at
    /// speed 500, which takes 1600 / 500 = 3.2 seconds. Any previous banner is despawned first.
    /// </summary>
    public void PlayerExchangeInfo()
    {
        aiProcessBar.gameObject.SetActiveRecursively(false);

        if (turnExchangeTip != null)
        {
            PoolManager.Pools["Turn"].Despawn(turnExchangeTip);
            turnExchangeTip = null;
        }

        Transform prefab = PoolManager.Pools["Turn"].prefabs["TurnTip"];
        Vector3 pos = new Vector3(800, 0, 0);
        turnExchangeTip = PoolManager.Pools["Turn"].Spawn(prefab, pos, Quaternion.identity);
        exSpriteFont font = turnExchangeTip.GetComponent<exSpriteFont>();

        font.text = string.Format(StringTable.PlayerTurn, TurnNum);
        pos.x = -800;

        Hashtable itweenValue = new Hashtable();
        itweenValue.Add("position", pos);
        itweenValue.Add("easetype", iTween.EaseType.linear);
        itweenValue.Add("speed", 500f);
        itweenValue.Add("delay", 0f);
        itweenValue.Add("oncompletetarget", gameObject);
        iTween.MoveTo(turnExchangeTip.gameObject, itweenValue);

        // GetIdleUnit can return null, and the camera then stays where it is.
        Transform idleTransform = UnitManager.GetIt().GetIdleUnit();
        if (idleTransform != null)
        {
            GetIt().CampaignCamera.CameraFollow(idleTransform);
        }
    }

    /// <summary>
    /// Gives each unit of the player in turn its share of the AI progress bar. For example, 4 units
    /// give 0.25 each, and 0 gives 1 to avoid dividing by zero.
    /// </summary>
    void CalcAiProcessPercent()
    {
        int units = UnitManager.GetIt().GetPlayerUnitList(PlayerManager.GetIt().GetCurrentPlayer()).Count;
        if (units != 0)
        {
            aiProcessPercent = 1f / units;
        }
        else
        {
            aiProcessPercent = 1f;
        }
    }

    //AiTurn;
    void AiTurnExchangeInfo()
    {
        // Same banner slide as PlayerExchangeInfo but with the enemy-turn text. When the tween
        // completes, iTween calls ShowAiBar by name on this object, so the AI progress bar appears
        // only after the banner has crossed.
        if (turnExchangeTip != null)
        {
            PoolManager.Pools["Turn"].Despawn(turnExchangeTip);
            turnExchangeTip = null;
        }

        Transform prefab = PoolManager.Pools["Turn"].prefabs["TurnTip"];
        Vector3 pos = new Vector3(800, 0, 0);
        turnExchangeTip = PoolManager.Pools["Turn"].Spawn(prefab, pos, Quaternion.identity);
        exSpriteFont font = turnExchangeTip.GetComponent<exSpriteFont>();

        font.text = StringTable.EnemyTurn;
        pos.x = -800;

        Hashtable itweenValue = new Hashtable();
        itweenValue.Add("position", pos);
        itweenValue.Add("easetype", iTween.EaseType.linear);
        itweenValue.Add("speed", 500f);
        itweenValue.Add("delay", 0f);

        itweenValue.Add("oncomplete", "ShowAiBar");
        itweenValue.Add("oncompletetarget", gameObject);

        iTween.MoveTo(turnExchangeTip.gameObject, itweenValue);
    }

    /// <summary>
    /// Called only through the oncomplete name set in AiTurnExchangeInfo; renaming it means
    /// changing that string too.
    /// </summary>
    void ShowAiBar()
    {
        aiProcessBar.gameObject.SetActiveRecursively(true);
        aiProcessBar.Reset();
    }
    
	/// <summary>
	/// Does its work only between BeginCampaign and the battle's end. Each frame it moves units and
	/// sets the AI bar to finished units times the per-unit share, so 3 of 4 units done gives 3 ×
	/// 0.25 = 0.75.
	/// </summary>
	void Update () {
        if (!campaignBegin)
            return;

        UnitManager.GetIt().UpdateUnit();
        CalcAiProcessPercent();
        List<UnitBase> units = UnitManager.GetIt().GetPlayerUnitList(PlayerManager.GetIt().GetCurrentPlayer());
        int actionOver = 0;
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i].ActionOver)
                actionOver++;
        }
        AIProcessBar.process = actionOver * aiProcessPercent;

        // Results are judged here only offline.
        if (PanzerClient.GetIt().NetWorkMode() == false )  {
		    int Condition = CheckCampaignResult();
		    if (Condition == 1 ){
			    CalcCampaignEnd();
		    }
            else if (Condition == -1 && PanzerClient.GetIt().NetWorkMode() == false || TurnNum >= data.AddFailTurn + data.PoorVictory)
            {
                // && binds tighter than ||, so the battle is lost on a -1 result or once TurnNum
                // reaches AddFailTurn + PoorVictory, even if no result has been reached. For
                // example, values of 5 and 20 end it at turn 25. The failure popup pays nothing
                // and records rank 0.
                Profile.SetCampaignRank(0);
                AwardPopWindow.Popup(0, 0, StringTable.AwardMsg, StringTable.CampaignFailText);
                Profile.CampaignSelected(false);
                campaignBegin = false;
                UIManager.instance.UnlockInput();
            }
        }
	}

    /// <summary>
    /// Returns 1 for a local win, -1 for a loss and 0 while the battle goes on, judged from the
    /// local player's side. Nothing is decided while a player other than 1 or 2 is current. In
    /// network mode the local side wins when the other side has no units, and loses when its own
    /// list is empty and SurviveUnitCount is at or below 0. Offline, a SurviveUnitCount of 0 alone
    /// is a loss. After that, strongpoints decide: holding all of CheckPoint wins, which includes
    /// an empty list, and holding none loses.
    /// </summary>
    public int CheckCampaignResult()
    {
        if (PlayerManager.GetIt().GetCurrentPlayer() != PlayerIDType.EM_PLAYER_1 && PlayerManager.GetIt().GetCurrentPlayer() != PlayerIDType.EM_PLAYER_2)
            return 0;

        if (PanzerClient.GetIt().NetWorkMode())
       {
            if (UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_1).Count == 0 && PlayerManager.GetIt().GetLocalPlayer() == PlayerIDType.EM_PLAYER_1)
           {
               if (DeployManager.SurviveUnitCount <= 0)
                   return -1;
           }
           else if (PlayerManager.GetIt().GetLocalPlayer() == PlayerIDType.EM_PLAYER_1 && UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_2).Count == 0)
           {
               Debug.Log("EM_PLAYER_1 general num = 0");
               return 1;
           }
           if (UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_2).Count == 0 && PlayerManager.GetIt().GetLocalPlayer() == PlayerIDType.EM_PLAYER_2)
           {
               if (DeployManager.SurviveUnitCount <= 0)
                   return -1;
           }
           else if (PlayerManager.GetIt().GetLocalPlayer() == PlayerIDType.EM_PLAYER_2 && UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_1).Count == 0)
           {
               Debug.Log("EM_PLAYER_2 general num = 0");
               return 1;
           }
       }
        else if (DeployManager.SurviveUnitCount == 0)
        {
            return -1;
        }

		bool findCheck = true;
        for (int i = 0; i < CheckPoint.Count; i++) {
            if (CheckPoint[i].CurrentPlayer != PlayerManager.GetIt().GetLocalPlayer())
                findCheck = false;
		}
		if (findCheck) {
            return 1;
		}

		findCheck	= false;
        for (int i = 0; i < CheckPoint.Count; i++) {
            if (CheckPoint[i].CurrentPlayer == PlayerManager.GetIt().GetLocalPlayer())
                findCheck = true;
        }
		if (!findCheck) {
            return -1;
		}

		return 0;
    }

    /// <summary>
    /// Grades the win by rounds taken, testing PoorVictory first, then Victory, then
    /// PerfectVictory, so it suits thresholds with PerfectVictory ≤ Victory ≤ PoorVictory. With 10,
    /// 15 and 20, TurnNum 8 gives rank 3 with 5000 money and 3 oil, 12 gives rank 2 with 3000 and
    /// 1, 17 gives rank 1 with 1000 and 0, and 20 or more gives rank 0 with 500 and 0. It then
    /// shows the award popup, deselects the campaign and stops Update.
    /// </summary>
    void CalcCampaignEnd()
    {
        int money = 0;
        int oil = 0;
        string title;

        int rank = 0;
        if (TurnNum >= data.PoorVictory)
        {
            rank = 0;
            money = 500;
            oil = 0;
            title = StringTable.CampaignFailText;
        }
        else if (TurnNum >= data.Victory)
        {
            rank = 1;
            money += 1000;
            oil = 0;
            title = StringTable.PoorVictoryText;
        }
        else if (TurnNum >= data.PerfectVictory)
        {
            rank = 2;
            money += 3000;
            oil = 1;
            title = StringTable.VictoryText;
        }
        else
        {
            rank = 3;
            money += 5000;
            oil = 3;
            title = StringTable.PerfectVictoryText;
        }

        // This holds exactly when the rank is above 0; the next campaign is the current index plus
        // one, mapped to an ID for the profile's nation.
        if(TurnNum < data.PoorVictory) {
            int index = Profile.GetCampaign();
            index ++;

            int next_id = CampaignInfo.GetCampaignId(Profile.GetNation(), index );
            Profile.SetCampaignLock(next_id, false);     
        }

        Profile.SetCampaignRank(rank);

        AwardPopWindow.Popup(money, oil, StringTable.AwardMsg, title);
        Profile.CampaignSelected(false);
        campaignBegin = false;

        
        // For a campaign index below 4, the tracked entry of CAMPAIGN_TRACK_EVENT is index + 2, so
        // campaign 0 tracks entry 2. A design event then carries the finished campaign's ID as its
        // value.
        string goalIdString = "PAY_GOOGLE_INAPP_";
        int index2 = Profile.GetCampaign() + 1;

        if(index2 < 5 ) {
           GoogleInApp.Track(GoogleInApp.CAMPAIGN_TRACK_EVENT[index2 + 1]);
        }

        int goalId = CampaignInfo.GetCampaignId(Profile.GetNation(), Profile.GetCampaign());
        GA.API.Design.NewEvent(goalIdString + "CampaignFinish", goalId);
    }

    public void ActiveAward(int money, int oil, string msg, string title)
    {
        AwardPopWindow.Popup(money, oil, msg, title);
    }

    /// <summary>
    /// Turn thresholds and texts read 0 or an empty string until Initialize has loaded data.
    /// </summary>
    public int PerfectVictoryTurn
    {
        get
        {
            if (data != null)
                return data.PerfectVictory;
            return 0;
        }
    }

    public int VictoryTurn
    {
        get
        {
            if (data != null)
                return data.Victory;
            return 0;
        }
    }

    public int PoorTurn
    {
        get
        {
            if (data != null)
                return data.PoorVictory;
            return 0;
        }
    }

    public string Description
    {
        get
        {
            if (data != null)
                return data.describle;
            return string.Empty;
        }
    }

    public bool DataLoaded
    {
        get { return data != null; }
    }

    public string CampaignName
    {
        get
        {
            if (data != null)
                return data.mapName;
            return string.Empty;
        }
    }

}
