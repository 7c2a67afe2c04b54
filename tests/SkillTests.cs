// Issue 7, the skill panel and the general's window in a battle (J20-J27), on the "Campaign" scene host/
// builds. Each battle is the German first campaign with the tutorial marked done; a tank general (skill
// 124) is recruited and gold and oil are set through the game's own Profile calls, as test data.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Every test starts a new process through Battle, so gold, oil, generals and saved prefs begin
/// alike each time; the tests share one static world and must run one after another.
/// </summary>
public class SkillTests
{
	// the tank deployed on the airport 4,2 and the deploy panel closed; gold and oil as given
	static Commands Battle(int gold = 20, int oil = 5000)
	{
		// release drops generals from an earlier test, so Own() finds the tank recruited below.
		// SkillTexts runs before the boot so the skill traits carry descriptions when J27 reads
		// them.
		var h = Boot(release: true, before: SkillTexts);
		GermanProfile(h);
		// Set after GermanProfile has made the slot-1 profile. The skill tests measure spending
		// from 20 gold: move-again 2 (20 to 18), bomb 5 (20 to 15 to 10), shield 3 (20 to 17).
		Profile.SetPlayerPayPoints(gold);
		Profile.SetPlayerGamePoints(oil);
		// One skill, 124, with skillNum 1 so the saved count matches; J27 expects that count to
		// fall to 0 when the skill is removed.
		Recruit(0, Unit.TypeID.EM_TANK, "GTank1", skillNum: 1, skills: new[] { 124 });
		// Unlike Play.Deployed, only this one unit is placed on 4,2; "wait 70" lets the battle
		// load before the deploy panel is used.
		Do(h, "tap SingleBtn", "tap battle", "wait 70", "tap DeployObject 1", "map 4 2", "tap DeployConfirm", "tap DeployBtn");
		return h;
	}

