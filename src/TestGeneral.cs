/*
 * Registers six named self-tests with the TestCase base. Each test runs against a freshly built
 * MockGeneral held in the shared tsGeneral field, so the only state carried between tests is what
 * lands in PlayerPrefs. The checks cover hit point restore, persistence of hp and skills under
 * keys of the form General_<InstId>_<name>, the skill slot limit, experience and level gain, and
 * whether a unit type may deploy to an airport or base point given its occupants and owner. As
 * soon as a check fails, the test reports it through ErrorOutput and returns false.
 */
using PlayerPrefs = UnityEngine.PlayerPrefs;
using Object = UnityEngine.Object;
using GameObject = UnityEngine.GameObject;
using System;
/// <summary>
/// Self-tests for commander behaviour. Each test builds its own MockGeneral and reports through
/// ErrorOutput, SuccessOutput or LogOutput, returning false on the first failed check.
/// </summary>
public class TestGeneral : TestCase
{
	/// <summary>
	/// Replaced by each test that builds a general; ClearTestGeneral reads its InstId, so a test
	/// must have set it first.
	/// </summary>
	private MockGeneral tsGeneral;

	public TestGeneral()
	{
		// The string is the name the test is reported under; the delegate is the check that runs.
		AddTest("TestRestoreHp", new TestDelegate(TestRestoreHp));
		AddTest("TestRestoreHpSave", new TestDelegate(TestRestoreHpSave));
		AddTest("TestSetSkill", new TestDelegate(TestSetSkill));
		AddTest("TestAddExp", new TestDelegate(TestAddExp));
		AddTest("TestCanDeployToAirPort", new TestDelegate(TestCanDeployToAirPort));
		AddTest("TestCanDeployToBasePoint", new TestDelegate(TestCanDeployToBasePoint));
	}

