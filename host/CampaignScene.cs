// The battle scene "Campaign", built as the code finds it: Campaign with its map, camera, touch control,
// award window, AI bar and tutorial prefab; the HUD (InGameUI with its panels and buttons, GUIGame,
// GUIResource); the popups; and the PoolManager pools with the prefabs the code spawns. The loading
// bar and PanzerClient are the ones GameStartScene keeps (DontDestroyOnLoad).
using UnityEngine;
using StandIn;
using EasyMotion2D;
using static Scenes;

public static class CampaignScene
{
	public static void Register() { Engine.RegisterScene("Campaign", Build); }

	static void Build()
	{
		Add<UIInputManager>("UIInputManager");
		var cut = Add<CutScene>("CutScene");
		cut.gameObject.AddComponent<Animation>(); // FadeIn / FadeOut are art (art.txt)
		var popup = MenuScenes.Popups();
		MakePools();
		StoreScenes.Windows(popup, false); // the general, troop and skill windows (J14's second tap)
		Add<UnitManager>("UnitManager");

		// the map camera: GameCamera is switched on when loading ends (InGameUI.ActiveCamera)
		var camGo = Go("GameCamera");
		camGo.transform.position = new Vector3(0, 0, -1000);
		camGo.AddComponent<Camera>().orthographicSize = 384;
		var gc = camGo.AddComponent<GameCamera>();
		gc.recognizer = camGo.AddComponent<SwipeGestureRecognizer>();
		gc.drag = camGo.AddComponent<DragGestureRecognizer>();
		gc.pinch = camGo.AddComponent<PinchGestureRecognizer>();
		gc.enabled = false;
		camGo.AddComponent<CameraLook>();

		// the touch control over the whole map, behind the units (their colliders are nearer the camera)
		var touch = Add<TitleMapClick>("MapScreen");
		touch.gameObject.AddComponent<UIInputKey>();
		touch.TouchScreen = touch.gameObject.AddComponent<UIButton>();
		touch.gameObject.AddComponent<BoxCollider>();
		touch.gameObject.AddComponent<BattleLook>();
		touch.transform.position = new Vector3(0, 0, 1000);

		var ui = HUD(gc);
		var sceneMgr = Add<rgBaseManager>("SceneMgr");
		Add<rgGameRunTimeData>("GameRunTimeData"); // writes the mute and tutorial flags when destroyed
		// the battle music: BGMSelect picks the player's nation's clip, rgAudioComponent follows the music mute
		var bgm = Add<BGMSelect>("BGM");
		bgm.GerBGM = Resources.Load("GerBGM") as AudioClip; bgm.AliBGM = Resources.Load("AliBGM") as AudioClip; bgm.SovBGM = Resources.Load("SovBGM") as AudioClip;
		bgm.gameObject.AddComponent<AudioSource>().loop = true;
		bgm.gameObject.AddComponent<rgAudioComponent>();
		sceneMgr.ReleaseDestroy = new GameObject[0];

		var c = Add<Campaign>("Campaign");
		c.Map = Add<exSprite>("Map", c);
		c.MapRender = Add<MeshRenderer>("MapRender", c);
		c.CampaignCamera = gc;
		c.MapScreen = touch;
		c.SceneMgr = sceneMgr;
		// the AI bar and the result window are the campaign's, not the HUD's (a store's way back shows the whole HUD)
		c.aiProcessBar = Hidden(Fill(Add<AIProcessBar>("AIProcessBar")));
		c.TutorialPrefab = Tutorial();
		var award = Fill(Add<CampaignAwardUI>("AwardPopWindow"), "campaign", "cutscene");
		award.gameObject.AddComponent<UIPanel>();
		award.campaign = c; award.cutscene = cut;
		c.AwardPopWindow = Hidden(award);

		var opt = Add<OptionMenu>("OptionPanel", ui);
		opt.ResetText = Font("ResetText", Handler("ResetBtn", opt, "Reset")); // Restart
		Handler("SaveBtn", opt, "TapSaveGame");
		Fill(opt, "SceneMgr", "campaign", "cutscene");
		opt.SceneMgr = sceneMgr; opt.campaign = c; opt.cutscene = cut;
		ui.OptionPanel = Hidden(opt);
	}

