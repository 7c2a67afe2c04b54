// Issue 5, the menu jobs J1-J9 and GameStart.EntryType, driven through the scenes host/ builds.
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test boots a host scene and taps through the start, profile, nation, mode and campaign
/// screens. It checks the printed lines, the Profile statics and PlayerPrefs.
/// </summary>
public class HostMenuTests
{
	/// <summary>
	/// Only lines exactly equal to s are counted, not lines that merely contain it.
	/// </summary>
	static int Count(List<string> lines, string s) { return lines.FindAll(l => l == s).Count; }

	[Fact]
	public void J1_BootLoadsTheDataAndShowsStart()
	{
		// With settle false, the loading state can be seen before "wait": there is no start button
		// yet and a percentage line is shown.
		var h = Boot(settle: false);
		var s = h.Run("show");
		Assert.DoesNotContain("[StartBtn]", s);
		Assert.Contains(s, l => l.EndsWith("%"));
		s = h.Run("wait");
		Assert.Contains("[StartBtn]", s);
		Assert.Contains(StringTable.StartButton, s);
		Assert.Contains(s, l => l.Contains("BeginGame")); // the analytics event
		Assert.Equal(1f, LoadingBar.process);
		Assert.True(Skill.SkillTable.ContainsKey(901));
		Assert.True(General.GeneralByMoney.ContainsKey("Rommel"));
		Assert.NotNull(GameObject.Find("AndroidPort"));
	}

	[Fact]
	public void J2_LogoEndsOrIsSkippedIntoTheTitle()
	{
		// Both ways out of the logo reach GameStartScene: waiting until it ends, or tapping it.
		var h = Boot("Logo", settle: false);
		Assert.Contains("fsm LogoSceneFSM: ShowLogo", h.Run("show"));
		Assert.Equal("GameStartScene", h.Run("wait")[0]);
		h = Boot("Logo", settle: false);
		Assert.Equal("GameStartScene", h.Run("tap Logo")[0]);
		Assert.Contains("[StartBtn]", h.Run("show"));
	}

