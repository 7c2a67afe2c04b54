/*
 * Runs the general store screen: it lists the generals on offer for the player's nation, lets the
 * player pay 500 game points to reroll them, and switches to a scrollable view of the player's own
 * generals. The buttons lock UIInputManager and start a CutScene, and the Init methods run as the
 * cut-scene delegate and release the lock under the same key. Reroll counters live on GeneralMgr
 * and are reset in OnDisable. OnEnable and OnDisable also choose which method GUISkillStore's exit
 * button will call.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIGeneralStore : MonoBehaviour
{
	/// <summary>
	/// Set in Start and returned by GetIt, so GetIt returns null until this component's Start has
	/// run.
	/// </summary>
	private static GUIGeneralStore sm_inst;
	public UIButton PurchaseGeneralBtn;
	public UIButton RandomGeneralBtn;
 	public UIButton ViewGeneralBtn;
  public exSpriteFont ViewGeneralText;
  public exSpriteFont PurchaseGeneralText;
  public exSpriteFont RandomGeneralText;
  public exSprite engageProgress;
  /// <summary>
  /// Holds the displays spawned by the last InitGeneralStore, in the order the nation's dictionary
  /// yields them. It is cleared and refilled on each call.
  /// </summary>
  private List<GeneralInfoUI> m_vGeneralUI = new List<GeneralInfoUI>();

	public List<GeneralInfoUI> GeneralUI
	{
		get { return m_vGeneralUI; }
	}


 	/// <summary>
 	/// Caches the instance, sets the button captions from StringTable and binds the three buttons
 	/// to their handlers.
 	/// </summary>
 	private void Start() {
		sm_inst = this; 
		RandomGeneralText.text = StringTable.ButtonUpdateGeneral;
		ViewGeneralText.text = StringTable.ButtonViewGeneral;
		PurchaseGeneralText.text = StringTable.ButtonBuyGeneral;
		PurchaseGeneralBtn.SetInputDelegate(EnterSpecialGeneralStore);
		RandomGeneralBtn.SetInputDelegate(RandomRefresh);
		ViewGeneralBtn.SetInputDelegate(EnterViewGeneral);
	}
	//=============================================================================
  public static GUIGeneralStore GetIt() {
		return sm_inst;
	}
	//=============================================================================
	void OnEnable(){
		// Sets this screen as the CutScene source and points GUISkillStore's exit at the store's
		// general-store entry.
		CutScene.GetIt().from = gameObject;
		GUISkillStore.RegisterExitDel(GUIStore.GetIt().EnterSpecialGeneralStore);
	}
	//=============================================================================
	void OnDisable(){
    // More than 10 rerolls in one visit add 1 to the saved discrete refresh count, so 11 rerolls
    // count once and 10 do not. Both counters are then zeroed. The skill store's exit goes back to
    // the game scene during a campaign and to the general store otherwise.
    if(GeneralMgr.GetIt().RefreshGeneral > 10)
    {
      int DiscreteTime = Profile.GetDiscreteRefreshTimes() + 1;
      Profile.SaveDiscreteRefreshTime(DiscreteTime);
    }
    GeneralMgr.GetIt().RefreshTimes = 0;
    GeneralMgr.GetIt().RefreshGeneral = 0;
    if ( InGameUI.InCampaign() ) {
      GUISkillStore.RegisterExitDel(InGameUI.GetIt().EnterGameScene);
    }
    else {
      GUISkillStore.RegisterExitDel(GUIStore.GetIt().EnterSpecialGeneralStore);
    }
	}
	//=============================================================================
	public void EnterSpecialGeneralStore(ref POINTER_INFO ptr)
	{
		// Acts only on release, only when any UIInputKey on the target allows input, and only when
		// no other lock is held. The lock is released by InitGeneralStore after the cut scene
		// calls it.
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(key != null && !key.EnableInput())
		   return;
		if(UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("EnterGeneralStore");
		CutScene.GetIt().SetDelegate(InitGeneralStore);
		CutScene.GetIt().BeginCutScene();
	}
	//=============================================================================
	public void InitGeneralStore()
	{
		// The camera is reset and disabled so the offer row stays fixed on screen.
		GUIStore.GetIt().moveCam.Axis_X = true;
    GUIStore.GetIt().moveCam.ResetCamera();
    GUIStore.GetIt().moveCam.enabled = false;
		Vector3 delta = new Vector3(-290.0f, -15.0f, -0.1f);
		// Despawning every pooled UI item clears whatever the previous screen spawned before the
		// offer cards are laid out.
		PoolManager.Pools["UI"].DespawnAll();
		Transform ItemPrefab = PoolManager.Pools["UI"].prefabs["GeneralInfo"];
		m_vGeneralUI.Clear();
	  // Cards start at x = -290 and step 250 apart, so three generals sit at -290, -40 and 210. A
	  // nation other than these three spawns no cards.
	  if(Profile.GetNation()==NationID.EM_GER)
  	{
	   	foreach(General general in GeneralMgr.GetIt().GeneralByCoinGer.Values)
  		{
  			Transform clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
  			clone.localPosition = delta;
  			GeneralInfoUI GeneralDisplay = clone.GetComponent<GeneralInfoUI>();
  			GeneralDisplay.Initialize(general);
  			delta.x += 250.0f;
        m_vGeneralUI.Add(GeneralDisplay);
  		}
  	}
  	else if(Profile.GetNation()==NationID.EM_ALI)
  	{
      foreach(General general in GeneralMgr.GetIt().GeneralByCoinAli.Values)
      {
        Transform clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
        clone.localPosition = delta;
        GeneralInfoUI GeneralDisplay = clone.GetComponent<GeneralInfoUI>();
        GeneralDisplay.Initialize(general);
        delta.x += 250.0f;
        m_vGeneralUI.Add(GeneralDisplay);
      }
  	}
    else if(Profile.GetNation()==NationID.EM_SUV)
    {
      foreach(General general in GeneralMgr.GetIt().GeneralByCoinSuv.Values)
      {
        Transform clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
        clone.localPosition = delta;
        GeneralInfoUI GeneralDisplay = clone.GetComponent<GeneralInfoUI>();
        GeneralDisplay.Initialize(general);
        delta.x += 250.0f;
        m_vGeneralUI.Add(GeneralDisplay);
      }
    }
  
  	// Store mode shows reroll and view and hides purchase. InitGeneralList does the reverse.
  	RandomGeneralBtn.gameObject.SetActiveRecursively(true);
    PurchaseGeneralBtn.gameObject.SetActiveRecursively(false);
    ViewGeneralBtn.gameObject.SetActiveRecursively(true);
		TutorialFSM.SetEvent("InitGeneralStore");
		// Releases the lock taken under this key by EnterSpecialGeneralStore or RandomRefresh.
		UIInputManager.GetIt().UnLock("EnterGeneralStore");
		// The bar width is 164 times GeneralMgr.EngageProgress(), so a progress of 0.5 gives 82.
		engageProgress.width = 164f*(GeneralMgr.EngageProgress());
	}
	
	/// <summary>
	/// Rerolls the offers. It ignores input unless this is a release, any UIInputKey allows input
	/// and no lock is held.
	/// </summary>
	private void RandomRefresh(ref POINTER_INFO ptr)
	{
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(key != null && !key.EnableInput())
		   return;
		if(UIInputManager.GetIt().GetLock())
			return;
		// Takes the same key that InitGeneralStore and the failure branch of RefreshGeneralStore
		// release, so either path frees it.
		UIInputManager.GetIt().Lock("EnterGeneralStore");
    // The reroll counters go up only when RefreshGeneralStore took the fuel, not when it fails for lack of it.
    int points = Profile.ProfileGamePoints;
    RefreshGeneralStore();
    if(Profile.ProfileGamePoints == points)
      return;
    GeneralMgr.GetIt().RefreshTimes += 1;
    GeneralMgr.GetIt().RefreshGeneral += 1; 
    engageProgress.width = 164f*(GeneralMgr.EngageProgress());

	}
	//=============================================================================
	public void EnterViewGeneral(ref POINTER_INFO ptr)
	{
		// Uses the same release, key and lock checks as the store entry, under its own
		// "ViewGeneralList" key that InitGeneralList releases.
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(key != null && !key.EnableInput())
		   return;
		if(UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("ViewGeneralList");
		CutScene.GetIt().SetDelegate(InitGeneralList);
		CutScene.GetIt().BeginCutScene();
	}
	//=============================================================================
	public void InitGeneralList()
	{
		// Enables horizontal camera scrolling from a left bound of -512.
		GUIStore.GetIt().moveCam.enabled = true;
		GUIStore.GetIt().moveCam.Axis_X = true;
		GUIStore.GetIt().moveCam.ResetCamera();
		GUIStore.GetIt().moveCam.Left = -512.0f;
		// GenUnitInfoList returns the entry count, and every entry past three widens the right
		// bound by 256. For example, 5 entries add 512.
		int record = UnitInfoMgr.GetIt().GenUnitInfoList();
		if(record>3)
  	{
  		GUIStore.GetIt().moveCam.Right += 256.0f*(record - 3);
  	}
		// List mode shows only the purchase button, which leads back to the store.
		RandomGeneralBtn.gameObject.SetActiveRecursively(false);
    PurchaseGeneralBtn.gameObject.SetActiveRecursively(true);
    ViewGeneralBtn.gameObject.SetActiveRecursively(false);
		TutorialFSM.SetEvent("InitGeneralList");
		UIInputManager.GetIt().UnLock("ViewGeneralList");
	}
	//=============================================================================
	private void RefreshGeneralStore()
	{
		// The reroll costs 500 game points, and the player can pay it only with at least 500.
		// Otherwise a two-button popup offers recharge or close, the input lock is released and
		// nothing is rerolled.
		if(Profile.ProfileGamePoints >= 500)
		{
		 Profile.SetPlayerGamePoints(Profile.ProfileGamePoints - 500);
		 GUIResource.GetIt().Refresh();
		}
		else
		{
		 GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
		 GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failexchangeoil);
		 GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge,GUIStore.GetIt().EnterRecharge,StringTable.buttonclose,null,null,null);
		 UIInputManager.GetIt().UnLock("EnterGeneralStore");
		 return;
		}
		if(Profile.GetNation()==NationID.EM_GER)
		{
		  GeneralMgr.GetIt().GeneralByCoinGer.Clear();
		  // Replaces the nation's offers with three new generals under keys 0, 1 and 2. The
		  // dictionary is cleared first, so Add never meets an existing key.
		  for (int i = 0; i < 3; i++)
		  {
		      General general = GeneralMgr.GetIt().GenerateGermanyGeneral();
		      GeneralMgr.GetIt().GeneralByCoinGer.Add(i, general);
      }
		}
    else if(Profile.GetNation()==NationID.EM_SUV)
    {
      GeneralMgr.GetIt().GeneralByCoinSuv.Clear();
      for (int i = 0; i < 3; i++)
      {
        General general = GeneralMgr.GetIt().GenerateSovietGeneral();
        GeneralMgr.GetIt().GeneralByCoinSuv.Add(i, general);
      }
    }
    else if(Profile.GetNation()==NationID.EM_ALI)
    {
      GeneralMgr.GetIt().GeneralByCoinAli.Clear();
      for (int i = 0; i < 3; i++)
      {
        General general = GeneralMgr.GetIt().GenerateAliGeneral();
        GeneralMgr.GetIt().GeneralByCoinAli.Add(i, general);
      }
    }
    // Rebuilds the cards from the new offers, and InitGeneralStore also releases the
    // "EnterGeneralStore" lock.
    InitGeneralStore(); 
	}
}