	// InGameUI on the HUD root beside GUIGame, its panels and buttons, the avatar and the resource bar.
	static InGameUI HUD(GameCamera gc)
	{
		var ui = Add<InGameUI>("InGameUI");
		ui.gameObject.AddComponent<GUIGame>();
		ui.GameMoveCam = gc;

		var dm = Add<DeployManager>("DeployBtnPanel", ui);
		dm.gameObject.AddComponent<UIPanel>();
		dm.PrevBtn = Button("PrevBtn", dm); dm.NextBtn = Button("NextBtn", dm);
		dm.DeployConfirm = Hidden(Button("DeployConfirm", null)); // placed on the map by ShowDeployConfirm
		dm.DeployCancel = Hidden(Button("DeployCancel", null));
		ui.DeployBtnPanel = Hidden(dm);

		var sp = Add<SkillPanel>("SkillBtnPanel", ui);
		sp.gameObject.AddComponent<UIPanel>();
		sp.skill_again = Skill<SkillAgain>(sp, "UseSkillAgain", 3, 2);
		sp.skill_shield = Skill<SkillShield>(sp, "UseShield", 3, 3);
		sp.skill_onBoard = Skill<SkillOnBoard>(sp, "UseUnitOnBoard", 3, 3);
		sp.skill_nuclear = Skill<SkillNuclear>(sp, "DropNuclearBomb", 3, 5);
		ui.SkillBtnPanel = Hidden(sp);

		OnlineScene.Battle(ui); // the online turn countdown (#11)
		ui.AwardReportPanel = Add<UIPanel>("AwardReportPanel", ui);
		ui.AwardReportMsg = Add<SpriteText>("AwardReportMsg", ui.AwardReportPanel);
		ui.CloseAwardReportBtn = Button("CloseAwardReportBtn", ui.AwardReportPanel);
		Hidden(ui.AwardReportPanel);
		var store = StoreScenes.Build(null); // the stores the recruit button and the resource bar open
		ui.GeneralBack = store.GeneralBack; ui.SkillBack = store.SkillBack; ui.RechargeBack = store.RechargeBack; ui.StoreMoveCam = store.Store.moveCam;
		Fill(ui, "OptionPanel");
		// the tutorial's input filter (UIInputKey.EnableFilterMode): only the control a step points at answers
		foreach (var b in new[] { ui.DeployBtn, ui.BuildBtn, ui.TurnOverBtn, ui.OptionBtn, ui.ModeBtn, ui.AwardReportBtn, ui.CloseAwardReportBtn, ui.GeneralBack, ui.SkillBack })
			b.gameObject.AddComponent<UIInputKey>();
		StoreScenes.Resource(ui, true);
		Ui.SetSprite(ui.Avatar, "Avatar");
		return ui;
	}

	static T Skill<T>(SkillPanel sp, string method, int times, int price) where T : BaseSkill
	{
		var s = Add<T>(typeof(T).Name, sp);
		s.Btn = Bound(s, method);
		s.gameObject.AddComponent<UIInputKey>();
		s.Times = times; s.price = price;
		return Fill(s);
	}

	// kept out of the scene; Campaign instantiates it on a tutorial map: TutorialFSM with its FSM beside it
	// (the table src/Resources/TutorialFSM.fsm.txt, whose actions SendMessage to this object), the step
	// dialog (NPC avatar, message, OK, the skip button) and the arrow prefab
	static GameObject Tutorial()
	{
		var t = Add<TutorialFSM>("TutorialPrefab");
		t.FsmName = "TutorialFSM";
		t.gmMainFsm = t.gameObject.AddComponent<PlayMakerFSM>(); // linked in the prefab: TutorialFSM.Start does not look it up
		t.gmMainFsm.FsmName = t.FsmName;
		var arrow = Go("TutorialArrow");
		Ui.SetSprite(arrow.AddComponent<exSprite>(), "UI", "img_tutorial_arrow");
		arrow.AddComponent<TutorialLook>();
		t.TutorialArrowPrefab = Engine.Prefab(arrow);
		t.Dialog = Add<UIPanel>("Dialog", t);
		Ui.SetSprite(t.npcAvatar = Add<exSprite>("npcAvatar", t.Dialog), "UI");
		t.StepMsg = Add<SpriteText>("StepMsg", t.Dialog);
		t.ConfirmNext = Button("ConfirmNext", t.Dialog);
		t.ConformText = Font("ConformText", t.ConfirmNext);
		t.SkipBtn = Button("SkipBtn", t.Dialog);
		Hidden(t.Dialog);
		return Engine.Prefab(t.gameObject);
	}

