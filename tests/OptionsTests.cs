// Issue 9: the battle options (J29), saving and resuming a battle (J11), music and sound switches (J30),
// battle music (J32), cameras (J31), the tutorial switch (J34) and the Android back key (J57), run through
// the host's scenes and commands. Battles are the German first campaign with the tutorial marked done
// and two generals recruited, as in BattleTests.
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

public class OptionsTests
{
	// a new process as BattleTests boots it, with music, sound and the tutorial switch back on
	static Commands Boot(string prefs = null) { return Play.Boot(prefs: prefs, release: true, resetFlags: true); }

	// a fresh German profile, tutorial done, an APC and a cannon general, deployed on 4,2 and 4,-6; the battle begun
	static Commands Deployed(string prefs = null) { return Play.Deployed(prefs, resetFlags: true); }

	static string Camera(List<string> s, string name) { return s.Find(l => l.StartsWith("camera " + name + " ")); }

	[Fact]
	public void J29_OptionsOpenResumeAndExitToCampaignSelect()
	{
		var h = Deployed();
		var s = h.Run("tap OptionBtn");
		Assert.Contains("[ResumeBtn]", s);
		Assert.True(rgGameRunTimeData.GetPause());
		s = h.Run("tap ResumeBtn");
		Assert.DoesNotContain("[ResumeBtn]", s);
		Assert.False(rgGameRunTimeData.GetPause());
		s = Do(h, "tap OptionBtn", "tap ExitBtn");
		Assert.Contains(StringTable.confirmExit, s);
		s = h.Run("tap RightBtn"); // no: the battle goes on
		Assert.Equal("Campaign", s[0]);
		s = Do(h, "tap ExitBtn", "tap LeftBtn", "wait");
		Assert.Equal("GameStartScene", s[0]);
		Assert.Contains("[battle]", s);
		Assert.False(Ui.InputLocked);
		Assert.False(UIInputManager.GetIt().GetLock());
		s = h.Run("tap next"); // campaign select takes taps again
		Assert.Contains("Lock=Lock", s);
	}

	[Fact]
	public void J29_RestartRebuildsTheBattleFromTheProfile()
	{
		var h = Deployed();
		var s = Do(h, "map 4 2", "map 0 0", "tap OptionBtn", "tap ResetBtn", "wait 70");
		Assert.Contains("base EM_STRONGHOLD at 0,0 owner EM_PLAYER_NONE EM_NONE", s);
		Assert.Contains("unit ATank1 Clark EM_PLAYER_2 at 2,0 HP 600/600 L1", s);
		Assert.DoesNotContain(s, l => l.StartsWith("unit G"));
		Assert.Equal(2, s.FindAll(l => l.StartsWith("card ")).Count);
		Assert.DoesNotContain("[ResumeBtn]", s);
		Assert.False(Ui.InputLocked);
		s = Do(h, "tap DeployObject 1", "map 4 2", "tap DeployConfirm", "tap DeployBtn", "wait 2");
		Assert.True(Campaign.GetIt().IsCampaign());
		Assert.DoesNotContain("panel AwardPopWindow", s); // the rebuilt battle is not judged half-built
		foreach (var a in HexAreaManager.AreaDataList.Values)
			if (a is HexBasePoint) ((HexBasePoint)a).CurrentPlayer = PlayerIDType.EM_PLAYER_1;
		Assert.Equal(1, Campaign.GetIt().CheckCampaignResult()); // only the rebuilt map's bases count
	}

