// Issue 13: analytics (J54), GodMode (J52), the Loading scene, and the general-purpose parts (J56, J58)
// placed on GameObjects as their fields and messages expect.
using System.Collections.Generic;
using EasyMotion2D;
using StandIn;
using UnityEngine;
using Xunit;
using static Scenes;
using static Play;

/// <summary>
/// Each fact builds only the objects its part reads, either by booting a scene or after
/// Engine.Reset, and judges the result by the log, the loaded scene or the components' state.
/// </summary>
public class PartsTests
{
	/// <summary>
	/// Writes a non-public instance field by reflection; a misspelt name makes GetField return
	/// null, so SetValue then throws instead of silently skipping the field.
	/// </summary>
	static void Set(object o, string field, object v)
	{
		o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, v);
	}

	[Fact]
	public void J54_CampaignFinishAndAPaidPurchaseAreLogged()
	{
		Boot("GameStartScene", takeLog: true); // its AndroidPort holds GoogleInApp, the store's answer goes to
		// This first purchase is not armed to succeed, so it must end cancelled and leave no GA
		// business line; analytics may only follow a paid purchase.
		GoogleInApp.Pay("ads_disable_subs_ww2");
		// One frame lets the store's answer reach GoogleInApp before the log is read.
		Engine.Frame();
		var log = Engine.TakeLog();
		Assert.Contains("Store: purchase of ads_disable_subs_ww2 cancelled", log);
		Assert.DoesNotContain(log, l => l.StartsWith("GA business"));
		// Arms the purchase that follows, which must log the business event with its product and
		// price and set Profile.BoughtAD.
		Billing.NextPurchaseSucceeds();
		GoogleInApp.Pay("ads_disable_subs_ww2");
		Engine.Frame();
		Assert.Contains("GA business PAY_GOOGLE_INAPP_ads_disable_subs_ww2 RMB 3", Engine.TakeLog());
		Assert.True(Profile.BoughtAD);

		// a win ranked by Campaign.CalcCampaignEnd (turn 4 of 5/10/15 in the first campaign of Germany)
		var c = new GameObject("Campaign").AddComponent<Campaign>();
		c.AwardPopWindow = Fill(Add<CampaignAwardUI>("AwardPopWindow"), "cutscene", "campaign");
		c.AwardPopWindow.gameObject.AddComponent<UIPanel>();
		// The private data and TurnNum are filled directly. With PerfectVictory 5, Victory 10 and
		// PoorVictory 15, turn 4 is inside the best band, so the test expects design value 1001
		// and a +5000 oil award.
		Set(c, "data", new CampaignData { PerfectVictory = 5, Victory = 10, PoorVictory = 15 });
		Set(c, "TurnNum", 4);
		// SendMessage reaches CalcCampaignEnd by name, so it need not be public.
		c.SendMessage("CalcCampaignEnd");
		Assert.Contains("GA design PAY_GOOGLE_INAPP_CampaignFinish 1001", Engine.TakeLog());
		Assert.Equal("+5000", c.AwardPopWindow.OilNum.text);
	}

	[Fact]
	public void J52_GodModeRemovesItselfAndNoCheatAnswers()
	{
		var h = Boot("GameStartScene", takeLog: true);
		var port = GameObject.Find("AndroidPort");
		Assert.NotNull(port.GetComponent<GoogleInApp>());
		// GodMode must be gone by the time the scene runs, so no cheat button is drawn; the gold
		// check below shows nothing changed.
		Assert.Null(port.GetComponent<GodMode>());
		int gold = Profile.PlayerPayPoints;
		Assert.Contains("Warning: no GUI button 'SetGold' was drawn", h.Run("gui SetGold"));
		Assert.Equal(gold, Profile.PlayerPayPoints);
	}

	[Fact]
	public void RetryGoesThroughTheLoadingSceneToTheRetryScene()
	{
		Boot("Loading", takeLog: true);
		// The Loading scene is booted first so its LevelLoader exists; it is expected to survive
		// this scene change.
		Engine.LoadScene("Logo"); // the LevelLoader is kept
		var retry = Add<rgRetryBtn>("RetryBtn");
		Ui.Bind(retry.gameObject.AddComponent<UIButton>(), retry, "ButtonAction");
		rgGameRunTimeData.SetRetryScene("Logo");
		Assert.True(Ui.Tap(retry.gameObject));
		Assert.True(Ui.Blocked(retry));
		Engine.Frame();
		Assert.Equal("Loading", Engine.LoadedScene);
		// Returning to Loading must not create a second LevelLoader.
		Assert.Single(Core.Subtrees(true), g => g.name == "LevelLoader");
		// Loading holds for about three seconds: at 2.9 s the scene is still Loading, and 0.2 s
		// later Logo has loaded.
		Engine.Run(2.9f);
		Assert.Equal("Loading", Engine.LoadedScene);
		Engine.Run(0.2f);
		Assert.Equal("Logo", Engine.LoadedScene);
		Assert.Equal("Logo", rgGameRunTimeData.GetRetryScene());
	}

	[Fact]
	public void RegionSdkButtonsSendTheirMessageAndFsmEvent()
	{
		Engine.Reset();
		var panel = Add<UIPanel>("Panel");
		var send = Add<rgSendEventBtn>("SendBtn");
		send.target_obj = panel.gameObject; send.Msg = "Dismiss";
		Ui.Bind(send.gameObject.AddComponent<UIButton>(), send, "ButtonAction");
		// The FSM is named so the state button can find it by FsmName.
		Add<PlayMakerFSM>("LogoSceneFSM").FsmName = "LogoSceneFSM";
		var state = Add<rgStateControlBtn>("StateBtn");
		state.FsmName = "LogoSceneFSM"; state.fsmEvent = "FinishLogoScene";
		Bound(state, "ButtonAction");
		Engine.Frame();
		// Before any tap the FSM sits in ShowLogo. Tapping SendBtn sends Dismiss to the panel and
		// hides it. Tapping StateBtn fires FinishLogoScene, which moves the FSM to LoadGame.
		Assert.Equal("ShowLogo", state.gmMainFsm.ActiveStateName);
		Ui.Tap(send.gameObject);
		Assert.False(panel.gameObject.active);
		Ui.Tap(state.gameObject);
		Assert.Equal("LoadGame", state.gmMainFsm.ActiveStateName);
	}

	[Fact]
	public void SimpleMoveFollowsItsPath()
	{
		Engine.Reset();
		rgSimpleMove mover = null;
		Engine.Build(() =>
		{
			var path = Add<iTweenPath>("Path");
			path.pathName = "Road";
			// Three nodes make an L-shaped road. The mover starts at -5,0 with moveToPath set, so
			// it first has to reach the road.
			path.nodes = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0) };
			mover = Add<rgSimpleMove>("Jeep");
			mover.transform.position = new Vector3(-5, 0, 0);
			mover.path = path; mover.AutoPlay = true; mover.moveToPath = true; mover.time = 2; mover.easetype = iTween.EaseType.linear;
		});
		bool corner = false;
		// Runs 90 frames. The corner flag records any frame on the vertical leg, with x at 10 and
		// y between 0.5 and 9.5, which proves the mover turned at the corner instead of cutting
		// diagonally to the end.
		for (int i = 0; i < 90; i++)
		{
			Engine.Frame();
			var p = mover.transform.position;
			corner |= p.x > 9.99f && p.y > 0.5f && p.y < 9.5f;
		}
		Assert.True(corner);
		Assert.True(Vector3.Same(new Vector3(10, 10, 0), mover.transform.position));
		// When the move finishes, its iTween component must be gone.
		Assert.Null(mover.GetComponent<iTween>());
	}

	[Fact]
	public void CameraControllerFollowsGesturesInsideItsBounds()
	{
		Engine.Reset();
		var go = new GameObject("Camera");
		var cam = go.AddComponent<Camera>();
		cam.orthographicSize = 100;
		var cc = go.AddComponent<rgCameraController>();
		cc.drag = go.AddComponent<DragGestureRecognizer>();
		cc.swipe = go.AddComponent<SwipeGestureRecognizer>();
		cc.pinch = go.AddComponent<PinchGestureRecognizer>();
		// The limits are a 400 by 300 half-extent and an orthographic size between 50 and 200.
		cc.halfWidth = 400; cc.halfHeight = 300; cc.swipeSpeed = 0.5f; cc.minSize = 50; cc.maxSize = 200;
		Engine.Frame();
		Gestures.Drag(30, 20);
		// The camera moves against the drag: dragging by 30,20 puts it at -30,-20.
		Assert.Equal(new Vector3(-30, -20, 0).ToString(), go.transform.position.ToString());
		Gestures.Drag(-1000, 0); // 400 - 100 * 960 / 640 at most
		Assert.Equal(250f, go.transform.position.x, 3);
		Gestures.Pinch(150);
		// A pinch of 150 would shrink the size below 50, so it is clamped to minSize.
		Assert.Equal(50f, cam.orthographicSize);
		Gestures.Swipe(40, 0); // 160 a second: 16, 8, 4... units a frame, back against the swipe
		Engine.Run(1);
		// The glide of 16 + 8 + 4 + ... units a frame adds up to 32, so the camera ends at 250 -
		// 32 = 218.
		Assert.Equal(250f - 32f, go.transform.position.x, 1);
	}

	[Fact]
	public void BaseManagerReleasesItsObjectsAndCamera()
	{
		Engine.Reset();
		var mgr = Add<rgBaseManager>("SceneMgr");
		GameObject a = Go("Map"), b = Go("Units");
		mgr.ReleaseDestroy = new[] { a, b };
		mgr.MainSceneCam = Add<Camera>("SceneCam");
		var cam = mgr.MainSceneCam.gameObject;
		// Unity's == null is true for destroyed objects, so this checks that the listed objects,
		// the camera's object and the manager itself are all destroyed.
		mgr.ReleaseMgr();
		Assert.True(a == null && b == null && mgr == null && cam == null);
	}

	/// <summary>
	/// Records which handler each routed collision reaches, and with what.
	/// </summary>
	class Target : rgGameObject
	{
		public List<string> got = new List<string>();
		/// <summary>
		/// No Hit method is declared. The expected log shows the Shell's trigger enter arriving
		/// here through CollisionCb.
		/// </summary>
		public override void CollisionCb(CommandSystem.colliderPair pair, string otherType) { got.Add("enter " + otherType); }
		/// <summary>
		/// Leave and Bump are private and are reached by the method names in the command table.
		/// </summary>
		void Leave(CommandSystem.colliderPair pair) { got.Add("exit " + pair.obj2.name); }
		void Bump(CommandSystem.colliderPair pair) { got.Add("bump " + pair.info.gameObject.name); }
	}

	/// <summary>
	/// Builds a collider object of the given type at x, as a trigger or a solid. Only a mesh given
	/// a target passes its events on.
	/// </summary>
	static ColliderMesh Mesh(string name, string type, float x, bool trigger, GameObject target = null)
	{
		var m = Add<ColliderMesh>(name);
		m.gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
		m.transform.position = new Vector3(x, 0, 0);
		m.type = type; m.target = target;
		return m;
	}

	[Fact]
	public void CollisionsAreRoutedByTheCommandTable()
	{
		Engine.Reset();
		Add<CommandSingleton>("_CommandSystem");
		var table = (CommandSystem)Resources.Load("_CommandSystem");
		Assert.Empty(table.events); // shipped empty: the game routes nothing
		var on = new[] { CommandSystem.CollisionOcurType.Trigger_Enter, CommandSystem.CollisionOcurType.Trigger_Exit, CommandSystem.CollisionOcurType.Collision_Enter };
		string[] type = { "Shell", "Shell", "Wall" }, method = { "Hit", "Leave", "Bump" };
		// Adds three rows: a Shell entering a Tank trigger calls Hit, a Shell leaving it calls
		// Leave, and a Wall colliding with a Tank calls Bump.
		for (int i = 0; i < 3; i++) table.events.Add(new CommandSystem.CommandEvent { type1 = type[i], type2 = "Tank", triggerType = on[i], method = method[i] });
		var target = Add<Target>("Target");
		var tank = Mesh("Tank", "Tank", 0, false, target.gameObject);
		tank.TriggerEnter = tank.TriggerExit = tank.CollisionEnter = true;
		var shell = Mesh("Shell", "Shell", 5, true);
		Mesh("Wall", "Wall", -5, false);
		Engine.Frame();
		Assert.Empty(target.got);
		// The shell moves onto the tank and raises the trigger enter. Then it moves away while the
		// tank moves next to the wall at -5, which must produce the exit and the bump within one
		// frame.
		shell.transform.position = new Vector3(0.5f, 0, 0);
		Engine.Run(0.1f);
		shell.transform.position = new Vector3(5, 0, 0);
		tank.transform.position = new Vector3(-4.5f, 0, 0);
		Engine.Frame();
		Assert.Equal(new[] { "enter Shell", "bump Wall", "exit Shell" }, target.got);
		// While paused, UpdatePause reports true. The pause is cleared afterwards so the shared
		// state does not leak into later tests.
		rgGameRunTimeData.SetPause(true);
		Assert.True(target.UpdatePause());
		rgGameRunTimeData.SetPause(false);
	}

	/// <summary>
	/// Builds a character with a 40-unit box collider and Idle and Walking clips. The walk clip has
	/// a ShowEffect event at 0.1, which SpAnimEventHandle passes to the ParticleEmitter.
	/// </summary>
	static BattleCharacterController Character(string name, bool player, float x)
	{
		var c = Add<BattleCharacterController>(name);
		c.transform.position = new Vector3(x, 0, 0);
		c.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 40);
		c.gameObject.AddComponent<SpriteAnimation>();
		c.gameObject.AddComponent<SpAnimEventHandle>().fx = c.gameObject.AddComponent<ParticleEmitter>();
		var idle = new SpriteAnimationClip(); ((IArt)idle).SetupArt("Idle", new[] { "1" });
		var walk = new SpriteAnimationClip(); ((IArt)walk).SetupArt("Walk", new[] { "1", "ShowEffect@0.1" });
		c.characterData.isPlayer = player;
		c.characterData.appearance = new GameCharacterAppearance { stateAnimations = new[] {
			new GameCharacterAniamtionInfo { stateName = "Idle", clip = idle },
			new GameCharacterAniamtionInfo { stateName = "Walking", clip = walk } } };
		return c;
	}

	[Fact]
	public void BattleInputSelectsAndMovesACharacter()
	{
		Engine.Reset();
		var cam = Add<Camera2D>("Camera2D");
		cam.gameObject.AddComponent<Camera>().orthographicSize = 320; // a unit a pixel; screen 480,320 is 0,0
		Add<BattleInputManager>("Input").gameCamera = cam;
		var hero = Character("Hero", true, 0);
		var enemy = Character("Enemy", false, 400);
		// Screen 480,320 maps to world 0,0, where the hero stands.
		Engine.Click(480, 320); // on the hero: selected
		Engine.Run(0.1f);
		Assert.True(hero.selected);
		// Screen 580 maps to world x 100, so the hero walks there and stops at exactly 100.
		Engine.Click(580, 320); // on the ground: walks there
		Engine.Run(0.1f);
		Assert.Equal(CharacterState.Walking, hero.state);
		Engine.Run(1);
		Assert.Equal(CharacterState.Idle, hero.state);
		Assert.Equal(100f, hero.transform.position.x, 3);
		Assert.True(hero.GetComponent<ParticleEmitter>().particleCount > 0); // the walk clip's ShowEffect
		// Screen 880 maps to x 400, where the enemy stands. The hero approaches and stops
		// attackRange short, and the enemy does not move.
		Engine.Click(880, 320); // on the enemy: up to attack range
		Engine.Run(2);
		Assert.Equal(400f - hero.characterData.attackRange, hero.transform.position.x, 3);
		Assert.Equal(400f, enemy.transform.position.x);

		var p = Add<Player>("Player");
		p.character = Add<exSprite>("character", p);
		p.SendMessage("PlaySpriteAnim", "Attack");
		Assert.Equal("Attack", Ui.Playing(p.character));
		var dmg = Add<DamageMessage>("Damage");
		dmg.text = Add<BitmapFontTextRenderer>("text", dmg);
		// With a 0.5 s lifetime, the damage label must be destroyed after 0.6 s.
		dmg.lifeTime = 0.5f;
		dmg.SetText("-25");
		Assert.Contains("label text: -25", Engine.Show());
		Engine.Run(0.6f);
		Assert.True(dmg == null);
	}

	[Fact]
	public void CampaignEndUIShowsTheSummaryAndClosesOnOk()
	{
		Engine.Reset();
		if (!StringTable.Inited) StringTable.InitString();
		var ui = Hidden(Fill(Add<CampaignEndUI>("CampaignEnd")));
		ui.gameObject.AddComponent<UIPanel>();
		foreach (var r in new[] { ui.Rank1, ui.Rank2, ui.Rank3 }) Ui.SetStates(r, "UnRank", "Rank");
		// A rank of 2 lights the first two rank marks and leaves the third unranked.
		ui.Popup(12, 7, 480, 2, "Victory");
		var s = Engine.Show();
		foreach (var t in new[] { "x12", "x7", "480", "Victory", "Rank1=Rank", "Rank2=Rank", "Rank3=UnRank" }) Assert.Contains(t, s);
		Assert.True(Ui.Tap(ui.okBtn.gameObject));
		Assert.False(ui.gameObject.active);
	}

	[Fact]
	public void RoomPeerStartsTheMatchWhenTheSecondPlayerJoins()
	{
		Engine.Reset();
		var peer = Add<RoomPeer>("RoomPeer");
		peer.gameObject.AddComponent<PhotonView>();
		bool begun = false;
		peer.SetRoomLogicBeginDelegate(() => begun = true);
		PhotonNetwork.ConnectUsingSettings("1.0");
		Engine.Run(0.2f);
		// With no rooms on the server, joining a random room fails, and a room for two is then
		// created.
		PhotonNetwork.JoinRandomRoom(null, 0);
		Engine.Run(0.1f);
		Assert.Contains("OnPhotonRandomJoinFailed", Engine.TakeLog());
		PhotonNetwork.CreateRoom(null, true, true, 2, null, null);
		Engine.Run(0.1f);
		Assert.Contains("OnJoinedRoom", Engine.TakeLog()); // its RPC to the others reaches nobody here
		Assert.False(begun);
		// Runs the RPC locally, as the master would on receiving the joiner's call. It must fire
		// the begin delegate and close the room.
		peer.photonView.ExecuteRPC("PlayerJoinedRoom", new object[0]); // the second player's, at the master
		Assert.True(begun);
		Assert.False(PhotonNetwork.room.open);
		Assert.Contains("Play in Room = 1", Engine.TakeLog());
	}

	[Fact]
	public void MapPiecesBuildTheirMeshesLayersAndAnimations()
	{
		Engine.Reset();
		var fire = Add<TerrianAnim>("Fire");
		fire.gameObject.AddComponent<SpriteAnimation>(); fire.gameObject.AddComponent<SpriteRenderer>();
		fire.LoadAnim(AnimTerrianType.FIRESMOKE);
		var anim = fire.GetComponent<SpriteAnimation>();
		Assert.Equal("Fire_Smoke", anim.clip.name);
		Assert.True(Engine.Busy); // the clip plays

		var layer = Add<Terrian>("Terrian");
		// A new layer is expected at z -120; CloneTerrianLayer with 5 is expected to move it to z
		// -40.
		layer.SendMessage("InitTerrianLayer");
		Assert.Equal(-120f, layer.transform.localPosition.z);
		layer.SendMessage("CloneTerrianLayer", 5);
		Assert.Equal(-40f, layer.transform.localPosition.z);

		var tile = Add<exSprite>("Tile");
		tile.gameObject.AddComponent<MeshRenderer>();
		// Map destroys itself once added in play.
		tile.gameObject.AddComponent<Map>(); // removes itself in play
		Assert.Null(tile.GetComponent<Map>());

		var quad = new GameObject("Quad").AddComponent<Sprite>();
		// A 256 by 128 texture gives a quad centred on its origin, so the first vertex is at
		// -128,64.
		quad.renderer.sharedMaterial = new Material { mainTexture = new Texture2D(256, 128) };
		Engine.Frame();
		Assert.Equal(new Vector3(-128, 64, 0).ToString(), quad.GetComponent<MeshFilter>().sharedMesh.vertices[0].ToString());

		var go = new GameObject("FrenchInApp");
		// FrenchInApp destroys its whole GameObject.
		go.AddComponent<FrenchInApp>();
		Assert.True(go == null);

		// Revert rebuilds the object "Europe(Revert)" with the saved mesh, at z 900 on the MiniMap
		// layer. A frame later its CombineMesh must be gone, with no error lines logged.
		CombineMesh.Revert(Define.Scriptable_Object_SavePath + "Europe", Define.Mesh_SavePath + "Europe");
		var map = GameObject.Find("Europe(Revert)");
		Assert.NotNull(map.GetComponent<MeshFilter>().sharedMesh);
		Assert.Same(Resources.Load("SavedMesh/Europe"), map.GetComponent<MeshFilter>().sharedMesh);
		Assert.Equal(900f, map.transform.position.z);
		Assert.Equal(LayerMask.NameToLayer("MiniMap"), map.layer);
		Engine.Frame();
		Assert.Null(map.GetComponent<CombineMesh>());
		Assert.DoesNotContain(Engine.TakeLog(), l => l.StartsWith("Error"));
	}
}
