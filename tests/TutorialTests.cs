// Issue 10, the tutorial battle (J33): a fresh German profile's first campaign runs TutorialFSM on the
// FSM table src/Resources/TutorialFSM.fsm.txt; each step's message, OK, then the arrow and the input
// filter on the step's target, and the action moves on. The whole run, and the skip.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

public class TutorialTests
{
	// a fresh profile, Germany, single player, the first campaign (the tutorial map), loaded
	static Commands Tutorial()
	{
		var h = Boot(release: true);
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1", "tap SingleBtn", "tap battle", "wait 70");
		return h;
	}

	// the player's moves, step by step: OK on each message, then the control or hex the arrow points at
	// (`arrow`: the store control it points at, whatever the store lists)
	const string Steps =
		"tap ConfirmNext;tap ConfirmNext;tap DeployBtn;" + // welcome, close the deploy panel
		"tap ConfirmNext;tap BuildBtn;tap ConfirmNext;arrow;tap ConfirmNext;tap LeftBtn;tap ConfirmNext;tap MiddleBtn;" + // a tank general
		"tap ConfirmNext;arrow;tap ConfirmNext;tap LeftBtn;tap ConfirmNext;tap MiddleBtn;tap ConfirmNext;tap Back;" + // his tank
		"tap ConfirmNext;tap DeployBtn;tap ConfirmNext;tap DeployObject 1;tap ConfirmNext;map 5 -7;tap ConfirmNext;tap DeployConfirm;tap ConfirmNext;tap DeployBtn;" +
		"tap ConfirmNext;map 5 -7;tap ConfirmNext;map 5 -3;tap ConfirmNext;map 5 -1;wait;" + // move, attack
		"tap ConfirmNext;tap ConfirmNext;map 3 -5;tap ConfirmNext;map 2 0;wait;" + // the cannon
		"tap ConfirmNext;tap BuildBtn;tap ConfirmNext;arrow;tap ConfirmNext;tap LeftBtn;tap ConfirmNext;tap MiddleBtn;" + // a bomber general
		"tap ConfirmNext;arrow;tap ConfirmNext;tap LeftBtn;tap ConfirmNext;tap MiddleBtn;tap ConfirmNext;tap Back;" +
		"tap ConfirmNext;tap DeployBtn;tap ConfirmNext;tap DeployObject 1;tap ConfirmNext;map 4 2;tap ConfirmNext;tap DeployConfirm;tap ConfirmNext;tap DeployBtn;" +
		"tap ConfirmNext;tap ConfirmNext;map 2 -6;map 2 -6;tap ConfirmNext;tap ConfirmNext;" + // the APC's general
		"tap ConfirmNext;tap Skill;tap ConfirmNext;tap DeleteBtn;tap ConfirmNext;tap LeftBtn;" + // remove a skill
		"tap ConfirmNext;tap Slot;tap ConfirmNext;arrow;tap ConfirmNext;tap LeftBtn;tap ConfirmNext;tap MiddleBtn;" + // buy one
		"tap ConfirmNext;tap ConfirmNext;map 5 -3;tap ConfirmNext;tap SkillAgain;tap ConfirmNext;tap LeftBtn;wait;" +
		"tap ConfirmNext;map 5 -1;tap ConfirmNext;tap SkillNuclear;tap ConfirmNext;tap LeftBtn;wait;" +
		"tap ConfirmNext;map 1 -7;tap ConfirmNext;tap SkillOnBoard;tap ConfirmNext;tap LeftBtn;wait;" +
		"tap ConfirmNext;tap DeployBtn;tap ConfirmNext;tap DeployObject 1;tap ConfirmNext;map -2 6;wait;tap ConfirmNext;tap DeployConfirm;tap ConfirmNext;tap DeployBtn;" +
		"tap ConfirmNext;tap ConfirmNext;tap ConfirmNext;tap ConfirmNext;tap AwardReportBtn;tap ConfirmNext;tap CloseAwardReportBtn;tap ConfirmNext";

	static string Fsm(List<string> s) { return s.Find(l => l.StartsWith("fsm TutorialFSM: ")); }