	[Fact]
	public void J3_StartFadesToTheProfileSlots()
	{
		var s = Do(Boot(), "tap StartBtn");
		Assert.Contains(StringTable.ProfileTitle, s);
		Assert.Equal(3, Count(s, "[ProfileBtn]"));
		Assert.DoesNotContain("[StartBtn]", s);
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J4_EmptySlotMakesAProfileAndAUsedSlotLoadsIt()
	{
		// The prefs file is deleted at the start so all three slots begin empty, and deleted again
		// at the end.
		string prefs = Path.Combine(Path.GetTempPath(), "host-menu-j4.prefs");
		File.Delete(prefs);
		var h = Boot(prefs: prefs);
		var s = Do(h, "tap StartBtn");
		Assert.Equal(3, Count(s, StringTable.EmptyProfile));
		s = Do(h, "tap ProfileBtn 1");
		Assert.Contains(StringTable.NationTitle, s);
		Assert.True(Profile.IsProfileUsed(1));
		Do(h, "tap NationSelect 1");
		// The values are written and saved to the file so that the next Boot with the same prefs
		// reads them.
		PlayerPrefs.SetInt("Profile_1_GamePoint", 700);
		PlayerPrefs.SetInt("PayPoints", 30);
		Engine.SavePrefs();

		// Slot 1 now shows its nation icon and first campaign, and two slots stay empty.
		h = Boot(prefs: prefs); // the next run
		s = Do(h, "tap StartBtn");
		Assert.Contains("img_nation_ger_icon", s);
		Assert.Contains(StringTable.GermanyCampaignName[0], s);
		Assert.Equal(2, Count(s, StringTable.EmptyProfile));
		s = Do(h, "tap ProfileBtn 1");
		Assert.Contains(StringTable.CampaignTitle, s);
		Assert.Equal(1, Profile.CurrentProfileIndex);
		Assert.Equal(700, Profile.ProfileGamePoints);
		Assert.Equal(30, Profile.PlayerPayPoints);

		// Game points are stored per slot ("Profile_1_GamePoint"), but "PayPoints" gold is shared.
		// A new German slot in the tutorial battle therefore shows 30 gold.
		h = Boot(prefs: prefs); // a new slot shows the shared gold and keeps it
		s = Do(h, "tap StartBtn", "tap ProfileBtn 2", "tap NationSelect 2", "tap SingleBtn", "tap battle", "wait 70");
		Assert.Contains("img_paypoint_icon\n30\n", string.Join("\n", s));
		Do(h, "tap SkipBtn", "tap LeftBtn"); // the tutorial's end saves the profile
		Assert.Equal(30, PlayerPrefs.GetInt("PayPoints"));
		File.Delete(prefs);
	}

	[Fact]
	public void J5_NationMakesItsSlotAndGoesToModeSelect()
	{
		var h = Boot();
		// Slot 3 is empty, so it opens the choice of the three nations. NationSelect 3 gives
		// EM_SUV.
		var s = Do(h, "tap StartBtn", "tap ProfileBtn 3");
		Assert.Contains(StringTable.SelectGer, s);
		Assert.Contains(StringTable.SelectAli, s);
		Assert.Contains(StringTable.SelectSov, s);
		s = Do(h, "tap NationSelect 3");
		Assert.Contains(StringTable.OnlineModeTitle, s);
		Assert.Equal(3, Profile.CurrentProfileIndex);
		Assert.Equal(NationID.EM_SUV, Profile.GetNation(3));
		Assert.True(Profile.isNationActive(NationID.EM_SUV));
		// a slot loaded, then a used slot's nation picked: only the mode choice opens
		s = Do(h, "tap Back", "tap Back", "tap ProfileBtn 3", "tap Back", "tap ProfileBtn 1", "tap NationSelect 3");
		Assert.Contains(StringTable.OnlineModeTitle, s);
		Assert.DoesNotContain(StringTable.CampaignTitle, s);
		Assert.Empty(Errors(s));
	}

	[Fact]
	public void J6_UnlockingANationCostsTwentyGold()
	{
		var h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 2");
		// nothing binds NationSelect.ActiveNation; its Invoke("BuyNation") is sent by hand
		GameObject.Find("NationSelect").SendMessage("BuyNation");
		// With no gold, the purchase shows the not-enough-gold message, and MiddleBtn dismisses
		// it.
		var s = h.Run("show");
		Assert.Contains(StringTable.notenoughgoldupTech, s);
		Do(h, "tap MiddleBtn");
		PlayerPrefs.SetInt("PayPoints", 25);
		GameObject.Find("NationSelect").SendMessage("BuyNation");
		// With 25 gold, the purchase leaves 5, so unlocking costs 20.
		Assert.Equal(5, PlayerPrefs.GetInt("PayPoints"));
		Assert.True(Profile.isNationActive(NationID.EM_GER));
	}

	[Fact]
	public void J7_SinglePlayerGoesToCampaignsAndOnlineNeedsTheTutorial()
	{
		var h = Boot();
		// Online mode before the tutorial is done opens the fail panel. MiddleBtn closes it and
		// returns to the mode choice.
		var s = Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1", "tap OnlineBtn");
		Assert.Contains("panel fail", s);
		Assert.Contains(StringTable.DoTutorialFirst, s);
		s = Do(h, "tap MiddleBtn");
		Assert.DoesNotContain("panel fail", s);
		Assert.Contains(StringTable.OnlineModeTitle, s);
		s = Do(h, "tap SingleBtn");
		Assert.Contains(StringTable.CampaignTitle, s);
		// Single player sets player 1 as the local player.
		Assert.Equal(PlayerIDType.EM_PLAYER_1, PlayerManager.GetIt().GetLocalPlayer());
	}

	[Fact]
	public void J8_BackReturnsToTheScreenBefore()
	{
		var h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1", "tap SingleBtn");
		Assert.Contains(StringTable.OnlineModeTitle, h.Run("tap Back"));
		Assert.Contains(StringTable.NationTitle, h.Run("tap Back"));
		var s = h.Run("tap Back");
		Assert.Contains(StringTable.ProfileTitle, s);
		Assert.Contains(StringTable.CampaignTitle, Do(h, "tap ProfileBtn 1"));
		Assert.Contains(StringTable.ProfileTitle, Do(h, "tap Back")); // a loaded slot's campaigns go back to the slots
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J9_CampaignSelectShowsNameStarsLockAndPack()
	{
		var h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1");
		// The rank is set before the campaign screen opens. Index 1 is the second campaign, shown
		// after "next".
		PlayerPrefs.SetInt("Profile_1_Campaign_1_Rank", 2);
		var s = Do(h, "tap SingleBtn");
		Assert.Contains(StringTable.GermanyCampaignName[0], s);
		Assert.Contains("[prev] (disabled)", s);
		Assert.DoesNotContain("Lock=Lock", s);
		s = Do(h, "tap next");
		Assert.Contains(StringTable.GermanyCampaignName[1], s);
		Assert.Contains("img_camp_ger_2", s);
		Assert.Contains("Lock=Lock", s);
		// Rank 2 appears as two "Rank=Rank" lines.
		Assert.Equal(2, Count(s, "Rank=Rank"));
		s = Do(h, "tap battle"); // locked: stays here, input free
		Assert.Equal("GameStartScene", s[0]);
		Assert.Contains(StringTable.CampaignTitle, s);
		Assert.False(Ui.InputLocked);
		s = Do(h, "tap CampaignPack 1");
		Assert.Contains(StringTable.GerCampaignPack[0], string.Join("\n", s));
		Assert.Contains(StringTable.GerCampaignPackIntro[0], s);
	}

	[Fact]
	public void EntryType_OpensCampaignOrModeSelectDirectly()
	{
		var h = Boot();
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1");
		// Setting EntryType and reloading the scene opens the campaign select directly, without
		// the start button.
		GameStart.EntryType = GameEnterPoint.EM_CAMPAIGN_SELECT;
		Engine.LoadScene("GameStartScene");
		var s = Do(h, "wait");
		Assert.Contains(StringTable.GermanyCampaignName[0], s);
		Assert.DoesNotContain("[StartBtn]", s);
		GameStart.EntryType = GameEnterPoint.EM_NETMODE_SELECT;
		Engine.LoadScene("GameStartScene");
		s = Do(h, "wait");
		Assert.Contains(StringTable.OnlineModeTitle, s);
		Assert.DoesNotContain(StringTable.CampaignTitle, s);
		// EntryType is static, so it is set back to the start screen for later loads of
		// GameStartScene.
		GameStart.EntryType = GameEnterPoint.EM_GAME_START;
	}
}