	static void MakePools()
	{
		var map = Pools.Create("TerrianMap");
		Prefab(map, Add<exSprite>("Water"));
		foreach (var n in new[] { "Wave", "Wave2" })
		{
			var w = Add<Wave>(n);
			w.gameObject.AddComponent<exSprite>(); w.gameObject.AddComponent<MeshRenderer>();
			w.Tile = 256;
			Prefab(map, w);
		}
		var anim = Add<TerrianAnim>("AnimTerrian");
		anim.gameObject.AddComponent<SpriteAnimation>(); anim.gameObject.AddComponent<SpriteRenderer>();
		Prefab(map, anim);

		var hexs = Pools.Create("Hexs");
		var sp = Add<AreaObject>("StrongPoint");
		Ui.SetSprite(sp.gameObject.AddComponent<exSprite>(), "Map");
		sp.gameObject.AddComponent<BattleLook>();
		Prefab(hexs, sp);
		Ui.SetSprite(Prefab(hexs, Add<exSprite>("AreaSprite")), "Map"); // the deploy and move hex marks

		var turn = Pools.Create("Turn");
		Prefab(turn, Add<exSpriteFont>("TurnTip"));

		var obj = Pools.Create("Objects");
		Prefab(obj, Unit<UnitBase>("UnitBase"));
		Prefab(obj, Unit<UnitPanzer>("UnitPanzer"));
		Prefab(obj, Unit<UnitAirObject>("UnitAir"));
		Prefab(obj, Unit<UnitAAGunObject>("UnitAAGun"));
		Prefab(obj, Unit<UnitCannonObject>("UnitCannon"));
		Prefab(obj, Add<AirBorne>("AirBorne"));
		Prefab(obj, Add<DefenceShield>("Shield")).EffectTurn = 3;
		Prefab(obj, AutoPlay(Add<AgainBuffer>("AnimAgain"), "AnimAgain"));
		var board = Add<OnBoardLight>("OnBoardLight");
		Clips(board.gameObject.AddComponent<SpriteAnimation>(), "OnBoardLight");
		Prefab(obj, board);
		var nuke = Add<NuClearBomb>("NuClear");
		Clips(nuke.anim = nuke.gameObject.AddComponent<SpriteAnimation>(), "Skillatomic_bomb");
		Prefab(obj, nuke);
		foreach (var n in new[] { "DmgSign", "ExpSign" })
		{
			var s = Add<ScoreEffect>(n);
			s.ScoreValue = s.gameObject.AddComponent<exSpriteFont>();
			Prefab(obj, AutoPlay(s, "ScoreSign"));
		}

		var ui = Pools.Create("UI");
		var card = Add<DeployObject>("DeployObject");
		card.SelectBtn = card.gameObject.AddComponent<UIRadioBtn>();
		card.anim = card.gameObject.AddComponent<SpriteAnimation>();
		card.gameObject.AddComponent<UIInputKey>();
		card.gameObject.AddComponent<BattleLook>();
		Fill(card, "UnitObj");
		Prefab(ui, card);
	}

	// OptionMenu.Reset and TapSaveGame take the tap (ref POINTER_INFO), which no method to invoke can
	// pass: the scene sets them as their buttons' input delegates
	static UIButton Handler(string name, OptionMenu opt, string method)
	{
		var b = Button(name, opt);
		b.SetInputDelegate((EZInputDelegate)System.Delegate.CreateDelegate(typeof(EZInputDelegate), opt, method));
		return b;
	}

	static T Prefab<T>(SpawnPool pool, T c) where T : Component { Pools.AddPrefab(pool, c.transform); return c; }

	// a unit: its button and input key, network view, sprite animation, sound, the collider a finger
	// hits in front of the map, and the icons UnitBase sets
	static T Unit<T>(string name) where T : UnitBase
	{
		var u = Add<T>(name);
		var g = u.gameObject;
		g.AddComponent<UIButton>(); g.AddComponent<UIInputKey>(); g.AddComponent<PhotonView>();
		g.AddComponent<SpriteAnimation>(); g.AddComponent<SpriteRenderer>(); g.AddComponent<AudioSource>().playOnAwake = false;
		g.AddComponent<rgAudioComponent>().Type = rgAudioComponent.AudioType.Audio_Type_Sfx;
		g.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		g.AddComponent<BattleLook>();
		Ui.SetSprite(u.NationIcon = Add<exSprite>("NationIcon", u), "Map");
		u.InfoText = Font("InfoText", u);
		u.HpBar = Add<exSprite>("HpBar", u);
		u.TurnEnd = Font("TurnEnd", u);
		u.Arrow = Add<exSprite>("Arrow", u);
		return u;
	}

	static void Clips(SpriteAnimation a, string clip)
	{
		a.clip = Resources.Load(clip) as SpriteAnimationClip;
		a.AddClip(a.clip, clip);
	}

