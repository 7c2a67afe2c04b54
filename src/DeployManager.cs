/*
 * Runs the pre-battle deploy screen: it builds one pooled DeployObject button for each eligible
 * general, pages them three at a time with the Prev/Next buttons, and handles the Confirm/Cancel
 * pair shown over a placed unit. The button list, the page index, the selected button and the
 * survivor count are static, so the DeployObject buttons and every caller share one state.
 * Initialize must run before paging or selection, and Release returns every button to the "UI"
 * pool. Disabling the component ends deployment and, on the first offline deployment, starts the
 * campaign.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeployManager : MonoBehaviour
{
	
	private static DeployManager		sm_mgr = null;
	public UIButton						PrevBtn = null;    
	public UIButton						NextBtn = null;
	public UIButton						DeployConfirm = null;
	public UIButton						DeployCancel = null;
	
	/// <summary>
	/// Shared by every instance; order here decides which buttons are on screen.
	/// </summary>
	static private List<DeployObject>	deployBtns = new List<DeployObject>();
	
	/// <summary>
	/// Index of the first button in the three-wide visible window used by RefreshSort.
	/// </summary>
	static int							current_index = 0;
	
	/// <summary>
	/// Button whose general is being placed; set and cleared by DeployObject.ImpSelect and
	/// UndoSelect.
	/// </summary>
	public static DeployObject			CurDeployObj = null;
	
	public static int					SurviveUnitCount = 0;
	/// <summary>
	/// Counts generals confirmed onto the map; 15 or more blocks further ground deployment in
	/// DeployObject.RegisterDeployDel.
	/// </summary>
	public int							PlayerUnitCount = 0;
	
	public LandType						DeployType = LandType.EM_LAND;
	
	/// <summary>
	/// True until the first disable; while true, initial deploy areas are also shown and an offline
	/// disable starts the campaign.
	/// </summary>
	bool								InitDeploy = true;
	
	void Awake()
	{
		sm_mgr = this;
	}
	
	public static DeployManager GetIt()
	{
		return sm_mgr;
	}
	
	public void SetInitDeploy(bool flag)
	{
		InitDeploy = flag;
	}
	
	public bool GetInitDeploy()
	{
		return InitDeploy;
	}
	
	/// <summary>
	/// Map unit selection is switched off while the deploy screen is active and switched back on in
	/// OnDisable.
	/// </summary>
	void OnEnable()
	{
		PrevBtn.SetInputDelegate(PrevGeneral);
		NextBtn.SetInputDelegate(NextGeneral);
		DeployConfirm.SetInputDelegate(Confirm);
		DeployCancel.SetInputDelegate(Cancel);
		
		UnitManager.GetIt().DisableUnitSelect();
	}
	
	void OnDisable()
	{
		// The campaign starts and the count is saved only on an offline first deployment; the flag
		// is cleared afterwards so later disables skip this.
		if (PanzerClient.GetIt().NetWorkMode() == false)
		{
			if (InitDeploy == true)
			{	
				Campaign.GetIt().BeginCampaign();	
				SavePlayerUnitNum();
			}
		}
		
		InitDeploy = false;
		
		UnitManager.GetIt().EnableUnitSelect();
	}
		
	void PrevGeneral(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;	
	
		if(deployBtns.Count == 0)
			return;
	
		if (current_index <= 0)
			return;
		
		// Example with 5 buttons at index 1: stepping to 0 disables Prev, and Next becomes usable
		// again.
		current_index--;
		RefreshSort();
		Debug.Log ("Current Index = "+current_index);
		
		if(current_index == 0)
			PrevBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		NextBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	void NextGeneral(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;	
	
		if(deployBtns.Count == 0)
			return;
		
		// Index may reach Count - 1, so the last page can show a single button.
		if((current_index + 1) >= deployBtns.Count)
			return;
		
		current_index++;
		// RefreshSort re-enables Next whenever there are more than three buttons, so the disable
		// below must come after it.
		RefreshSort();
		Debug.Log ("Current Index = "+current_index);
		
		if(current_index == deployBtns.Count - 1)
			NextBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		PrevBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	public virtual void Initialize()
	{
		Transform deploy = PoolManager.Pools["UI"].prefabs["DeployObject"];
		deployBtns.Clear();
		
		Vector3 deploy_pos = new Vector3(180.0f , 0.0f, -5.0f);
		Vector3 offscreen_pos = new Vector3(0.0f , -600.0f, -5.0f);
		
		Dictionary<string, General> generalDic = GeneralMgr.GetIt().GetGeneralList();
		PlayerIDType localplayer = PlayerManager.GetIt().GetLocalPlayer();
		foreach (KeyValuePair<string, General> entry in generalDic)
		{
			// Skips generals already on the map unless they are airborne, plus other players' and
			// AI-controlled generals, and generals whose troop unit cannot be found.
			if(entry.Value.Deploy == true && entry.Value.isAirBorne == false)
				continue;
			
			if(entry.Value.player != localplayer)
				continue;
			
			if (entry.Value.AIControl == true)
				continue;
			
			Unit unit = UnitMgr.GetIt().FindUnit(entry.Value.Troop);
			if (unit == null) continue;
			
			// Spawned off screen and then reparented, so the local position below is relative to
			// this panel.
			Transform t = PoolManager.Pools["UI"].Spawn(deploy, offscreen_pos, Quaternion.identity);
			t.parent = this.transform;
			t.localPosition = deploy_pos;
			
			
			DeployObject depObj = t.GetComponent<DeployObject>();
			depObj.Initialize(entry.Value);
			
			deployBtns.Add(depObj);
			// Buttons step 180 left from x = 180 (180, 0, -180, -360); once more than three exist,
			// later ones go to x = -1000.
			deploy_pos.x -= 180.0f;
			if(deployBtns.Count > 3)
				deploy_pos.x = -1000.0f;
		}
		
		// Next is usable only when there are more buttons than one page of three.
		if(deployBtns.Count > 3)
			NextBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		else
			NextBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				
		PrevBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		RefreshDeployType(LandType.EM_LAND);
		current_index = 0;
		
		GoogleInApp.SetBannerAdsPos(true);
	}
	
	public virtual void Release()
	{
		if (CurDeployObj != null)
		{
			if (PanzerClient.GetIt().NetWorkMode() && CurDeployObj.UnitObj != null)
			{
				Debug.Log ("Sync Cancel");
				PanzerClient.GetIt().SyncCancelDeploy(CurDeployObj.UnitObj);
			}
			
			CurDeployObj.UndoSelect();
		}		 
		
		// Each button is reparented to the pool before despawning, so it does not stay under this
		// panel.
		for(int i = 0 ; i < deployBtns.Count ; i ++)
		{
			deployBtns[i].transform.parent = PoolManager.Pools["UI"].transform;
			PoolManager.Pools["UI"].Despawn(deployBtns[i].transform);
		}
		
		deployBtns.Clear();
		HexAreaManager.GetIt().HideDeploy(PlayerManager.GetIt().GetLocalPlayer());
		HexAreaManager.GetIt().HideInitDeploy(PlayerManager.GetIt().GetLocalPlayer());
		GoogleInApp.SetBannerAdsPos(false);
	}
	
	/// <summary>
	/// Called after a confirmed deploy: the button returns to the pool, the rest are laid out again
	/// and the page index returns to 0.
	/// </summary>
	public void Remove(DeployObject obj)
	{
		obj.transform.parent = PoolManager.Pools["UI"].transform;
		PoolManager.Pools["UI"].Despawn(obj.transform);
		deployBtns.Remove(obj);
		Refresh();
	}

	
	public void AddDeploy(General general)
	{
		Transform deploy = PoolManager.Pools["UI"].prefabs["DeployObject"];
		Transform t = PoolManager.Pools["UI"].Spawn(deploy);
		t.parent = sm_mgr.transform;
		
		DeployObject depObj = t.GetComponent<DeployObject>();
		depObj.Initialize(general);
		
		deployBtns.Add(depObj);
		Refresh();
	}
	
	public void Refresh()
	{
		
		Vector3 deploy_pos = new Vector3(180.0f , 0.0f, -5.0f);
		
		for(int i = 0 ; i < deployBtns.Count ; i ++)
		{
			deployBtns[i].transform.localPosition = deploy_pos;
			deploy_pos.x -= 180.0f;
			// Same layout as Initialize: slots 180, 0, -180 and -360, and every later button at x
			// = -1000.
			if(i >= 3)
				deploy_pos.x = -1000.0f;
		}
		
		current_index = 0;
	}
	
	public void RefreshSort()
	{
		Vector3 deploy_pos = new Vector3(180.0f , 0.0f, -5.0f);
		
		for(int i = 0 ; i < deployBtns.Count ; i ++)
		{	
			// Buttons before the window or three or more past its start are parked at x = -1000.
			// With 5 buttons and index 1: button 0 parked, 1 at 180, 2 at 0, 3 at -180, 4 parked.
			if(i < current_index)
			{
				Vector3 offscreen = new Vector3(-1000.0f , 0.0f, -5.0f);
				deployBtns[i].transform.localPosition = offscreen;
				continue;
			}
			
			if(i >= (current_index + 3))
			{
				Vector3 offscreen = new Vector3(-1000.0f , 0.0f, -5.0f);
				deployBtns[i].transform.localPosition = offscreen;
				continue;
			}
			
			deployBtns[i].transform.localPosition = deploy_pos;
			deploy_pos.x -= 180.0f;

		}
		
		if(deployBtns.Count > 3)
			NextBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	public void ShowDeployConfirm(Vector3 pos)
	{
		// Confirm sits 75 right and Cancel 75 left, both 50 below the hex. For pos (100, 200):
		// confirm (175, 150), cancel (25, 150).
		Vector3 confirmPos = pos;
		confirmPos.z = -0.1f;
		confirmPos.x += 75.0f;
		confirmPos.y -= 50.0f;
		
		Vector3 cancelPos = pos;
		cancelPos.z = -0.1f;
		cancelPos.x -= 75.0f;
		cancelPos.y -= 50.0f;
		
		DeployConfirm.transform.position = confirmPos;
		DeployCancel.transform.position = cancelPos;
		
		DeployConfirm.active = true;
		DeployCancel.active = true;
	}
	
	public virtual void HideDeployConfirm()
	{
		DeployConfirm.active = false;
		DeployCancel.active = false;
	}
	
	void Confirm(ref POINTER_INFO ptr)
	{
		
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;	
		
		// A null selection only logs and pauses the editor; ImpConfirm still runs after it.
		if(CurDeployObj == null)
		{
			Debug.LogError("ControlManager Select Deploy = null");
			Debug.Break();			
		}
		
		HideDeployConfirm();
		ImpConfirm();
		
		TutorialFSM.SetEvent("Deploy");
	}
	
	protected virtual void ImpConfirm()
	{
		// A confirmed drop counts as a normal deployment, so the airborne flag is cleared first.
		if(CurDeployObj.general.isAirBorne)
			CurDeployObj.general.isAirBorne = false;
		
		// The counts rise only the first time a general is marked deployed, so confirming it again
		// does not count it twice.
		if(CurDeployObj.general.Deploy == false)
		{	
			CurDeployObj.general.Deploy = true;
			PlayerUnitCount ++;
			SurviveUnitCount ++;		
		}
		
		// Registers the placed unit on its hex before its button is removed and the selection is
		// cleared.
		CurDeployObj.UnitObj.UpdateAreaInfo();	
		Remove (CurDeployObj);	
		CurDeployObj = null;

		// Clears the map click handler so further taps no longer place this general.
		TitleMapClick.GetIt().RegisterClickCB(null);
	}

	void Cancel(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;	
	
		// Redraws the highlighted areas for the current type, because DeployToArea hid the area it
		// used.
		RefreshDeployType(DeployType);
		
		if(PanzerClient.GetIt().NetWorkMode() == true)
			PanzerClient.GetIt().SyncCancelDeploy(CurDeployObj.UnitObj);
		
		UnitManager.GetIt().UnDeploy(CurDeployObj.UnitObj);
		CurDeployObj.UnitObj = null;
		
		// Reverses the counts only for a general already marked deployed and not airborne.
		if(CurDeployObj.general.Deploy == true && CurDeployObj.general.isAirBorne == false)
		{
			PlayerUnitCount --;
			SurviveUnitCount --;		
		}
		
		HideDeployConfirm();
		// Re-registers the map click handler so the same general can be placed again.
		CurDeployObj.RegisterDeployDel();
		
		TutorialFSM.SetEvent("CancelDeploy");
	}
	
	public void RefreshDeployType(LandType type)
	{
		DeployType = type;
		
		// Areas are hidden before they are shown, so those of the previous type do not stay
		// highlighted.
		HexAreaManager.GetIt().HideDeploy(PlayerManager.GetIt().GetLocalPlayer());
		HexAreaManager.GetIt().ShowDeploy(PlayerManager.GetIt().GetLocalPlayer(), DeployType);
		
		if(InitDeploy == true)
		{
			HexAreaManager.GetIt().HideInitDeploy(PlayerManager.GetIt().GetLocalPlayer());
			HexAreaManager.GetIt().ShowInitDeploy(PlayerManager.GetIt().GetLocalPlayer(), DeployType);
		}
	}
	
	/// <summary>
	/// Returns the first listed button whose troop unit has the given type, or null when none
	/// matches.
	/// </summary>
	public DeployObject FindDeployUnit(Unit.TypeID id)
	{
		for(int i = 0; i < deployBtns.Count ;i ++)
		{
			Unit unit = UnitMgr.GetIt().FindUnit(deployBtns[i].general.Troop);
			if(unit.typeid == id)
				return deployBtns[i];
		}
		return null;
	}
	
	public int GetPlayerUnitNum()
	{
		return PlayerUnitCount;
	}
	
	public void SavePlayerUnitNum()
	{
		// Stored per profile under a key built from the current profile index.
		PlayerPrefs.SetInt ("Profile_" + Profile.CurrentProfileIndex + "_DeployNum", PlayerUnitCount);
	}
	
	public void SetPlayerUnitNum()
	{
		// PlayerPrefs.GetInt returns 0 when the key has never been saved.
		PlayerUnitCount = PlayerPrefs.GetInt("Profile_" + Profile.CurrentProfileIndex + "_DeployNum");
	}
}
