using UnityEngine;

public class MockDeployManager : DeployManager
{
	public MockDeployManager()
	{
	}
	
    public override void Initialize()
    {
		string msg = string.Format("Mock Run DeployManager:Initialize()");
		Debug.Log(msg);
		
        active = true;
    }
	
    public override void Release()
    {
		string msg = string.Format("Mock Run DeployManager:Release()");
		Debug.Log(msg);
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
