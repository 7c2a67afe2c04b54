/*
 * Drives one general's button in the deploy list. Tapping it makes it DeployManager.CurDeployObj,
 * shows the areas that fit its unit type (air for bombers, land for the rest) and hooks a map
 * click handler. A map click then places the unit through DeployToArea or shows the deploy limit
 * popup. UndoSelect withdraws a placed but unconfirmed unit, and OnDisable drops the unit
 * reference when the pool despawns the button.
 */
using UnityEngine;

public class DeployObject : MonoBehaviour
{
	
	public exSprite					Hp = null;	
	public exSprite					SelectSign = null;
	public exSprite					AirBorneMark = null;	
	public exSpriteFont				TroopInfo = null;
	public UIRadioBtn				SelectBtn = null;
	
	public EasyMotion2D.SpriteAnimation			anim = null;
	
	public General					general = null;
	/// <summary>
	/// Unit placed on the map for this general but not yet confirmed; null when nothing is placed.
	/// </summary>
	public UnitBase					UnitObj = null;
	
	void OnEnable()
	{
		SelectBtn.SetInputDelegate(Select);
		SelectSign.active = false;
		
	}
	
	void OnDisable()
	{
		// A pooled button is reused for another general, so its old unit reference is dropped
		// here.
		UnitObj = null;
	}
	
	public void Initialize(General _general)
	{
		// All deploy buttons share radio group 1, so only one stays selected.
		SelectBtn.radioGroup = 1; 

		general = _general;		
		
		Unit unitobj = UnitMgr.GetIt().FindUnit(_general.Troop);
		
		// When the troop unit is missing, the label, HP bar and animation keep their previous
		// values.
		if(unitobj == null)
			return;	
		
		TroopInfo.text = "L"+general.Level;
		// Full HP fills 51 units of width; 1.0f forces float division. Example: CurrentHp 30 of Hp
		// 60 gives 25.5.
		Hp.width = general.CurrentHp*1.0f/general.Hp*51;
		
		EasyMotion2D.SpriteAnimationClip idleclip = unitobj.GetIdleAnimClip();
		anim.Clear();
		anim.AddClip(idleclip , "Idle");
		anim.Play("Idle");
		
		if(general.isAirBorne == false)
			AirBorneMark.active = false;
	}		
	
	void Update()
	{
		// Another button in the radio group can clear this one's value, so the sign is hidden here
		// each frame.
		if (SelectBtn.Value == false) {
			SelectSign.active = false;
		}
	}
	
	void Select(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIInputKey key = GetComponent<UIInputKey> ();
		if (key != null && key.EnableInput () == false) {
			Debug.Log("InputKey.EnableInput() = false");
			return;
		}
		
		ImpSelect();
		SelectSign.active = true;		

		Unit unit = UnitMgr.GetIt().FindUnit(general.Troop);
		// Bombers are shown air areas; every other listed type is shown land areas.
		if(unit.typeid == Unit.TypeID.EM_TANK)
		{
			TutorialFSM.SetEvent("SelectTankDeploy");
			DeployManager.GetIt().RefreshDeployType(LandType.EM_LAND);
		}
		else if(unit.typeid == Unit.TypeID.EM_BOMBER)
		{
			TutorialFSM.SetEvent("SelectBomberDeploy");
			DeployManager.GetIt().RefreshDeployType(LandType.EM_AIR);
		}
		else if(unit.typeid == Unit.TypeID.EM_INFANTRY)
		{	
			TutorialFSM.SetEvent("SelectInfDeploy");
			DeployManager.GetIt().RefreshDeployType(LandType.EM_LAND);
		}
		else if(unit.typeid == Unit.TypeID.EM_APC)
		{		
			DeployManager.GetIt().RefreshDeployType(LandType.EM_LAND);
		}
		else if(unit.typeid == Unit.TypeID.EM_CANNON)
		{
			DeployManager.GetIt().RefreshDeployType(LandType.EM_LAND);
		}
		else if(unit.typeid == Unit.TypeID.EM_AAGUN)
		{
			DeployManager.GetIt().RefreshDeployType(LandType.EM_LAND);
		}

		InGameUI.GetIt().RefreshAvatar(general);
		RegisterDeployDel();
	}
	
