// The menu scenes, built as the code finds them: "Logo" and "GameStartScene" (title, profile slots,
// nation, single/online, campaign select), with the shared cut scene, loading bar and popups.
using UnityEngine;
using StandIn;
using static Scenes;

public static class MenuScenes
{
	public static void Register()
	{
		Engine.RegisterScene("Logo", Logo);
		Engine.RegisterScene("GameStartScene", GameStartScene);
		CampaignScene.Register();
		Engine.RegisterScene("Loading", LoadingScene.Loading);
		Engine.RegisterScene("UnitTest", TestScene.UnitTest);
	}

	// The logo clip plays on its own (playAutomatically); when it stops, or on a tap, LogoFSMDebug sends
	// FinishLogoScene to the FSM, whose table (Resources/LogoSceneFSM.fsm.txt) loads GameStartScene.
	static void Logo()
	{
		Add<PlayMakerFSM>("LogoSceneFSM").FsmName = "LogoSceneFSM";
		var logo = Add<LogoFSMDebug>("Logo");
		logo.gameObject.AddComponent<Animation>().Play("LogoAnim");
		Bound(logo, "ButtonAction");
	}

	public static void GameStartScene()
	{
		Add<UIInputManager>("UIInputManager");
		var cut = Add<CutScene>("CutScene");
		cut.gameObject.AddComponent<Animation>(); // its FadeIn / FadeOut clips are art (art.txt)
		Pools.Create("UI");
		var bar = Fill(Add<LoadingBar>("LoadBar"));

		var start = Add<GameStart>("GameStart");
		GameObject profile = Go("ProfileUI"), nation = Go("NationUI"), mode = Go("NetModeUI"), camp = Go("CampaignUI"), online = Go("OnlineUI");
		start.ProfileUI = profile; start.CampaignSelect = camp; start.NetModeSelect = mode; start.loadingBar = bar;
		start.StartBtn = Hidden(Button("StartBtn", start)); // GameInitEnd shows it
		start.StartText = Font("StartText", start.StartBtn);
		// the title's sound and tutorial switches (RegionSDK buttons; ButtonAction is their method to invoke)
		foreach (var t in new[] { rgAudioComponent.AudioType.Audio_Type_Music, rgAudioComponent.AudioType.Audio_Type_Sfx })
		{
			var a = Add<rgAudioBtn>(t == rgAudioComponent.AudioType.Audio_Type_Music ? "MusicSwitch" : "SfxSwitch", start);
			a.audiotype = t;
			a.ezBtn = Bound(a, "ButtonAction");
		}
		var tut = Add<rgTutorialBtn>("TutorialSwitch", start);
		Ui.SetStates(tut.ezBtn = tut.gameObject.AddComponent<UIStateToggleBtn>(), "On", "Off");
		Ui.Bind(tut.ezBtn, tut, "ButtonAction");
		Add<rgGameRunTimeData>("GameRunTimeData"); // writes the mute and tutorial flags when destroyed

		// save slots 1-3 (the nation slots: Germany 1, Allies 2, Soviets 3)
		start.ProfileTitle = Font("ProfileTitle", profile);
		var slots = new ProfileBtn[3];
		for (int i = 0; i < 3; i++)
		{
			var b = slots[i] = Add<ProfileBtn>("ProfileBtn", profile);
			b.ProfileIndex = i + 1; b.cutscene = cut; b.LoadProcess = bar;
			b.ProfileUI = profile; b.SelectNationUI = nation; b.SelectCampaignUI = camp;
			b.Button = b.gameObject.AddComponent<UIButton>();
			Fill(b, "NationUIBack", "CampaighUIBack");
		}

		start.NationTitle = Font("NationTitle", nation);
		foreach (var id in new[] { NationID.EM_GER, NationID.EM_ALI, NationID.EM_SUV })
		{
			var n = Add<NationSelect>("NationSelect", nation);
			n.nation = id; n.NationSelectUI = nation; n.NetworkSelectUI = mode; n.CampaignUI = camp; n.cutscene = cut;
			n.Button = n.gameObject.AddComponent<UIRadioBtn>();
			Fill(n);
		}
		var nationBack = Back(nation, profile, cut, nation, mode);

		var net = mode.AddComponent<NetWorkSelect>();
		net.cutscene = cut; net.NetWorkSelectUI = mode; net.CampaignUI = camp; net.OnlineUI = online;
		net.ModeSelect = Font("ModeSelect", mode);
		net.SingleBtn = Button("SingleBtn", mode); net.SinglePlayBtnText = Font("SinglePlayBtnText", net.SingleBtn);
		net.OnlineBtn = Button("OnlineBtn", mode); net.MultiPlayBtnText = Font("MultiPlayBtnText", net.OnlineBtn);
		Back(mode, nation, cut, nation, mode);

		var cs = camp.AddComponent<CampaignSelect>();
		cs.cutscene = cut; cs.loadBar = bar;
		cs.title = start.CampaignTitle = Font("title", camp);
		cs.CampaignImage = Add<exSprite>("CampaignImage", camp);
		cs.CampaignName = Font("CampaignName", camp);
		cs.Rank = new UIStateToggleBtn[3];
		for (int i = 0; i < 3; i++) Ui.SetStates(cs.Rank[i] = Add<UIStateToggleBtn>("Rank", camp), "UnRank", "Rank");
		cs.Lock = Add<UIStateToggleBtn>("Lock", camp);
		Ui.SetStates(cs.Lock, "Lock");
		cs.InProgress = Font("InProgress", camp);
		cs.InProgress.text = "In progress"; // the label's own text (no string of the table)
		cs.prev = Button("prev", camp); cs.next = Button("next", camp);
		cs.battle = Button("battle", camp); cs.btlText = Font("btlText", cs.battle);
		cs.CampaignPack = new UIButton[4];
		for (int i = 0; i < 4; i++) cs.CampaignPack[i] = Button("CampaignPack", camp);
		cs.IntroMsg = Add<SpriteText>("IntroMsg", camp);
		cs.store = Button("store", camp);
		var campBack = Back(camp, mode, cut, nation, mode);

		foreach (var b in slots) { b.NationUIBack = nationBack; b.CampaighUIBack = campBack; }
		foreach (var g in new[] { profile, nation, mode, camp, online }) Hidden(g);
		Popups(); // last: drawn over the screens
		StoreScenes.Menu(camp, cs.store, cut); // the store menu and screens (J35-J46), their windows in GUIPopup
		OnlineScene.Build(online, mode, cut, bar); // fills OnlineUI; its PanzerClient starts after GUIPopup
	}

