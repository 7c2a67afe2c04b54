// Issue 6, the battle jobs J10, J13-J19, J28 on the "Campaign" scene host/ builds, and the AI and flag slips.
// Each battle is the German first campaign ("tutorial") entered from campaign select, with the tutorial
// marked done and two generals recruited through the game's own calls as test data, so the tutorial
// overlay and its preset units stay out.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test drives a battle through the host's text commands ("show", "wait", "tap", "map") and
/// checks both the printed lines and the game's static managers. The SkillAction, HexBasePoint, AI
/// and AreaObject tests instead call game classes directly on objects they build themselves.
/// </summary>
public class BattleTests
{
	// the hexes `show` lists as marked with the sprite (deploy or move hexes)
	static SortedSet<string> Marks(List<string> s, string sprite)
	{
		// The output line is split on "; ", and the part that starts with the sprite name and ": "
		// lists hex keys separated by spaces. For example, "img_move_hex: 3,-5 4,-4" yields
		// {"3,-5", "4,-4"}. The set sorts and removes duplicates, so comparing it with a literal
		// set ignores order, and it stays empty when no part matches.
		var r = new SortedSet<string>();
		foreach (var l in s)
			foreach (var part in l.Split("; "))
				if (part.StartsWith(sprite + ": ")) r.UnionWith(part.Substring(sprite.Length + 2).Split(' '));
		return r;
	}

	static UnitBase UnitAt(int x, int y)
	{
		// Only players 1 and 2 are searched. The first unit on the hex is returned, and null means
		// the hex is empty, which the destruction test relies on.
		foreach (var p in new[] { PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2 })
			foreach (var u in UnitManager.GetIt().GetPlayerUnitList(p))
				if (u.UnitGeneral.Position.HexPos.x == x && u.UnitGeneral.Position.HexPos.y == y) return u;
		return null;
	}

