// Issue 12: the game's own test harness, TestManager in the "UnitTest" scene, runs each of its six
// cases from its OnGUI buttons (the host's `gui` command) and the game passes them all.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using Xunit;
using static Play;

public class HarnessTests : IDisposable
{
	static readonly string[] Cases = { "TestGeneral", "TestInGameUI", "UnitTest.TestUnit", "TestHexArea", "TestAI", "TestCombatAdapter" };

	// A new process opened on the test scene: TestManager's InitTestEnv fills the text table (InitString
	// clears it first) and the skill table itself, and Adds to the skill table, so that starts empty.
	static Commands Boot()
	{
		Engine.Reset();
		Skill.SkillTable.Clear();
		// and the deploy cards an earlier battle in this process left in DeployManager's static list
		((System.Collections.IList)typeof(DeployManager).GetField("deployBtns", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		return Commands.Boot("UnitTest");
	}

	// TestInGameUI swaps the static HexAreaManager for its mock for good: later tests get the real one.
	public void Dispose()
	{
		typeof(HexAreaManager).GetField("sm_mgr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new HexAreaManager());
	}

	static int Count(List<string> lines, string s) { return lines.FindAll(l => l.Contains(s)).Count; }

	[Fact]
	public void EveryCaseRunsToTheEndWithoutAnError()
	{
		var h = Boot();
		var s = h.Run("show");
		Assert.Equal("UnitTest", s[0]);
		foreach (var c in Cases) Assert.Contains("[gui] " + c, s);
		var all = new Dictionary<string, List<string>>();
		foreach (var c in Cases)
		{
			s = all[c] = h.Run("gui " + c);
			Assert.Empty(Errors(s));
			Assert.Contains(s, l => l.StartsWith("Warning: SUCCESS:" + c + "{"));
		}
		// every case of the lists that used to stop at the first pass, and the occupied hexes
		var unit = all["UnitTest.TestUnit"];
		Assert.Equal(20, Count(unit, "SUCCESS:UnitTest.TestUnit{Now Selected Object"));
		Assert.Equal(10 + 1, Count(unit, "Attacked and not in Attack Mode again")); // + the AA gun's
		Assert.Equal(4, Count(unit, "can not Attacked"));
		Assert.Equal(1, Count(unit, "SUCCESS:UnitTest.TestUnit{TestDeploy"));
		Assert.Equal(44, Count(all["TestHexArea"], "LOG:TestHexArea{Pos(0, 0),")); // each unit on every hex
		Assert.Equal(Count(all["TestHexArea"], "LOG:TestHexArea{Pos("), Count(all["TestHexArea"], "SUCCESS:TestHexArea{Find Enemy Around"));
		Assert.Equal(30, Count(all["TestAI"], "SUCCESS:TestAI{CanMove!"));
		Assert.Equal(1, Count(all["TestInGameUI"], "Mock Run HexAreaManager:ShowDeploy"));
	}

	[Fact]
	public void AFaultOfTheGameShowsAsAnError()
	{
		var h = Boot();
		Skill.SkillTable.Clear(); // as if Skill.Init had never run
		var s = h.Run("gui TestGeneral");
		Assert.Contains(s, l => l.StartsWith("Error: ERROR:TestGeneral{TestSetSkill: can not find skill"));
	}
}
