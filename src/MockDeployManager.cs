/*
 * Mock deploy manager that only logs and toggles active. Release also clears the current deploy
 * object and unregisters the map-click callback, and Confirm exposes the protected ImpConfirm to
 * tests.
 */
using UnityEngine;

public class MockDeployManager : DeployManager
{
	public MockDeployManager()
	{
	}
	
    public override void Initialize()
    {
		Debug.Log("Mock Run DeployManager:Initialize()");
		
        active = true;
    }
	
    public override void Release()
    {
		Debug.Log("Mock Run DeployManager:Release()");
		active = false;
		
        DeployManager.CurDeployObj = null;		
		if(TitleMapClick.GetIt()!=null)
			TitleMapClick.GetIt().RegisterClickCB(null);
    }
	
    void OnEnable()
    {
    }
    void OnDisable()
    {
    }
			
	public override void HideDeployConfirm()
    {
    }
	
    public void Confirm()
    {
		ImpConfirm();
    }	
}