	[Fact]
	public void J10_CampaignSelectLoadsTheMapAndOpensDeploy()
	{
		var h = Battle();
		// The first line of "show" is the name of the current scene.
		var s = h.Run("show");
		Assert.Equal("Campaign", s[0]);
		s = h.Run("wait 70");
		// When no line ends in "%", the loading bar is gone.
		Assert.DoesNotContain(s, l => l.EndsWith("%"));
		Assert.False(Ui.InputLocked);
		Assert.Equal("Tutorial", Campaign.GetIt().CampaignName);
		Assert.Contains("base EM_FORTRESS at 4,-8 owner EM_PLAYER_1 EM_GER", s);
		Assert.Contains("base EM_FORTRESS at -2,8 owner EM_PLAYER_2 EM_ALI", s);
		Assert.Contains("base EM_STRONGHOLD at 0,0 owner EM_PLAYER_NONE EM_NONE", s);
		Assert.Contains("unit ATank1 Clark EM_PLAYER_2 at 2,0 HP 600/600 L1", s);
		Assert.DoesNotContain(s, l => l.StartsWith("unit") && l.Contains("EM_PLAYER_1")); // the tutorial's own units stay out
		Assert.Contains("panel DeployBtnPanel", s);
		// The two cards are the two generals recruited as test data.
		Assert.Equal(2, s.FindAll(l => l.StartsWith("card ")).Count);
	}
	[Fact]
	public void J13_DeployPlacesConfirmsOrCancelsAndClosingBegins()
	{
		var h = Battle();
		Do(h, "wait 70");
		var s = h.Run("tap DeployObject 1");
		Assert.Contains("DeployObject on", s);
		// These are the hexes card 1 may be placed on.
		Assert.Equal(new SortedSet<string> { "2,-8", "3,-7", "4,-6", "4,-8", "4,2", "5,-7" }, Marks(s, "img_deploy_hex"));
		s = h.Run("map 0 0"); // not a deploy point: nothing placed
		Assert.DoesNotContain(s, l => l.StartsWith("unit GPanzer1"));
		// The card is picked again before the map tap that places it.
		Do(h, "tap DeployObject 1");
		s = h.Run("map 4 2");
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1") && l.Contains(" at 4,2 "));
		// A placed card stays listed, marked "placed", until it is confirmed or cancelled.
		Assert.Contains(s, l => l.StartsWith("card ") && l.EndsWith(" placed"));
		Assert.Contains("[DeployConfirm]", s);
		// Cancelling removes both the unit and the confirm button.
		s = h.Run("tap DeployCancel");
		Assert.DoesNotContain(s, l => l.StartsWith("unit GPanzer1"));
		Assert.DoesNotContain("[DeployConfirm]", s);
		s = Do(h, "map 4 2", "tap DeployConfirm");
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1") && l.Contains(" at 4,2 "));
		// Confirming uses up the card, so one card is left.
		Assert.Single(s.FindAll(l => l.StartsWith("card ")));
		// The campaign does not begin while the opening deploy is still open.
		Assert.False(Campaign.GetIt().IsCampaign());
		s = Do(h, "tap BuildBtn", "tap Back", "tap rechargeOil", "tap Back"); // the stores in the opening deploy: back to the deploy as it was
		Assert.Contains("panel DeployBtnPanel", s);
		Assert.Single(s.FindAll(l => l.StartsWith("card ")));
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1") && l.Contains(" at 4,2 "));
		Assert.False(Campaign.GetIt().IsCampaign());
		// Because only one card is left, it is number 1 again. DeployBtn then closes the deploy.
		s = Do(h, "tap DeployObject 1", "map 4 -6", "tap DeployConfirm", "tap DeployBtn");
		Assert.Contains(s, l => l.StartsWith("unit GCannon1") && l.Contains(" at 4,-6 "));
		Assert.DoesNotContain("panel DeployBtnPanel", s);
		Assert.True(Campaign.GetIt().IsCampaign());
		// Both deployed units are counted, and the count is also saved in slot 1's prefs.
		Assert.Equal(2, DeployManager.SurviveUnitCount);
		Assert.Equal(2, PlayerPrefs.GetInt("Profile_1_DeployNum"));
	}

	[Fact]
	public void J14_SelectShowsRangeAndTargetsAndASecondTapTheGeneral()
	{
		var h = Deployed();
		// The cannon's six move hexes are the hexes next to 4,-6, each offset by (±1,±1) or (0,±2)
		// in this layout, so the cannon moves one step.
		var s = h.Run("map 4 -6");
		Assert.Contains(s, l => l.StartsWith("unit GCannon1") && l.EndsWith(" selected"));
		Assert.Equal(new SortedSet<string> { "3,-5", "3,-7", "4,-4", "4,-8", "5,-5", "5,-7" }, Marks(s, "img_move_hex"));
		// Both enemy units are tagged "target", meaning they are within the cannon's attack reach
		// from 4,-6.
		Assert.Contains("unit ATroop1 Marshall EM_PLAYER_2 at 5,-1 HP 600/600 L1 target", s);
		Assert.Contains("unit ATank1 Clark EM_PLAYER_2 at 2,0 HP 600/600 L1 target", s);
		Assert.Contains("panel SkillBtnPanel", s);
		Assert.Contains("Lv1  500/500", s); // the avatar
		// Tapping the unit that is already selected opens the general's info and hides the skill
		// buttons.
		s = h.Run("map 4 -6");
		Assert.Contains("panel GeneralInfoPanel", s);
		Assert.DoesNotContain("panel SkillBtnPanel", s);
		s = Do(h, "tap CloseBtn", "map 0 -4", "map 5 -1"); // a hex out of range drops the selection; an enemy unit: its position only
		Assert.Contains(s, l => l.StartsWith("unit ATroop1 Marshall") && l.EndsWith(" selected"));
		// Selecting an enemy marks only its own hex and no move range.
		Assert.Equal(new SortedSet<string> { "5,-1" }, Marks(s, "img_move_hex"));
	}

