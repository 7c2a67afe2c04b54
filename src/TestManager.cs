/*
 * Registers a fixed set of test cases on Awake, then sets up shared game systems. It draws one GUI
 * button per registered case, labelled with its type name, and pressing a button runs every test
 * added to that case. Awake also stores the instance in a static field, which GetIt returns.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// control all unit test case
/// </summary>
public class TestManager : MonoBehaviour
{
	private static TestManager sm_mgr;
	private List<TestCase> TestCaseList = new List<TestCase>();

	private void Awake()
	{
		TestManager.sm_mgr = this;
		this.RegisterTestCase(new TestGeneral());
		this.RegisterTestCase(new TestInGameUI());
		this.RegisterTestCase(new UnitTest.TestUnit());
		this.RegisterTestCase(new TestHexArea());
		this.RegisterTestCase(new TestAI());
		this.RegisterTestCase(new TestCombatAdapter());
		// Tests only run from OnGUI button presses, which come after Awake, so these systems are
		// already set up when any test starts.
		this.InitTestEnv();
	}

	private void InitTestEnv()
	{
		StringTable.InitString();
		Skill.Init();
		UnitMgr.Init();
		PlayerManager.Initial();
		PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
	}

	private void OnGUI()
	{
		for (int i = 0; i < this.TestCaseList.Count; i++)
		{
			if (GUILayout.Button(this.TestCaseList[i].GetType().ToString(), new GUILayoutOption[0]))
			{
				this.TestCaseList[i].Run();
			}
		}
	}

	public static TestManager GetIt()
	{
		return TestManager.sm_mgr;
	}

	/// <summary>
	/// register a test case
	/// </summary>
	public void RegisterTestCase(TestCase test)
	{
		this.TestCaseList.Add(test);
	}
}