	[Fact]
	public void J11_ASavedBattleComesBackInTheNextRun()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "options-" + System.Guid.NewGuid().ToString("N") + ".prefs");
		try
		{
			var h = Deployed(prefs);
			var s = Do(h, "map 4 2", "map 0 0", "tap OptionBtn", "tap SaveBtn");
			Assert.Contains(StringTable.confirmSave, s);
			s = Do(h, "tap LeftBtn", "tap ExitBtn", "tap LeftBtn", "wait");
			Assert.Contains("In progress", s);
			Assert.Contains("[next] (disabled)", s);
			Commands.Quit();

			h = Boot(prefs); // the next start, on the saved prefs
			s = Do(h, "tap StartBtn", "tap ProfileBtn 1");
			Assert.Contains("In progress", s);
			s = Do(h, "tap battle", "wait 70");
			Assert.Contains("base EM_STRONGHOLD at 0,0 owner EM_PLAYER_1 EM_GER", s);
			Assert.Contains("base EM_FORTRESS at -2,8 owner EM_PLAYER_2 EM_ALI", s);
			Assert.Equal(new[] { "card Rundstedt GPanzer1 HP 500/500", "card Bock GCannon1 HP 500/500" }, s.FindAll(l => l.StartsWith("card ")));
			Assert.Equal(2, DeployManager.GetIt().GetPlayerUnitNum());
			s = Do(h, "tap OptionBtn", "tap ResetBtn", "wait 70"); // a restart reads the same save again
			Assert.Contains("base EM_STRONGHOLD at 0,0 owner EM_PLAYER_1 EM_GER", s);
			Assert.Equal(2, s.FindAll(l => l.StartsWith("card ")).Count);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void J30_MusicAndSoundSwitchesMuteTheSourcesAndLastToTheNextStart()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "options-" + System.Guid.NewGuid().ToString("N") + ".prefs");
		try
		{
			var h = Deployed(prefs);
			var s = Do(h, "tap OptionBtn", "tap MusicBtn");
			Assert.Contains("audio GerBGM muted", s);
			h.Run("tap SfxBtn");
			Assert.True(Named("Rundstedt").GetComponent<AudioSource>().mute);
			s = h.Run("tap MusicBtn");
			Assert.Contains("audio GerBGM playing", s);
			Commands.Quit(); // the battle's rgGameRunTimeData writes the flags as it goes

			h = Boot(prefs); // Startup reads them back
			Assert.True(rgGameRunTimeData.SfxMute);
			Assert.False(rgGameRunTimeData.MusicMute);
			s = h.Run("show");
			Assert.Contains("[SfxSwitch] (state 3)", s);
			Assert.Contains("[MusicSwitch]", s);
			s = h.Run("tap SfxSwitch"); // the title's rgAudioBtn
			Assert.False(rgGameRunTimeData.SfxMute);
			Assert.Contains("[SfxSwitch]", s);
			s = h.Run("tap MusicSwitch");
			Assert.True(rgGameRunTimeData.MusicMute);
			Assert.Contains("[MusicSwitch] (state 3)", s);
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void J32_TheBattlePlaysTheMusicOfThePlayersNation()
	{
		var h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 2", "tap NationSelect 2");
		Profile.TutorialOnce();
		var s = Do(h, "tap SingleBtn", "tap battle", "wait 70");
		Assert.Equal(NationID.EM_ALI, Profile.GetNation());
		Assert.Contains("audio AliBGM playing", s);
		Assert.DoesNotContain("audio GerBGM playing", s);
	}

	[Fact]
	public void J31_CamerasPanZoomFollowAndListsScroll()
	{
		var h = Deployed();
		var s = h.Run("drag 300 200");
		Assert.Equal("camera GameCamera at -128,-200 size 384", Camera(s, "GameCamera")); // x stops at the map's left edge
		s = h.Run("pinch 1000");
		Assert.StartsWith("camera GameCamera at ", Camera(s, "GameCamera"));
		Assert.EndsWith(" size 768", Camera(s, "GameCamera"));
		s = h.Run("pinch -1000");
		Assert.EndsWith(" size 384", Camera(s, "GameCamera"));
		var gc = Campaign.GetIt().CampaignCamera;
		Transform hodges = Named("Hodges").transform;
		gc.CameraFollow(hodges);
		Assert.True(Campaign.WaitForCamera);
		s = h.Run("wait");
		Assert.False(Campaign.WaitForCamera);
		Assert.Equal("camera GameCamera at -128,256 size 384", Camera(s, "GameCamera")); // towards Hodges at -337,455, kept on the map

		// the store's tech list scrolls along x with MoveCamera: a drag, a swipe that glides and stops, the list's ends
		h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1");
		Profile.TutorialOnce();
		s = Do(h, "tap SingleBtn", "tap store", "tap TechBtn", "wait");
		Assert.Equal("camera StoreCamera at 0,0 size 384", Camera(s, "StoreCamera"));
		s = h.Run("drag -300 0");
		Assert.Equal("camera StoreCamera at 300,0 size 384", Camera(s, "StoreCamera"));
		s = Do(h, "swipe -400 0", "wait 1");
		Assert.InRange(StoreX(s), 690, 700); // 300 + 160 + 96 + 57.6 ... while the glide is at least 1 a frame
		var glide = typeof(MoveCamera).GetField("swipeMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Assert.False((bool)glide.GetValue(GUIStore.GetIt().moveCam)); // the glide has ended (gaps 4.7: it never did)
		s = h.Run("drag -5000 0");
		Assert.Equal("camera StoreCamera at 3584,0 size 384", Camera(s, "StoreCamera")); // the last card's edge
		GUIStore.GetIt().moveCam.enabled = false; // another view; the tech list again switches it on
		s = Do(h, "tap Back", "tap TechBtn", "wait", "drag -300 0");
		Assert.InRange(StoreX(s), 300, 301); // one handler: moved once (and the swipe's last speed, under 1)
	}

	[Fact]
	public void J34_TheTutorialSwitchFlipsAndIsSaved()
	{
		var h = Boot();
		Assert.Contains("TutorialSwitch=On", h.Run("show"));
		var s = h.Run("tap TutorialSwitch");
		Assert.Contains("TutorialSwitch=Off", s);
		Assert.False(rgGameRunTimeData.TutorialOnOff);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial")); // written when the scene's rgGameRunTimeData goes
		s = Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1", "tap SingleBtn", "tap battle", "wait 70");
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Assert.DoesNotContain(s, l => l.StartsWith("fsm TutorialFSM") || l == "panel Dialog"); // Off: no tutorial
		Assert.Equal(1, PlayerPrefs.GetInt("Profile_1TutorialOnce")); // marked done and saved, as a skip does
		s = Do(h, "tap DeployBtn", "tap TurnOverBtn");
		Assert.Contains("Turn 1 - Your Move", s); // played as a battle
		rgGameRunTimeData.TutorialOnOff = true;
		rgGameRunTimeData.Startup(); // the next start reads it back
		Assert.False(rgGameRunTimeData.TutorialOnOff);
	}

	[Fact]
	public void J57_TheBackKeyAsksWhetherToQuitAndYesQuits()
	{
		var h = Boot();
		var s = h.Run("key Escape");
		Assert.Contains("panel ConfirmPanel", s);
		Assert.Contains("要结束游戏吗？", s);
		s = h.Run("tap RightBtn");
		Assert.DoesNotContain("panel ConfirmPanel", s);
		Assert.False(h.Done);
		Do(h, "key Escape", "tap LeftBtn");
		Assert.True(Engine.QuitRequested);
		Assert.True(h.Done);
	}

	static float StoreX(List<string> s)
	{
		string c = Camera(s, "StoreCamera");
		return float.Parse(c.Split(' ')[3].Split(',')[0], System.Globalization.CultureInfo.InvariantCulture);
	}
}
