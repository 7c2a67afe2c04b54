// The helpers the test classes share: a new process booted on a scene, host commands run in a row, a
// fresh German profile, generals recruited as test data, the first campaign's battle, units found by
// name, and the text table and rules read as TestManager.InitTestEnv reads them.
using System.Collections.Generic;
using StandIn;

public static class Play
{
	// A new process: engine reset, the tables GameInit fills emptied (a second Add throws), first launch,
	// then `scene` booted on `prefs` and, with `settle`, run until it is still. As in a new process the
	// tutorial switch is on and no gold is read yet; resetFlags puts music and sound back on; before runs
	// just ahead of the boot (more test data); takeLog drops the start-up log; release drops the generals
	// of an earlier test in this process.
	public static Commands Boot(string scene = "GameStartScene", string prefs = null, bool settle = true,
		bool release = false, bool resetFlags = false, System.Action before = null, bool takeLog = false)
	{
		Engine.Reset();
		Skill.SkillTable.Clear();
		General.GeneralByMoney.Clear();
		GameStart.EntryType = GameEnterPoint.EM_GAME_START;
		if (resetFlags) rgGameRunTimeData.MusicMute = rgGameRunTimeData.SfxMute = false;
		rgGameRunTimeData.TutorialOnOff = true;
		Profile.PlayerPayPoints = 0;
		if (before != null) before();
		var h = Commands.Boot(scene, prefs);
		if (settle) Commands.Settle(60);
		if (takeLog) Engine.TakeLog();
		if (release) GeneralMgr.GetIt().ReleaseGeneral();
		return h;
	}

	// Runs the commands in order; the screen after the last one.
	public static List<string> Do(Commands h, params string[] cmds)
	{
		List<string> r = null;
		foreach (var c in cmds) r = h.Run(c);
		return r;
	}

	// From the title: a German profile made in slot 1, with the tutorial marked done; at the single/online choice.
	public static void GermanProfile(Commands h)
	{
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1");
		Profile.TutorialOnce();
	}

	// a general of the player's own with its troop, as the store's recruit and troop purchase leave it;
	// skillNum is the general's skill count (General.MinHp if not given)
	public static General Recruit(int name, Unit.TypeID type, string troop, int? skillNum = null, int[] skills = null)
	{
		var g = General.Clone(new General(name, StringTable.GerGeneralName[name], skillNum ?? General.MinHp, skills ?? new int[0], 0, 1000, 50, 40,
			NationID.EM_GER, type, string.Empty, false, "img_German_NPC1"));
		g.AIControl = false;
		g.PlayerType = PlayerControl.LOCAL_PLAYER;
		g.Troop = troop;
		g.CurrentHp = g.Hp;
		GeneralMgr.GetIt().SaveNewGeneral(g);
		return g;
	}

	// The player's own general (the first not under AI control), or null.
	public static General Own() { foreach (var g in GeneralMgr.GetIt().GetGeneralList().Values) if (!g.AIControl) return g; return null; }

	// a fresh German profile, tutorial done, an APC and a cannon general; campaign select -> the first campaign
	public static Commands Battle(bool recruit = true, string prefs = null, bool resetFlags = false)
	{
		var h = Boot(prefs: prefs, release: true, resetFlags: resetFlags);
		GermanProfile(h);
		if (recruit)
		{
			Recruit(0, Unit.TypeID.EM_APC, "GPanzer1");
			Recruit(1, Unit.TypeID.EM_CANNON, "GCannon1");
		}
		Do(h, "tap SingleBtn", "tap battle");
		return h;
	}

	// the battle begun: APC on the airport 4,2, cannon on 4,-6, deploy panel closed
	public static Commands Deployed(string prefs = null, bool resetFlags = false)
	{
		var h = Battle(prefs: prefs, resetFlags: resetFlags);
		Do(h, "wait 70", "tap DeployObject 1", "map 4 2", "tap DeployConfirm", "tap DeployObject 1", "map 4 -6", "tap DeployConfirm", "tap DeployBtn");
		return h;
	}

	// the unit (either side) whose general has the name, or null
	public static UnitBase Named(string name)
	{
		foreach (var p in new[] { PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2 })
			foreach (var u in UnitManager.GetIt().GetPlayerUnitList(p))
				if (u.UnitGeneral.name == name) return u;
		return null;
	}

	// What TestManager.InitTestEnv does, on a fresh engine (Skill.Init adds to a static table); players: the
	// player table too.
	public static void InitTestEnv(bool players = true)
	{
		Engine.Reset();
		Skill.SkillTable.Clear();
		if (!StringTable.Inited) StringTable.InitString();
		Skill.Init();
		UnitMgr.Init();
		if (players) PlayerManager.Initial();
	}

	public static List<string> Errors(List<string> log) { return log.FindAll(l => l.Contains("ERROR:") || l.StartsWith("Error")); }
}