	void ClearTestGeneral()
	{
		// Counts down from the stored skill count to 0 inclusive, so a count of 2 zeroes Skill2,
		// Skill1 and Skill0 before the count itself is reset to 0.
		for (int i = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_SkillNum");
		     i >= 0;
		     --i)
		{
			PlayerPrefs.SetInt("General_" + tsGeneral.InstId + "_Skill" + i, 0);
		}
		PlayerPrefs.SetInt("General_" + tsGeneral.InstId + "_SkillNum", 0);

		PlayerPrefs.SetInt("General_" + tsGeneral.InstId + "_Hp", 0);
		PlayerPrefs.SetInt("General_" + tsGeneral.InstId + "_CurrentHp", 0);
	}
	bool TestRestoreHp()
	{
		// Full hp of 500 against a current hp of 450 leaves a gap that the restore has to close;
		// the saving variant with true is covered by TestRestoreHpSave.
		tsGeneral = new MockGeneral(500, 450, 0, 0);
		tsGeneral.RestoreHp(false);

		string errorString;
		if (tsGeneral.CurrentHp != tsGeneral.Hp)
		{
			errorString = string.Format("TestRestoreHp:Hp = {0}, Current = {1}",
			tsGeneral.Hp,
			tsGeneral.CurrentHp);
			ErrorOutput(errorString); 
			return false;
		}
		
		errorString = string.Format("TestRestoreHp:Hp = {0}, Current = {1}",
			tsGeneral.Hp,
			tsGeneral.CurrentHp);
		SuccessOutput(errorString); 
		return true;
	}
	bool TestRestoreHpSave()
	{
		tsGeneral = new MockGeneral(500, 460, 0, 0);
		tsGeneral.RestoreHp(true);
		string errorString;
		// A plain General receives the values read back from PlayerPrefs, so the test can check
		// what was stored as well as what is in memory.
		var tmp = new General();

		tmp.Hp = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_Hp");
		tmp.CurrentHp = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_CurrentHp");
		// Three checks run in turn: the in-memory general is full, the stored pair matches, and
		// the stored current hp equals the in-memory maximum. If nothing was written, both reads
		// return 0, so the pair check passes and only the last check catches it.
		if (tsGeneral.CurrentHp != tsGeneral.Hp)
		{
			errorString = string.Format("TestRestoreHpSave:Restore fail Hp = {0}, Current = {1}",
			tsGeneral.Hp,
			tsGeneral.CurrentHp);
			ErrorOutput(errorString); 
			return false;
		}
		if (tmp.CurrentHp != tmp.Hp)
		{
			errorString = string.Format("TestRestoreHpSave:Save fail Hp = {0}, Current = {1}", 
				tsGeneral.Hp, 
				tsGeneral.CurrentHp);
			ErrorOutput(errorString); 
			return false;
		}
		if (tmp.CurrentHp != tsGeneral.Hp)
		{
			errorString = string.Format("TestRestoreHpSave:Save fail Hp = {0}, Current = {1}",
				tsGeneral.Hp,
				tsGeneral.CurrentHp);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestRestoreHpSave:Hp = {0}, Current = {1}", 
			tsGeneral.Hp,
			tsGeneral.CurrentHp);
		SuccessOutput(errorString); 
		return true;
	}
	bool TestSetSkill()
	{
		// && stops at the first sub-test that returns false, so the later ones are skipped once
		// one fails.
		return TestSetSkillNums(1) &&
			   TestSetSkillNums(2) &&
			   TestSetSkillNums(3) &&
			   TestSetSkillOverNum() &&
			   TestSetSkillZero();
	}
	bool TestSetSkillZero()
	{
		tsGeneral = new MockGeneral(0, 0, 0, 0);
		// Millisecond ranges from 0 to 999, so the seed, and with it the chosen skill, changes
		// between runs; a failure may not repeat on the next run.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		string errorString;
		// Integer RandomRange excludes its upper bound, giving an index from 0 to Count-1. The
		// loop walks the table's enumerator to that position. An empty table yields index 0 with
		// no entries, which leaves testSkill null and fails below.
		int testId = UnityEngine.Random.RandomRange(0, Skill.SkillTable.Count);
		Skill testSkill = null;
		int i = 0;
		foreach (var skill in Skill.SkillTable)
		{
			if (testId == i)
			{
				testSkill = skill.Value;
				break;
			}
				
			++i;
		}

		if (testSkill == null)
		{
			errorString = string.Format("TestSetSkill: can not find skill with index = {0}, but SkillTable count = {1}", testId, Skill.SkillTable.Count);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestSetSkill:SkillId = {0}", testSkill.SkillId);
		LogOutput(errorString); 
		// The messages treat this general as having no skill slot: the call must return 0, and the
		// stored count read back afterwards must still be 0.
		int ret = tsGeneral.SetSkill(testSkill.SkillId);
		if (ret != 0)
		{
			errorString = string.Format("TestSetSkill: general have 0 skill slot, but set with id = {0}",
				testSkill.SkillId);
			ErrorOutput(errorString); 
			return false;
		}
		
		int numSkill = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_SkillNum");
		if (numSkill != 0)
		{
			// error
			errorString = string.Format("TestSetSkill Fail: general cant not set a skill, but slot num = {0}, skill count = {1}",
				tsGeneral.MaxSkillNum,
				numSkill);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestSetSkill Success: genreal skill count = {0}",
				numSkill);
		SuccessOutput(errorString); 
		return true;
	}

	bool TestSetSkillNums(int num)
	{
		// Each call builds a fresh general, so each of the three calls from TestSetSkill checks a
		// single random skill on a new general.
		tsGeneral = new MockGeneral(0, 0, 1, 0);
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		string errorString;
		int testId = UnityEngine.Random.RandomRange(0, Skill.SkillTable.Count);
		Skill testSkill=null;
		int i = 0;
		foreach (var skill in Skill.SkillTable)
		{
			if(testId == i)
			{
				testSkill = skill.Value;
				break;
			}
				
			++i;
		}

		if(testSkill == null)
		{
			errorString = string.Format("TestSetSkill: can not find skill with index = {0}, but SkillTable count = {1}",testId, Skill.SkillTable.Count);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestSetSkill:SkillId = {0}",testSkill.SkillId);
		LogOutput(errorString); 
		int ret = tsGeneral.SetSkill(testSkill.SkillId);
		// The test passes only when the id is a key in SkillIDs and also appears among the stored
		// entries Skill0 up to Skill(count-1). A skill held in memory but never saved falls
		// through to the failure at the end.
		if (!tsGeneral.SkillIDs.ContainsKey(testSkill.SkillId))
		{
			errorString = string.Format("TestSetSkill: id = {0} not set to general, result = {1}", 
				testSkill.SkillId,
				ret);
			ErrorOutput(errorString); 
			return false;
		}

		int numSkill = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_SkillNum");
		for (i = 0; i < numSkill; ++i)
		{
			int id = PlayerPrefs.GetInt("General_" + tsGeneral.InstId + "_Skill" + i);
			if (id == testSkill.SkillId)
			{
				errorString = string.Format("TestSetSkill: load skill id = {0}",
					id);
				SuccessOutput(errorString); 
				return true;
			}
		}

		errorString = string.Format("TestSetSkill Fail: not load skill id = {0}",
					testSkill.SkillId);
		ErrorOutput(errorString); 
		return false;
	}

	bool TestSetSkillOverNum()
	{
		tsGeneral = new MockGeneral(0, 0, 1, 0);
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		// A return of 0 counts as a refusal. After a general's slots are filled with distinct ids,
		// one more call must return 0; with one slot, 102 after 101 must be refused.
		string errorString = string.Format("TestSetSkill: general max skill num = {0}", tsGeneral.MaxSkillNum);
		int[] skillIds = new int[2] {101, 102} ;
			
		tsGeneral.SetSkill(skillIds[0]);
		int ret = tsGeneral.SetSkill(skillIds[1]);
		if(ret != 0)
		{
			errorString = string.Format("TestSetSkill: general max skill num = {0}, but set skill num = {1}, result = {2}", tsGeneral.MaxSkillNum, tsGeneral.SkillIDs.Count, ret);
			ErrorOutput(errorString); 
			return false;
		}
		tsGeneral = new MockGeneral(0, 0, 2, 0);
		errorString = string.Format("TestSetSkill: general max skill num = {0}", tsGeneral.MaxSkillNum);
		skillIds = new int[3] {121, 130, 139} ;

		tsGeneral.SetSkill(skillIds[0]);
		tsGeneral.SetSkill(skillIds[1]);
		tsGeneral.SetSkill(skillIds[2]);
		// After more ids than slots have been passed, an id already given is repeated, and this
		// call must also return 0.
		ret = tsGeneral.SetSkill(skillIds[1]);
		if(ret != 0)
		{
			errorString = string.Format("TestSetSkill: general max skill num = {0}, but set skill num = {1}, result = {2}", tsGeneral.MaxSkillNum, tsGeneral.SkillIDs.Count, ret);
			ErrorOutput(errorString); 
			return false;
		}
		
		tsGeneral = new MockGeneral(0, 0, 3, 0);
		errorString = string.Format("TestSetSkill: general max skill num = {0}", tsGeneral.MaxSkillNum);
		skillIds = new int[4] { 906, 913, 915, 916 } ;

		tsGeneral.SetSkill(skillIds[0]);
		tsGeneral.SetSkill(skillIds[1]);
		tsGeneral.SetSkill(skillIds[2]);
		tsGeneral.SetSkill(skillIds[3]);
		ret = tsGeneral.SetSkill(skillIds[1]);
		if(ret != 0)
		{
			errorString = string.Format("TestSetSkill: general max skill num = {0}, but set skill num = {1}, result = {2}", tsGeneral.MaxSkillNum, tsGeneral.SkillIDs.Count, ret);
			ErrorOutput(errorString); 
			return false;
		}

		errorString = "TestSetSkill: can not set skill num over permit num";
		LogOutput(errorString); 
		return true;
	}

	bool TestAddExp()
	{
		// Starting from a last argument of 1, adding 100 exp must report true and land exactly on
		// level 2.
		tsGeneral = new MockGeneral(0, 0, 0, 1);
		string errorString;

		bool ret = tsGeneral.AddExp(100);
		if( ret != true ||
			tsGeneral.Level != 2)
		{
			errorString = string.Format("TestAddExp: Add Exp = 100, general Lv = {0}",tsGeneral.Level);
			ErrorOutput(errorString); 
			return false;
		}
		// At General.MaxLevel the same 100 exp must report false and must not raise the level past
		// the cap.
		tsGeneral = new MockGeneral(0, 0, 0, General.MaxLevel);
		ret = tsGeneral.AddExp(100);
		if( ret != false ||
			tsGeneral.Level > General.MaxLevel)
		{
			errorString = string.Format("TestAddExp: Add Exp = 100, general Lv = {0}, Exp = {1}",
				tsGeneral.Level, 
				tsGeneral.Exp);
			ErrorOutput(errorString); 
			return false;
		}
		tsGeneral = new MockGeneral(0, 0, 0, 5);
		// From level 5, a large grant only has to report true; the resulting level is not checked.
		ret = tsGeneral.AddExp(10000);
		if( ret != true)
		{
			errorString = string.Format("TestAddExp: Add Exp = 10000, general Lv = {0}, Exp = {1}",
				tsGeneral.Level, 
				tsGeneral.Exp);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = "TestAddExp: AddExp";
		SuccessOutput(errorString); 
		return true;
	}

	bool TestCanDeployToAirPort()
	{
		// The false-argument constructor is used for deploy checks; type and owner are then set
		// directly on its fields.
		MockGeneral general = new MockGeneral(false);

		general.typeid = Unit.TypeID.EM_BOMBER;
		general.player = PlayerIDType.EM_PLAYER_1;

		HexAirPort area = new HexAirPort();
		area.AreaType = StrongPointType.EM_AIRPORT;
		area.CurrentPlayer = PlayerIDType.EM_PLAYER_1;

		// Occupants are real GameObjects carrying mock components, so the Air and Land slots hold
		// scene objects; both are destroyed at the end.
		var airUnit = new GameObject();
		MockAirPlayerUnit airPlayer = airUnit.AddComponent<MockAirPlayerUnit>();

		var landUnit = new GameObject();
		MockUnit landPlayer = landUnit.AddComponent<MockUnit>();

		string errorString;
		// A bomber is refused at an airport whose air slot is taken, allowed when only the land
		// slot is taken, and refused at an empty airport owned by another player.
		area.Air = airPlayer;
		area.Land = null;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid,
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid,
				area.Air,
				area.Land);
		LogOutput(errorString); 

		area.Air = null;
		area.Land = landPlayer;
		if (!general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid, 
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid, 
				area.Air,
				area.Land);
		LogOutput(errorString); 

		area.Air = null;
		area.Land = null;
		general.player = PlayerIDType.EM_PLAYER_2;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area player = {1}, Can not Deploy",
				general.typeid, 
				area.CurrentPlayer);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area player = {1}",
				general.typeid, 
				area.CurrentPlayer);
		LogOutput(errorString); 

		// A tank is also refused here while the airport's air slot is taken.
		general.typeid = Unit.TypeID.EM_TANK;
		general.player = PlayerIDType.EM_PLAYER_1;
		area.Air = airPlayer;
		area.Land = null;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid,
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToAirPort:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid,
				area.Air,
				area.Land);
		LogOutput(errorString); 