	static T AutoPlay<T>(T c, string clip) where T : Component
	{
		var a = c.gameObject.AddComponent<Animation>();
		a.playAutomatically = true;
		a.AddClip(Resources.Load(clip) as LegacyClip, clip);
		return c;
	}
}

/// <summary>
/// What the battle map draws, as text for `show`: a unit (troop, general, owner, hex, strength, level,
/// done or targeted), a base (type, hex, owner), a deploy card (general, troop, strength, airborne mark),
/// and on the map the hexes marked for deploy or movement.
/// </summary>
public class BattleLook : MonoBehaviour, IShows
{
	public string Show()
	{
		var u = GetComponent<UnitBase>();
		if (u != null)
		{
			General g = u.UnitGeneral;
			if (g == null) return null;
			return "unit " + g.Troop + " " + g.name + " " + g.player + " at " + (g.Position != null ? Hex(g.Position.HexPos) : "?")
				+ " HP " + g.CurrentHp + "/" + g.Hp + " L" + g.Level
				+ (UnitBase.CurrentUnit == u ? " selected" : "") + (u.Arrow.gameObject.active ? " target" : "") + (u.TurnEnd.gameObject.active ? " done" : "");
		}
		var a = GetComponent<AreaObject>();
		if (a != null)
			return a.data == null ? null : "base " + a.data.AreaType + " at " + Hex(a.data.HexPos) + " owner " + a.data.CurrentPlayer + " " + a.data.CurrentNation;
		var d = GetComponent<DeployObject>();
		if (d != null)
			return d.general == null ? null : "card " + d.general.name + " " + d.general.Troop + " HP " + d.general.CurrentHp + "/" + d.general.Hp + (d.UnitObj != null ? " placed" : "") + (d.AirBorneMark.gameObject.active ? " airborne" : "");
		var marks = new System.Collections.Generic.SortedDictionary<string, string>();
		foreach (var t in PoolManager.Pools["Hexs"].GetComponentsInChildren<exSprite>())
		{
			if (t.name != "AreaSprite" || !t.gameObject.active) continue;
			var xy = new TitleMap.PolyXY();
			bool ok = false;
			TitleMap.CenterPoint(new Vector2(t.transform.position.x, t.transform.position.y), ref xy, ref ok);
			string n = Ui.SpriteName(t);
			marks[n] = (marks.ContainsKey(n) ? marks[n] + " " : "") + Hex(xy);
		}
		string r = null;
		foreach (var m in marks) r = (r == null ? "" : r + "; ") + m.Key + ": " + m.Value;
		return r;
	}

	static string Hex(TitleMap.PolyXY p) { return p.x + "," + p.y; }
}

/// <summary>The tutorial arrow in `show`: what it points at (the step's target, a unit's general, or the hex a map step allows).</summary>
public class TutorialLook : MonoBehaviour, IShows
{
	static readonly System.Reflection.FieldInfo focus = typeof(TutorialFSM).GetField("focusTrans", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	public string Show()
	{
		var f = TutorialFSM.GetIt() != null ? focus.GetValue(TutorialFSM.GetIt()) as Transform : null;
		if (f == null) return "arrow";
		if (f.GetComponent<TitleMapClick>() != null) return "arrow -> hex " + TitleMapClick.LimitClickXY.x + "," + TitleMapClick.LimitClickXY.y;
		var u = f.GetComponent<UnitBase>();
		if (u != null) return "arrow -> unit " + u.UnitGeneral.name + " at " + u.UnitGeneral.Position.HexPos.x + "," + u.UnitGeneral.Position.HexPos.y;
		int n = Ui.Controls(f.name).IndexOf(f.gameObject) + 1; // as `tap NAME N` takes it
		return "arrow -> " + f.name + (n > 1 ? " " + n : "");
	}
}

/// <summary>
/// A scrolling camera in `show` while it is switched on: the battle's GameCamera; a list's MoveCamera while
/// a screen beside it (its list) is shown.
/// </summary>
public class CameraLook : MonoBehaviour, IShows
{
	public string Show()
	{
		var gc = GetComponent<GameCamera>();
		var mc = GetComponent<MoveCamera>();
		bool list = false;
		if (transform.parent != null) foreach (Transform t in transform.parent) list |= t != transform && t.gameObject.active;
		if ((gc == null || !gc.enabled) && (mc == null || !mc.enabled || !list)) return null;
		Vector3 p = transform.position;
		var ic = System.Globalization.CultureInfo.InvariantCulture;
		return "camera " + name + " at " + p.x.ToString("0.#", ic) + "," + p.y.ToString("0.#", ic) + " size " + GetComponent<Camera>().orthographicSize.ToString(ic);
	}
}