	protected virtual void ImpSelect()
	{
	
		// A different button that was selected is undone first, which withdraws any unit it had
		// placed.
		if(DeployManager.CurDeployObj != null && DeployManager.CurDeployObj.Equals(this) == false)
			DeployManager.CurDeployObj.UndoSelect();		
		
		DeployManager.CurDeployObj = this;	
	}
	
	public virtual void UndoSelect()
	{
		if(UnitObj != null)
		{
			Debug.Log("UndoSelect "+UnitObj.name);
			
			// In network mode peers are told to remove the unit before it is undeployed locally.
			if (PanzerClient.GetIt().NetWorkMode())
				PanzerClient.GetIt().SyncCancelDeploy(UnitObj);
			
			UnitManager.GetIt().UnDeploy(UnitObj);		
			DeployManager.GetIt().HideDeployConfirm();		
			UnitObj = null;
		}
		
		DeployManager.CurDeployObj = null;
		SelectSign.active = false;

		TitleMapClick.GetIt().RegisterClickCB(null);
	}
	

	protected void DeployToArea(HexArea area)
	{
		
		if(general.isAirBorne == false)
		{
		
			// Ground units need a strong point; plain hexes (EM_NONE) are ignored and the handler
			// is still cleared below.
			if(area.AreaType == StrongPointType.EM_NONE)
			{
				return;
			}
			
			HexBasePoint basepos = (HexBasePoint)area;
			if(general.CanDeploy(basepos))
			{
				general.Position = area;
				UnitObj = UnitManager.GetIt().Deploy(general);
			
				if (PanzerClient.GetIt().NetWorkMode())
				{
					// A fresh Photon view id is given to the new unit and its general before the
					// unit is synced. CurDeployObj.UnitObj is the unit just stored, since Select
					// made this button current.
					PhotonViewID newId = PhotonNetwork.AllocateViewID();
				
					DeployManager.CurDeployObj.UnitObj.GetComponent<PhotonView>().viewID = newId;
					DeployManager.CurDeployObj.UnitObj.UnitGeneral.NetId = newId;
				
					PanzerClient.GetIt().SyncObject(UnitObj);
				}
			

				// Only ground placements show Confirm/Cancel; an airborne drop gets no prompt.
				DeployManager.GetIt().ShowDeployConfirm(area.HexPos.Pos());
			
				TutorialFSM.SetEvent("DeployToArea");
			
				area.HideDeploy();
			}
		}
		else
		{
			if(general.CanAirBorne(area))
			{
				UnitObj = UnitManager.GetIt().AirBorne(general , area);
												
				if (PanzerClient.GetIt().NetWorkMode())
				{
					PhotonViewID newId = PhotonNetwork.AllocateViewID();
				
					DeployManager.CurDeployObj.UnitObj.GetComponent<PhotonView>().viewID = newId;
					DeployManager.CurDeployObj.UnitObj.UnitGeneral.NetId = newId;
					
					PanzerClient.GetIt().SyncAirBorne(general , area);
				}
				

				TutorialFSM.SetEvent("DeployToArea");
			}
		}
		
		// Runs on every click, so each selection allows one placement attempt.
		TitleMapClick.GetIt().RegisterClickCB(null);
	}
		
	void DeployLimit(HexArea area)
	{
		GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_ONE_BTN);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.DeployLimit);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(null , null , null , null , StringTable.confirmYes, null);
	}

	public void RegisterDeployDel()
	{
		
		// At 15 or more confirmed units a ground general only gets the limit popup; airborne
		// generals are exempt.
		if(DeployManager.GetIt().GetPlayerUnitNum() >= 15 && general.isAirBorne == false)
		{
			TitleMapClick.GetIt().RegisterClickCB(DeployLimit);			
		}
		else
		{
			TitleMapClick.GetIt().RegisterClickCB(DeployToArea);
		}	
	}

}