		Object.Destroy(airUnit);
		Object.Destroy(landUnit);
		return true;
	}

	bool TestCanDeployToBasePoint()
	{
		MockGeneral general = new MockGeneral(false);

		general.typeid = Unit.TypeID.EM_TANK;
		general.player = PlayerIDType.EM_PLAYER_1;

		HexBasePoint area = new HexBasePoint();
		area.AreaType = StrongPointType.EM_FORTRESS;
		area.CurrentPlayer = PlayerIDType.EM_PLAYER_1;

		var airUnit = new GameObject();
		MockAirPlayerUnit airPlayer = airUnit.AddComponent<MockAirPlayerUnit>();

		var landUnit = new GameObject();
		MockUnit landPlayer = landUnit.AddComponent<MockUnit>();

		string errorString;
		// At a fortress the rules mirror the airport's: a tank may enter while only the air slot
		// is taken, but is refused when the land slot is taken or the owner differs.
		area.Air = airPlayer;
		area.Land = null;
		if (!general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid,
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid,
				area.Air,
				area.Land);
		LogOutput(errorString); 

		area.Air = null;
		area.Land = landPlayer;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid,
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid,
				area.Air,
				area.Land);
		LogOutput(errorString); 

		area.Air = null;
		area.Land = null;
		general.player = PlayerIDType.EM_PLAYER_2;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area player = {1}, Can not Deploy",
				general.typeid, 
				area.CurrentPlayer);
			ErrorOutput(errorString); 
			return false;
		}

		errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area player = {1}",
				general.typeid, 
				area.CurrentPlayer);
		LogOutput(errorString); 

		// A bomber is refused at the fortress while its land slot is taken.
		general.typeid = Unit.TypeID.EM_BOMBER;
		general.player = PlayerIDType.EM_PLAYER_1;
		area.Air = null;
		area.Land = landPlayer;
		if (general.CanDeploy(area))
		{
			errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}, Can not Deploy",
				general.typeid,
				area.Air,
				area.Land);
			ErrorOutput(errorString); 
			return false;
		}
		errorString = string.Format("TestCanDeployToBasePoint:General Type = {0},Area Air = {1} Land = {2}",
				general.typeid,
				area.Air,
				area.Land);
		LogOutput(errorString); 

		// Unity defers Object.Destroy to the end of the frame, so both occupants stay alive until
		// then.
		Object.Destroy(airUnit);
		Object.Destroy(landUnit);
		return true;
	}

}