	// BackSelect.ButtonAction is bound by nothing in code: it is the button's method to invoke.
	static BackSelect Back(GameObject from, GameObject to, CutScene cut, GameObject nation, GameObject mode)
	{
		var b = Add<BackSelect>("Back", from);
		b.FromUIPart = from; b.ToUIPart = to; b.cutscene = cut; b.NationSelectUI = nation; b.NetWorkSelectUI = mode;
		b.BackText = Font("BackText", b);
		Bound(b, "ButtonAction");
		return b;
	}

	/// <summary>GUIPopup and its dialogs (hidden until a Popup/BringIn): ConfirmPanel, success, fail, LevelUpWindow.</summary>
	public static GUIPopup Popups()
	{
		var p = Add<GUIPopup>("GUIPopup");
		p.ConfirmPanel = Dialog("ConfirmPanel", p); p.success = Dialog("success", p); p.fail = Dialog("fail", p);
		p.LevelUpWindow = Add<LevelupPanel>("LevelUpWindow", p);
		p.LevelUpWindow.gameObject.AddComponent<UIPanel>();
		Hidden(Fill(p.LevelUpWindow));
		return p;
	}

	static ConfirmPanelOKCancel Dialog(string name, GUIPopup p)
	{
		var c = Add<ConfirmPanelOKCancel>(name, p);
		c.gameObject.AddComponent<UIPanel>();
		c.window = Add<exSpriteBorder>("window", c);
		c.msg = Add<SpriteText>("msg", c);
		c.LeftBtn = Button("LeftBtn", c); c.LeftText = Font("LeftText", c.LeftBtn);
		c.MiddleBtn = Button("MiddleBtn", c); c.MiddleText = Font("MiddleText", c.MiddleBtn);
		c.RightBtn = Button("RightBtn", c); c.RightText = Font("RightText", c.RightBtn);
		return Hidden(c);
	}
}
