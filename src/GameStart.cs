/*
 * Title-screen controller. The static EntryType chooses whether to run the startup loading
 * sequence or to jump straight to campaign or net-mode selection and deactivate itself. The
 * GameInit coroutine steps LoadingBar.process, yielding a fixed update between stages. It
 * initialises the game managers in order, creates a persistent Android port object and then sets
 * process to 1.0. GameInitEnd, registered with the loading bar, swaps the bar for the start
 * button. A tap there starts the cutscene, whose delegate DeactiveStartUI opens the profile
 * screen.
 */
using UnityEngine;
using System.Collections;

public class GameStart : MonoBehaviour {
	
 	/// <summary>
 	/// Static, so a value set before the scene loads again decides which branch Start takes.
 	/// </summary>
 	public static GameEnterPoint  EntryType =  GameEnterPoint.EM_GAME_START;
	public UIButton       StartBtn = null;
	public GameObject     ProfileUI = null;
	public GameObject     CampaignSelect = null;
	public GameObject	  NetModeSelect = null;
 	public LoadingBar     loadingBar = null;
	public exSpriteFont   StartText = null;
	
    public exSpriteFont   ProfileTitle = null;
    public exSpriteFont   NationTitle = null;
    public exSpriteFont   CampaignTitle = null;
    
	private CutScene cutscene; 
	
	// Use this for initialization
	void Start () {
		
		StartText.text = StringTable.StartButton;
        ProfileTitle.text = StringTable.ProfileTitle;
        NationTitle.text = StringTable.NationTitle;
        CampaignTitle.text = StringTable.CampaignTitle;
		if(EntryType == GameEnterPoint.EM_GAME_START)
		{
			StartBtn.AddInputDelegate(ClickStartButton);
			loadingBar.SetDelegate(GameInitEnd);
			StartCoroutine(GameInit());
		}
		else if(EntryType == GameEnterPoint.EM_CAMPAIGN_SELECT)
		{
			loadingBar.gameObject.SetActiveRecursively(false);
			this.CampaignSelect.SetActiveRecursively(true);
			this.gameObject.SetActiveRecursively(false);
		}
		else if(EntryType == GameEnterPoint.EM_NETMODE_SELECT)
		{
			loadingBar.gameObject.SetActiveRecursively(false);
			this.NetModeSelect.SetActiveRecursively(true);
			this.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// The process steps add to 0.06 across the stages before the final jump to 1.0. The manager
	/// Init calls run in this fixed order inside the same coroutine.
	/// </summary>
	IEnumerator GameInit()
	{
		LoadingBar.process += 0.01f;
		yield return new WaitForFixedUpdate();
		
		// The cutscene is assigned only here, so ClickStartButton depends on this coroutine having
		// run.
		cutscene = GameObject.Find("CutScene").GetComponent<CutScene>();
		
		if(cutscene != null) {
            cutscene.SetDelegate(DeactiveStartUI);
        }

		LoadingBar.process += 0.01f;
		yield return new WaitForFixedUpdate();		
		PlayerManager.Initial();
		
		UnitMgr.Init();
		
		GeneralMgr.Init();

        Skill.Init();
        
        LoadingBar.process += 0.02f;
		yield return new WaitForFixedUpdate();		
		General.Init();
		
		LoadingBar.process += 0.02f;
		yield return new WaitForFixedUpdate();
		
		UnitInfoMgr.Init();
		
		PayPointItem.Initlize();

		// IAP & Common
		AndroidCommonPlugin.InitAndroid();
        GameObject androidPort = new GameObject("AndroidPort");
        androidPort.AddComponent<GodMode>();
        // Marks the object with DontDestroyOnLoad so it survives later scene loads; it is created
        // once per run of GameInit.
        DontDestroyOnLoad(androidPort);
		androidPort.AddComponent<GoogleInApp>();


        GA.API.Design.NewEvent("BeginGame");
        GA_Queue.ForceSubmit();
		
		LoadingBar.process = 1.0f;
	}
	
	void GameInitEnd()
	{		
		StartBtn.gameObject.SetActiveRecursively(true);
		loadingBar.gameObject.SetActiveRecursively(false);
		StartText.text=StringTable.StartButton;
	}
	
	void ClickStartButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return; 
		
		// The "StartButton" lock is released in DeactiveStartUI, the cutscene delegate set in
		// GameInit.
		UIInputManager.GetIt().Lock("StartButton");
		cutscene.BeginCutScene();
	}
	
	void DeactiveStartUI()
	{
		this.gameObject.SetActiveRecursively(false);
		ProfileUI.SetActiveRecursively(true);
		UIInputManager.GetIt().UnLock("StartButton");
	}
}