	[Fact]
	public void J15_MoveWithinRangeAndCaptureABase()
	{
		var h = Deployed();
		var s = Do(h, "map 4 2", "map -4 0"); // out of range: the selection is dropped
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1") && l.Contains(" at 4,2 ") && !l.Contains("selected"));
		// 0,0 is the stronghold that no player owns, so moving onto it captures it.
		s = Do(h, "map 4 2", "map 0 0");
		Assert.Contains(s, l => l.StartsWith("unit GPanzer1") && l.Contains(" at 0,0 "));
		Assert.Contains("base EM_STRONGHOLD at 0,0 owner EM_PLAYER_1 EM_GER", s);
		// AreaDataList keys a hex as "x-y", so 0,0 is "0-0".
		Assert.Equal(PlayerIDType.EM_PLAYER_1, ((HexBasePoint)HexAreaManager.AreaDataList["0-0"]).CurrentPlayer);
		// The hex the unit left no longer holds it.
		Assert.Null(HexAreaManager.AreaDataList["4-2"].Land);
		Assert.False(UIInputManager.GetIt().GetLock());
	}

	[Fact]
	public void J16_AttackDamagesTheDefenderWhoAnswersAndGivesExperience()
	{
		var h = Deployed();
		// References are taken before the fight so that HP and experience can be read afterwards.
		UnitBase apc = UnitAt(4, 2), marshall = Named("Marshall");
		Do(h, "map 4 2", "map 5 1"); // next to Marshall: the APC may still attack
		// Tapping an enemy while the APC is selected makes it attack.
		var s = h.Run("map 5 -1");
		// Using ranges that exclude 0 and full HP shows that both sides were hit and neither was
		// destroyed (600 and 500 are full HP).
		Assert.InRange(marshall.UnitGeneral.CurrentHp, 1, 599);
		Assert.InRange(apc.UnitGeneral.CurrentHp, 1, 499); // the infantry answered
		Assert.True(apc.UnitGeneral.Exp >= 1);
		// The printed HP matches the stored HP.
		Assert.Contains("unit ATroop1 Marshall EM_PLAYER_2 at 5,-1 HP " + marshall.UnitGeneral.CurrentHp + "/600 L1", s);
		Assert.False(UIInputManager.GetIt().GetLock());
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J16_AUnitAtZeroIsDestroyed()
	{
		var h = Deployed();
		UnitBase clark = Named("Clark");
		// The id is kept because the general is removed once the unit dies.
		string inst = clark.UnitGeneral.InstId;
		clark.UnitGeneral.CurrentHp = 1; // test data: a worn-out tank
		// The cannon attacks the tank at 2,0, which J14 shows is one of its targets.
		var s = Do(h, "map 4 -6", "map 2 0");
		// The destroyed unit is gone from the display, the unit lists, its hex and the general
		// registry.
		Assert.DoesNotContain(s, l => l.StartsWith("unit ATank1"));
		Assert.Null(UnitAt(2, 0));
		Assert.Null(HexAreaManager.AreaDataList["2-0"].Land);
		Assert.Null(GeneralMgr.GetIt().FindGeneral(inst));
		Assert.False(UIInputManager.GetIt().GetLock());
	}

	[Fact]
	public void J17_J18_EndTurnTheAIAnswersAndTheTurnComesBack()
	{
		var h = Deployed();
		var before = new Dictionary<string, string>();
		// Each enemy's hex and HP are recorded by name, so a later difference shows that the AI
		// acted.
		foreach (var u in UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_2)) before[u.UnitGeneral.name] = u.UnitGeneral.Position.HexPos.Key() + " " + u.UnitGeneral.CurrentHp;
		// Tapping through Ui directly, instead of the host, lets the loop below step one frame at
		// a time.
		Assert.True(Ui.Tap(Ui.Controls("TurnOverBtn")[0]));
		Assert.True(Ui.InputLocked);
		Assert.Equal(PlayerIDType.EM_PLAYER_2, PlayerManager.GetIt().GetCurrentPlayer());
		// One frame is enough for the enemy turn banner.
		Engine.Frame();
		Assert.Contains(StringTable.EnemyTurn, Engine.Show()); // the banner
		float bar = 0;
		bool between = false;
		// The loop runs at most 600 frames, or until player 1 has the turn again. It records
		// whether the AI bar was ever seen strictly between 0 and 1, and its highest value.
		for (int i = 0; i < 600 && PlayerManager.GetIt().GetCurrentPlayer() != PlayerIDType.EM_PLAYER_1; i++)
		{
			Engine.Frame();
			between |= AIProcessBar.process > 0f && AIProcessBar.process < 1f;
			bar = Mathf.Max(bar, AIProcessBar.process);
		}
		Assert.True(between && bar >= 1f); // the bar climbs as the AI's units act and is full when all are done
		var s = h.Run("wait");
		Assert.DoesNotContain(s, l => l.EndsWith("%")); // no AI bar in the player's turn
		Assert.Contains(string.Format(StringTable.PlayerTurn, 1), s);
		// The campaign still reports turn 1 after the AI's turn.
		Assert.Equal(1, Campaign.GetIt().CurrentTurn);
		Assert.Equal(PlayerIDType.EM_PLAYER_1, PlayerManager.GetIt().GetCurrentPlayer());
		Assert.False(Ui.InputLocked);
		bool acted = false;
		foreach (var u in UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_2))
			acted |= before[u.UnitGeneral.name] != u.UnitGeneral.Position.HexPos.Key() + " " + u.UnitGeneral.CurrentHp;
		// An attack on the player also counts as the AI acting: a player unit below its full 500
		// HP.
		foreach (var u in UnitManager.GetIt().GetPlayerUnitList(PlayerIDType.EM_PLAYER_1)) acted |= u.UnitGeneral.CurrentHp < 500;
		Assert.True(acted);
		// No player unit is still marked "done" after the turn comes back.
		Assert.DoesNotContain(s, l => l.StartsWith("unit G") && l.EndsWith(" done"));
	}

	[Fact]
	public void J19_HoldingEveryBaseWinsAndTheAwardIsAdded()
	{
		var h = Deployed();
		// The APC takes the stronghold at 0,0 and the turn ends. It then moves to -2,6 and the
		// turn ends again. Next it takes -2,8, which is the last enemy fortress.
		Do(h, "map 4 2", "map 0 0", "tap TurnOverBtn", "map 0 0", "map -2 6", "tap TurnOverBtn");
		var s = Do(h, "map -2 6", "map -2 8");
		Assert.Contains("base EM_FORTRESS at -2,8 owner EM_PLAYER_1 EM_GER", s);
		Assert.Contains("panel AwardPopWindow", s);
		Assert.Contains(StringTable.PerfectVictoryText, s);
		Assert.Contains("+5000", s); // oil (shown in OilNum)
		Assert.Contains("+3", s);    // gold
		// A perfect victory stores rank 3 for campaign 0 and unlocks the next German campaign.
		Assert.Equal(3, Profile.GetCampaignRank(0));
		Assert.False(Profile.IsCampaignLock(CampaignInfo.GetCampaignId(NationID.EM_GER, 1)));
		// The points are read while the award window is open. After okBtn they must rise by
		// exactly the award, and the oil must also reach slot 1's saved prefs.
		int oil = Profile.ProfileGamePoints, gold = Profile.PlayerPayPoints;
		s = Do(h, "tap okBtn", "wait");
		Assert.Equal("GameStartScene", s[0]);
		Assert.Contains(StringTable.CampaignTitle, s);
		Assert.Equal(oil + 5000, Profile.ProfileGamePoints);
		Assert.Equal(gold + 3, Profile.PlayerPayPoints);
		Assert.Equal(oil + 5000, PlayerPrefs.GetInt("Profile_1_GamePoint"));
	}

	[Fact]
	public void J19_NoUnitLeftLosesWithNoReward()
	{
		// Without recruited generals there are no cards. Closing the deploy with no unit on the
		// map loses at once.
		var h = Battle(recruit: false);
		var s = Do(h, "wait 70", "tap DeployBtn");
		Assert.Contains("panel AwardPopWindow", s);
		Assert.Contains(StringTable.CampaignFailText, s);
		// Both rewards, oil and gold, are shown as "+0".
		Assert.Equal(2, s.FindAll(l => l == "+0").Count);
		Assert.False(Campaign.GetIt().IsCampaign());
		s = Do(h, "tap okBtn", "wait");
		Assert.Equal("GameStartScene", s[0]);
		// A loss keeps rank 0 and leaves the next campaign locked.
		Assert.Equal(0, Profile.GetCampaignRank(0));
		Assert.True(Profile.IsCampaignLock(CampaignInfo.GetCampaignId(NationID.EM_GER, 1)));
	}

	[Fact]
	public void J28_ExperiencePastTheLevelGivesTheLevelUpReward()
	{
		var h = Deployed();
		General cannon = UnitAt(4, -6).UnitGeneral;
		// The attack adds at least one experience point, as J16 shows, which lifts the cannon to
		// level 2.
		cannon.Exp = General.LevelExps[1] - 1; // test data: one point short of level 2
		int oil = Profile.ProfileGamePoints;
		var s = Do(h, "map 4 -6", "map 5 -1");
		// Level 2 gives these stats.
		Assert.Equal(2, cannon.Level);
		Assert.Equal(51, cannon.Atk);
		Assert.Equal(550, cannon.Hp);
		Assert.Contains("panel LevelUpWindow", s);
		Assert.Contains(StringTable.LevelUpMessage(cannon.name), s);
		// The level-up reward of 500 oil is shown and added to the profile.
		Assert.Contains("+500", s);
		Assert.Equal(oil + 500, Profile.ProfileGamePoints);
		// MiddleBtn closes the level-up window.
		s = h.Run("tap MiddleBtn");
		Assert.DoesNotContain("panel LevelUpWindow", s);
	}

	// a general of the troop with the given Atk, Def and skills (test data)
	static General Of(string troop, int atk = 0, int def = 0, params int[] skills)
	{
		// Each given skill id is stored with the skill that Skill.Find returns for it.
		var g = new General { Troop = troop, Atk = atk, Def = def };
		foreach (int id in skills) g.SkillIDs.Add(id, Skill.Find(id));
		return g;
	}

	[Fact]
	public void SkillAction_DefenceIsTheDefendersAndTraitsAddToTheUnit()
	{
		InitTestEnv();
		float defence = 0;
		SkillAction.SkillEffectDefence(Of("GTank1", def: 40), Of("GPanzer1"), ref defence);
		// The expected value is the tank's ground defence, 2, plus the general's Def of 40.
		Assert.Equal(2 + 40, defence); // the tank's own ground defence, not the APC's 1
		int h = 3, s = 3, gd = 2, ad = 7, id = 1;
		// The tank general carries skill 111, whose trait raises the first two values by one each:
		// 3 becomes 4.
		SkillAction.AttackDefencePower(ref h, ref s, ref gd, ref ad, ref id, Of("GTank1", skills: 111)); // trait 2001: +1, +1
		Assert.Equal(new[] { 4, 4 }, new[] { h, s });
		// an APC's hit on a bomber meets the bomber's infantry defence (20), as APC and infantry do elsewhere
		General apc = Of("GPanzer1", atk: 50), bomber = Of("GBomber1"), twin = Of("GBomber1");
		// twin is an identical bomber. RecvDamage on it, with the APC's attack of 1 + 50 against a
		// defence of 20, must lose the same HP as the bomber did in SkillEffect.
		bomber.Hp = twin.Hp = bomber.CurrentHp = twin.CurrentHp = 600;
		int atkLost = 0, defLost = 0;
		SkillAction.SkillEffect(apc, bomber, ref atkLost, ref defLost, false);
		Assert.Equal(twin.RecvDamage(ref apc, 1 + 50, 20), defLost); // the same frame: the same roll
	}

	[Fact]
	public void HexBasePoint_ACapturedBasesPointsDeployForTheCaptor()
	{
		InitTestEnv();
		// The fort is owned and held by player 1, and the deploy point attached to it allows both
		// air and land deploys.
		var fort = new HexBasePoint { Player = PlayerIDType.EM_PLAYER_1, CurrentPlayer = PlayerIDType.EM_PLAYER_1 };
		var point = new HexDeployPoint { canAirDeploy = true, canLandDeploy = true };
		point.HexPos.x = 1;
		fort.AddBaseAttachArea(point);
		// A player 2 general entering the fort captures it. The attached point then deploys for
		// player 2 only.
		fort.UpdateArea(new General { player = PlayerIDType.EM_PLAYER_2, country = NationID.EM_ALI });
		Assert.True(point.AirDeploy(PlayerIDType.EM_PLAYER_2) && point.LandDeploy(PlayerIDType.EM_PLAYER_2));
		Assert.False(point.AirDeploy(PlayerIDType.EM_PLAYER_1) || point.LandDeploy(PlayerIDType.EM_PLAYER_1));
	}

	[Fact]
	public void ASecondNetworkedCombatOfAUnitStartsUnfinished()
	{
		var h = Deployed();
		UnitBase apc = UnitAt(4, 2), marshall = Named("Marshall");
		// The first networked attack on Marshall begins.
		AttackCombatAdapter first = apc.gameObject.AddComponent<AttackCombatAdapterNet>();
		first.Initialize(marshall);
		// Removing the attacker's and the defender's adapters ends the first combat, so CombatOver
		// is true.
		Object.Destroy(first); // the first combat over
		Object.Destroy(marshall.GetComponent<DefCombatAdapter>());
		Assert.True(apc.CombatOver);
		// A second adapter on the same unit must start with its combat not over.
		apc.gameObject.AddComponent<AttackCombatAdapterNet>().Initialize(marshall);
		Assert.False(apc.CombatOver);
	}

	[Fact]
	public void AI_FindWeakEnemyPrefersTheWeakerEnemy()
	{
		Boot(release: true);
		General self = new General { Atk = 50, CurrentHp = 500, Troop = "GTank1" };
		var strong = new GameObject().AddComponent<UnitBase>();
		strong.UnitGeneral = new General { Atk = 60, CurrentHp = 600 };
		var weak = new GameObject().AddComponent<UnitBase>();
		weak.UnitGeneral = new General { Atk = 40, CurrentHp = 100 };
		// The weak enemy is picked in both list orders, so the choice does not depend on list
		// position.
		Assert.Same(weak, AI.FindWeakEnemy(self, new List<UnitBase> { strong, weak }));
		Assert.Same(weak, AI.FindWeakEnemy(self, new List<UnitBase> { weak, strong }));
	}

	[Fact]
	public void AreaObject_AFlagWhoseOwnerIsGoneIsHidden()
	{
		Engine.Reset();
		var area = new GameObject("StrongPoint").AddComponent<AreaObject>();
		// The flag sprite sits on the same GameObject as the AreaObject.
		var flag = area.gameObject.AddComponent<exSprite>();
		area.data = new HexBasePoint { Nation = NationID.EM_GER, CurrentNation = NationID.EM_GER };
		area.SetNation(NationID.EM_GER);
		Assert.True(flag.enabled);
		// The German nation gives the German strongpoint icon.
		Assert.Equal("img_ger_sp_icon", Ui.SpriteName(flag));
		area.SetNation(NationID.EM_NONE); // a base the map gives to Germany, now held by no one
		Assert.False(flag.enabled);
	}
}