	[Fact]
	public void J33_TheTutorialRunsStepByStepToItsEndAndMarksTheProfile()
	{
		var h = Tutorial();
		Assert.Equal(3000, Profile.ProfileGamePoints); // the opening oil award
		int gold = Profile.PlayerPayPoints;
		var seen = new List<string>();
		bool checkedFilter = false, checkedHex = false, checkedStore = false;
		List<string> s = null;
		foreach (var cmd in ("show;" + Steps).Split(';'))
		{
			if (cmd == "arrow" && !checkedStore) // a wrong store tap is held and the step waits
			{
				checkedStore = true;
				int rolls = GeneralMgr.GetIt().RefreshTimes;
				var r = h.Run(s.Contains("arrow -> puchase") ? "tap puchase 2" : "tap puchase");
				Assert.Equal(Fsm(s), Fsm(r));
				Assert.DoesNotContain("panel ConfirmPanel", r);
				h.Run("tap RandomGeneralBtn");
				Assert.Equal(rolls, GeneralMgr.GetIt().RefreshTimes);
			}
			s = h.Run(cmd == "arrow" ? "tap " + s.Find(l => l.StartsWith("arrow -> ")).Substring(9) : cmd);
			Assert.DoesNotContain(s, l => l.StartsWith("Error") || l.StartsWith("Warning: no active control") || l.StartsWith("Warning: tap ignored"));
			int i = s.IndexOf("panel Dialog");
			if (i >= 0 && (seen.Count == 0 || seen[seen.Count - 1] != s[i + 2])) seen.Add(s[i + 2]); // after the NPC avatar
			if (!checkedFilter && s.Contains("arrow -> DeployBtn")) // only the control pointed at answers
			{
				checkedFilter = true;
				Assert.Equal(Fsm(s), Fsm(h.Run("tap BuildBtn")));
				Assert.DoesNotContain("Generals", h.Run("show"));
			}
			if (!checkedHex && s.Contains("arrow -> hex 5,-7")) // and on the map only the hex pointed at
			{
				checkedHex = true;
				Assert.DoesNotContain(h.Run("map 3 -7"), l => l.StartsWith("unit GTank1"));
			}
		}
		Assert.True(checkedFilter && checkedHex && checkedStore);
		var keys = new[] { "InitGer", "InitCloseDeploy", "Recruit", "PurchaseGeneral", "PurchaseTank", "PurGeneralDone", "DeployTank",
			"DeploySelectTank", "TankDeployed", "CloseDeployTank", "MoveTank", "TankAttack", "AttackFinish", "SelectCannon", "CannonAttack",
			"RecruitAirForce", "PurAirGeneralDone", "DeployBomber", "DeploySelectBomber", "TankDeployed", "CloseDeployBomber", "Award",
			"SelectPanzer", "PopInfoStep1", "PopInfoStep2", "RemoveSkill", "PurchaseSkill", "LastAward", "UseSkillAgain", "UseSkillNuclear",
			"UseSkillAirBorne", "AirBorne", "Shield", "HowToWin", "ShowWarReport", "EndMessage" };
		Assert.Equal(System.Array.ConvertAll(keys, k => StringTable.TutorialStepMsg[k]), seen.ToArray());

		var end = h.Run("show");
		Assert.Equal("fsm TutorialFSM: End", Fsm(end));
		Assert.DoesNotContain("panel Dialog", end);
		Assert.False(UIInputKey.GetFilterMode());
		Assert.True(Profile.isTutorialOnce());
		Assert.Equal(1, PlayerPrefs.GetInt("Profile_1TutorialOnce"));
		Assert.Equal(3000 - 1000 - 280 - 1000 - 500, Profile.ProfileGamePoints); // two generals, a tank, a bomber
		Assert.Equal(gold + 10 - 10 + 10 - 2 - 5 - 3, Profile.PlayerPayPoints);  // gold awards less a skill and three skill uses
		Assert.Contains("unit GTroop1 Leeb EM_PLAYER_1 at -2,6 HP 600/600 L1", end); // the paratroopers landed
	}

	[Fact]
	public void J33_SkipAsksFirstThenEndsTheTutorial()
	{
		var h = Tutorial();
		var s = h.Run("tap SkipBtn");
		Assert.Contains(StringTable.ConfirmSkipTutorial, s);
		s = h.Run("tap RightBtn"); // no: nothing changes
		Assert.Equal("fsm TutorialFSM: Init", Fsm(s));
		Assert.False(Profile.isTutorialOnce());
		h.Run("tap SkipBtn");
		s = h.Run("tap LeftBtn");
		Assert.Equal("fsm TutorialFSM: End", Fsm(s));
		Assert.DoesNotContain("panel Dialog", s);
		Assert.True(Profile.isTutorialOnce());
		s = h.Run("tap DeployBtn"); // the battle goes on without it
		Assert.DoesNotContain("panel DeployBtnPanel", s);
		Assert.True(Campaign.GetIt().IsCampaign());
	}
}
