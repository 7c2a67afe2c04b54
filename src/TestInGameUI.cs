/*
 * Tests InGameUI deployment. MockInGameUI subclasses InGameUI, installs itself as sm_mgr, builds a
 * MockDeployManager panel and stubs out the skill-panel and avatar overrides. TestInGameUI
 * registers TestDeploy with the TestCase runner.
 */
using UnityEngine;
public class MockInGameUI : InGameUI
{
	public void InitEnv()
	{
		sm_mgr = this;
		GameObject obj = new GameObject();
		DeployBtnPanel = obj.AddComponent<MockDeployManager>();
		obj.AddComponent<UIPanel>();
		DeployBtnPanel.active = false;
	}
	
	public void MockImpDeploy()
	{
		MockHexAreaManager.Init();
		GameObject obj = new GameObject();
		// CurrentUnit is set to a fresh MockUnit right before ImpDeploy, so the test can see
		// whether deployment clears it.
		UnitBase.CurrentUnit = obj.AddComponent<MockUnit>();
		ImpDeploy();
	}
	
	public void SetSelectMode(bool flag)
	{
		flyMode = flag;
	}

	void OnEnable()
	{
	}

	void Start()
	{
		
	}

	public override void HideSkillPanel()
	{
	}
	
	public override void ShowSkillPanel(UnitBase unit)
	{
	}
	
	public override void RefreshAvatar()
	{
	}
}


public class TestInGameUI : TestCase {
	public TestInGameUI()
	{
		AddTest("TestDeploy", TestDeploy);
	}
	
	bool TestDeploy()
	{
		//setup
		GameObject obj = new GameObject();
		MockInGameUI mockUI = obj.AddComponent<MockInGameUI>();
		mockUI.InitEnv();
		//test
		mockUI.MockImpDeploy();
		//validate
		string str;
		// If a unit is still selected after ImpDeploy, the selection was not cleared; the test
		// then fails and reports the panel state.
		if(UnitBase.CurrentUnit!=null)
		{
			str = string.Format("TestDeploy:When DeployPanel state = {0}, Current Select Unit = {1}",mockUI.DeployBtnPanel.active,UnitBase.CurrentUnit);
			ErrorOutput(str);
			return false;
		}
		str = string.Format("TestDeploy:When DeployPanel state = {0}, Current Select Unit = {1}",mockUI.DeployBtnPanel.active,UnitBase.CurrentUnit);
		SuccessOutput(str);
		return true;
	}
}