	// Skill's traits took their texts when the class was first touched, none if an earlier test touched
	// it before the string table was read: given them, as in the game, which reads the table first
	static void SkillTexts()
	{
		if (!StringTable.Inited) StringTable.InitString();
		// Each private static Skill.Traits field of Skill takes its desc from the StringTable
		// field named "TraitsDesc" plus its id, so a trait with id 3 would read TraitsDesc3.
		foreach (var f in typeof(Skill).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
			if (f.GetValue(null) is Skill.Traits t) t.desc = (string)typeof(StringTable).GetField("TraitsDesc" + t.TraitsId).GetValue(null);
	}

	/// <summary>
	/// After release in Battle the only general not under AI control is the tank recruited there.
	/// </summary>
	static General Tank { get { return Own(); } }

	/// <summary>
	/// Null when no line starts with the prefix, which makes the Assert.Contains that uses it fail.
	/// </summary>
	static string Line(List<string> s, string start) { return s.Find(l => l.StartsWith(start)); }

	[Fact]
	public void J20_MoveAgainIsPaidInGoldAndTheUnitMovesOnceMore()
	{
		var h = Battle();
		// Select the tank on 4,2, then move it to 4,0.
		var s = Do(h, "map 4 2", "map 4 0");
		Assert.Contains(" at 4,0 ", Line(s, "unit GTank1"));
		// The move-again button asks first, quoting a cost of 2 gold.
		s = h.Run("tap SkillAgain");
		Assert.Contains(StringTable.ConfirmCoolDown(2, StringTable.ButtonAgain), s);
		// LeftBtn confirms: 20 - 2 = 18 gold, and the remaining uses drop from 3 to 2.
		s = h.Run("tap LeftBtn");
		Assert.Equal(18, Profile.PlayerPayPoints);
		Assert.Equal(2, InGameUI.GetIt().SkillBtnPanel.skill_again.Times);
		Assert.False(UIInputManager.GetIt().GetLock());
		// The confirmed skill lets the tank, now on 4,0, move again, to 4,-2.
		s = h.Run("map 4 -2");
		Assert.Contains(" at 4,-2 ", Line(s, "unit GTank1"));
	}

	[Fact]
	public void J20_TooLittleGoldOffersTheRechargeStoreAndSpendsNothing()
	{
		// 1 gold is below the cost of 2.
		var h = Battle(gold: 1);
		var s = Do(h, "map 4 2", "tap SkillAgain", "tap LeftBtn");
		Assert.Contains(StringTable.failpromote, s);
		Assert.Equal(1, Profile.PlayerPayPoints);
		// The failed buy leaves the uses at 3, just as it leaves the gold at 1.
		Assert.Equal(3, InGameUI.GetIt().SkillBtnPanel.skill_again.Times);
		// LeftBtn on the failure popup is its Recharge button.
		s = h.Run("tap LeftBtn"); // Recharge
		Assert.Contains(StringTable.TitleRecharge, s);
		Assert.Equal(1, Profile.PlayerPayPoints);
	}

	[Fact]
	public void J21_TheBombDestroysASelectedEnemyUnlessShielded()
	{
		var h = Battle();
		// Taken before any bomb, while Clark is still on the map.
		UnitBase clark = Named("Clark");
		// Selecting the enemy on 5,-1 enables the bomb button.
		var s = Do(h, "map 5 -1");
		Assert.Contains(s, l => l.StartsWith("[SkillNuclear]") && !l.Contains("disabled"));
		s = Do(h, "tap SkillNuclear");
		Assert.Contains(StringTable.ConfirmCoolDown(5, StringTable.ButtonNuclear), s);
		// Confirming costs 5 gold (20 to 15); "wait" lets the blast finish before the screen is
		// read.
		s = Do(h, "tap LeftBtn", "wait");
		Assert.Equal(15, Profile.PlayerPayPoints);
		Assert.DoesNotContain(s, l => l.StartsWith("unit ATroop1 Marshall"));
		// Hex keys join x and y with '-', so 5,-1 becomes "5--1".
		Assert.Null(HexAreaManager.AreaDataList["5--1"].Land);
		clark.UnitGeneral.isShield = true; // test data: the enemy tank under a shield
		// The second bomb still costs 5 (15 to 10), but the shielded tank keeps its full 600 HP.
		s = Do(h, "map 2 0", "tap SkillNuclear", "tap LeftBtn", "wait");
		Assert.Equal(10, Profile.PlayerPayPoints);
		Assert.Contains(s, l => l.StartsWith("unit ATank1 Clark EM_PLAYER_2 at 2,0 HP 600/600 L1"));
		Assert.False(UIInputManager.GetIt().GetLock());
	}

	[Fact]
	public void J22_TheShieldKeepsLossesAwayForItsTurnsAndIsNotAskedTwice()
	{
		var h = Battle();
		General tank = Tank;
		// The shield costs 3 gold: 20 - 3 = 17.
		var s = Do(h, "map 4 2", "tap SkillShield", "tap LeftBtn");
		Assert.True(tank.isShield);
		Assert.Equal(17, Profile.PlayerPayPoints);
		// A second tap only reports the shield already up: there is no cost prompt and no gold is
		// spent.
		s = Do(h, "tap SkillShield");
		Assert.Contains(StringTable.shieldExist, s);
		Do(h, "tap MiddleBtn", "map 5 1", "map 5 -1"); // attack Marshall: his answer costs nothing
		Assert.InRange(Named("Marshall").UnitGeneral.CurrentHp, 1, 599);
		// 500 is the level-1 tank's full HP, so the counter-attack took none of it.
		Assert.Equal(500, tank.CurrentHp);
		// TurnOverBtn ends the turn; the two waits let the enemy turn play out.
		Do(h, "tap TurnOverBtn", "wait", "wait"); // the enemy's turn
		Assert.True(tank.isShield);
		Assert.Equal(500, tank.CurrentHp);
		int turns = 1; // gone as turn 3 begins (turn 2 if a turn began earlier in this process: Campaign.NewTurn is static)
		// Ends the turn until the shield drops, at most four more times so a shield that never
		// drops cannot hang the test.
		while (tank.isShield && turns < 5) { Do(h, "tap TurnOverBtn", "wait", "wait"); turns++; }
		Assert.False(tank.isShield);
		Assert.InRange(turns, 2, 3);
		// The shield's end and the turns passed cost no more gold.
		Assert.Equal(17, Profile.PlayerPayPoints);
	}

	[Fact]
	public void J23_AirBoardTakesTheUnitOffAndTheCardDropsItOnAnEmptyLandHex()
	{
		var h = Battle();
		// Boarding takes the tank off the map: it is marked airborne and hex 4,2 is emptied.
		var s = Do(h, "map 4 2", "tap SkillOnBoard", "tap LeftBtn", "wait");
		Assert.DoesNotContain(s, l => l.StartsWith("unit GTank1"));
		Assert.True(Tank.isAirBorne);
		Assert.Null(HexAreaManager.AreaDataList["4-2"].Land);
		// DeployBtn reopens the deploy panel, where the tank's card is marked airborne.
		s = Do(h, "tap DeployBtn");
		Assert.Contains(s, l => l.StartsWith("card " + Tank.name) && l.Contains("airborne"));
		// The drop on -2,6 shows the unit there before it is confirmed, and DeployConfirm is
		// offered.
		s = Do(h, "tap DeployObject 1", "map -2 6", "wait");
		Assert.Contains(" at -2,6 ", Line(s, "unit GTank1"));
		Assert.Contains("[DeployConfirm]", s);
		// Confirming and closing the panel clears the airborne mark; hex "-2-6" then holds the
		// same unit object that Named returns.
		s = Do(h, "tap DeployConfirm", "tap DeployBtn");
		Assert.False(Tank.isAirBorne);
		Assert.Contains(" at -2,6 ", Line(s, "unit GTank1"));
		Assert.Same(Named(Tank.name), HexAreaManager.AreaDataList["-2-6"].Land);
	}

	[Fact]
	public void J24_PromoteRaisesTheGeneralForGoldAndSavesIt()
	{
		var h = Battle(gold: 5);
		General g = Tank;
		// A second tap on the selected tank opens its general's window, which holds PromptBtn.
		var s = Do(h, "map 4 2", "map 4 2", "tap PromptBtn");
		// The cost shown is LevelCost[2], the price of reaching level 2.
		Assert.Contains(StringTable.ConfirmPromote(General.LevelCost[2], g.name, 2), s);
		s = Do(h, "tap LeftBtn");
		Assert.Equal(5 - General.LevelCost[2], Profile.PlayerPayPoints);
		// Promotion also refills CurrentHp to the new Hp.
		Assert.Equal(new[] { 2, 51, 41, 550, 550 }, new[] { g.Level, g.Atk, g.Def, g.Hp, g.CurrentHp });
		string k = "General_" + g.InstId + "_";
		// The same five values, read from the General_<InstId>_ keys, show that the promotion was
		// saved.
		Assert.Equal(new[] { 2, 51, 41, 550, 550 }, new[] { PlayerPrefs.GetInt(k + "Level"), PlayerPrefs.GetInt(k + "Atk"), PlayerPrefs.GetInt(k + "Defence"), PlayerPrefs.GetInt(k + "Hp"), PlayerPrefs.GetInt(k + "CurrentHp") });
		Assert.Contains("Lv2 " + StringTable.RankName[2], s);
		Assert.Contains(StringTable.Attack + ": 51", s);
	}

	[Fact]
	public void J24_TooLittleGoldToPromoteOffersTheRechargeStore()
	{
		var h = Battle(gold: 0);
		// With 0 gold, confirming the promotion fails.
		var s = Do(h, "map 4 2", "map 4 2", "tap PromptBtn", "tap LeftBtn");
		Assert.Contains(StringTable.failpromote, s);
		Assert.Equal(1, Tank.Level);
		// LeftBtn on the failure popup opens the recharge store in place of the general's window.
		s = Do(h, "tap LeftBtn");
		Assert.Contains(StringTable.TitleRecharge, s);
		Assert.DoesNotContain("panel GeneralInfoPanel", s);
		Assert.Equal(0, Profile.PlayerPayPoints);
	}

	[Fact]
	public void J25_SupplyRestoresHpForFiveOilAPoint()
	{
		var h = Battle(oil: 1000);
		// 100 HP below the tank's 500, so supply costs 100 × 5 = 500 oil, and 1000 - 500 = 500
		// remain.
		Tank.CurrentHp = 400; // test data: a worn troop
		var s = Do(h, "map 4 2", "map 4 2", "tap SupplyBtn");
		Assert.Contains(StringTable.ConfirmSupply(500), s);
		s = Do(h, "tap LeftBtn");
		Assert.Contains(StringTable.supplySuccess, s);
		Assert.Equal(500, Profile.ProfileGamePoints);
		Assert.Equal(500, Tank.CurrentHp);
		// The refilled HP is saved as well.
		Assert.Equal(500, PlayerPrefs.GetInt("General_" + Tank.InstId + "_CurrentHp"));
		Assert.Contains("HP500/500", s);
	}

	[Fact]
	public void J25_TooLittleOilForSupplySaysSo()
	{
		var h = Battle(oil: 499);
		// 499 oil is one short of the 500 needed.
		Tank.CurrentHp = 400; // costs 500: refused
		var s = Do(h, "map 4 2", "map 4 2", "tap SupplyBtn", "tap LeftBtn");
		Assert.Contains(StringTable.supplyFail, s);
		// RightBtn closes the failure popup. The troop window also has a Supply button, the second
		// on screen, so it is tapped as "SupplyBtn 2".
		s = Do(h, "tap RightBtn", "tap UnitInfoBtn", "tap SupplyBtn 2", "tap LeftBtn"); // the troop window's Supply: the same
		Assert.Contains(StringTable.supplyFail, s);
		Assert.Equal(499, Profile.ProfileGamePoints);
		Assert.Equal(400, Tank.CurrentHp);
	}

	[Fact]
	public void J26_TheTroopWindowShowsAttackDefenceAndDescription()
	{
		var h = Battle();
		// The expected values are read from the unit table itself, not written out as numbers.
		Unit u = UnitMgr.Units["GTank1"];
		var s = Do(h, "map 4 2", "map 4 2", "tap UnitInfoBtn");
		Assert.Contains("panel TroopInfoPanel", s);
		Assert.Contains(u.name, s);
		// Each line is a label, " +" and a value. Note the pairs: HDef shows DefTank, ADef shows
		// DefAir, SDef shows DefInf.
		Assert.Contains(StringTable.HAttack + " +" + u.HAttack, s);
		Assert.Contains(StringTable.HDef + " +" + u.DefTank, s);
		Assert.Contains(StringTable.SAttack + " +" + u.SAttack, s);
		Assert.Contains(StringTable.ADef + " +" + u.DefAir, s);
		Assert.Contains(StringTable.SDef + " +" + u.DefInf, s);
		Assert.Contains(StringTable.UnitDesc["GTank1"], s);
	}

	[Fact]
	public void J27_TheSkillWindowShowsTheDescriptionAndRemovingSavesIt()
	{
		var h = Battle();
		var s = Do(h, "map 4 2", "map 4 2", "tap Skill");
		Assert.Contains("panel SkillInfoPanel", s);
		// This text is only non-empty if SkillTexts filled the trait descriptions before the boot.
		string desc = Skill.SkillTable[124].GetDesc().Trim();
		Assert.NotEqual("", desc);
		Assert.Contains(s, l => l.Contains(desc));
		// Removing asks first, naming the skill.
		s = Do(h, "tap DeleteBtn");
		Assert.Contains(StringTable.ConfirmRemoveSkill(Skill.SkillTable[124].name), s);
		s = Do(h, "tap LeftBtn");
		// Removal clears the skill, saves the count as 1 - 1 = 0, and takes the skill124 icon off
		// the window.
		Assert.False(Tank.SkillIDs.ContainsKey(124));
		Assert.Equal(0, PlayerPrefs.GetInt("General_" + Tank.InstId + "_SkillNum"));
		Assert.DoesNotContain(s, l => l.Contains("skill124"));
	}
}
