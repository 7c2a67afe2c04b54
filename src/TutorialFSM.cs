/*
 * Runs an in-game tutorial from the active state of the state machine reached through gmMainFsm.
 * Each state name chooses a target to point at, the dialog text to show, and which game events may
 * move the machine on. Game code reports player actions through the static SetEvent, which
 * forwards an event only when it is the one the current state expects. When the dialog's confirm
 * button is tapped, the dialog closes and FindFocus places a shared arrow over the state's target
 * and unlocks that target's input under a filter mode, then NextStep is sent. ExitState relocks
 * the target, hides the arrow and leaves filter mode. The current target is kept in focusTrans,
 * and the arrow object is created once and reused.
 */
using UnityEngine;

/// <summary>
/// Derives from rgFsmAccessor, which supplies gmMainFsm and the virtual Start overridden here;
/// every decision in this class reads gmMainFsm.ActiveStateName.
/// </summary>
public class TutorialFSM : rgFsmAccessor
{
	/// <summary>
	/// Static handle used by GetIt and SetEvent. It is assigned in Start, so it is null until Start
	/// has run; during that time SetEvent drops every event and GetIt returns null.
	/// </summary>
	public static TutorialFSM	sm_instance;
	
	public UIPanel Dialog;
	public UIButton ConfirmNext;
	public UIButton SkipBtn;
	
	public exSpriteFont ConformText;
	
	public SpriteText StepMsg;
	public exSprite npcAvatar;
	
	public GameObject TutorialArrowPrefab;
	/// <summary>
	/// Arrow instance built from TutorialArrowPrefab the first time FindFocus has a target. After
	/// that it is only moved, hidden by ExitState and shown again, never destroyed here.
	/// </summary>
	private GameObject TutorialArrow;
	
	/// <summary>
	/// Target of the current step. FindFocus(string) sets it, and ExitState reads it and then
	/// clears it. A state name that matches no branch in FindFocus(string) leaves the previous
	/// value in place, so it is null there only if ExitState has run or an explicit null branch was
	/// hit.
	/// </summary>
	private Transform focusTrans = null;
	
	/// <summary>
	/// Registers the instance, wires the two dialog buttons and picks the NPC avatar sprite from
	/// the player's nation. EM_NONE only logs an error and leaves the avatar unchanged, and any
	/// nation value not listed falls through the switch with no change.
	/// </summary>
	public override void Start()
    {
		sm_instance = this;
		
		// These delegates receive every pointer event from the button, not just taps, which is why
		// Confirm, SkipOver and SkipTutorial each begin by filtering for TAP.
		ConfirmNext.SetInputDelegate(Confirm);
		SkipBtn.SetInputDelegate(SkipOver);

		switch(Profile.GetNation())
		{
		case NationID.EM_ALI:
			npcAvatar.SetSprite(npcAvatar.atlas, npcAvatar.atlas.GetIndexByName("img_ali_woman"));
			break;
		case NationID.EM_GER:
			npcAvatar.SetSprite(npcAvatar.atlas, npcAvatar.atlas.GetIndexByName("img_ger_woman"));
			break;
		case NationID.EM_SUV:
			npcAvatar.SetSprite(npcAvatar.atlas, npcAvatar.atlas.GetIndexByName("img_suv_woman"));
			break;
		case NationID.EM_NONE:
			Debug.LogError("Error NationID None!");
			break;
		}
		
		// The confirm button label is set once here and is not changed per step.
		ConformText.text = StringTable.Buttonok;
    }
	
	/// <summary>
	/// Returns whatever Start last stored; this is null before any Start has run.
	/// </summary>
	public static TutorialFSM GetIt()
	{	return sm_instance;	}
	
	/// <summary>
	/// Positions the arrow and steers the cameras for the active state. It takes the target
	/// position, replaces it with a hex tile position in the map-click states, applies a fixed
	/// offset of +70, +70, -30, then overrides z for certain states. Example: in TankSelected z
	/// becomes 100, then 100 - 30 = 70; in BomberSelected it is 55 - 30 = 25; in SelectTank z is
	/// forced to 50 whatever the target's depth, because those overrides come after the offset.
	/// </summary>
	private void FindFocus()
	{
		// The overload also turns on filter mode and enables input on the target; its return value
		// is ignored because the result is read back from focusTrans.
		FindFocus(gmMainFsm.ActiveStateName);
		
		// With no target (ShowWarReport, EndMessage, a failed lookup with no earlier target), the
		// arrow is neither moved nor shown and no camera follows. Filter mode stays on.
		if (focusTrans != null)
		{
			Vector3 arrowPos = focusTrans.position;
			
			if(gmMainFsm.ActiveStateName == "TankSelected" || gmMainFsm.ActiveStateName == "MoveTank" || gmMainFsm.ActiveStateName == "AirBorneSelected")
			{
				// In the map-click states the arrow points at the one hex set in LimitClickXY by
				// FindFocus(string), not at the map object itself; that overload must run first
				// so the tile coordinates are current.
				arrowPos = HexAreaManager.AreaDataList[TitleMapClick.LimitClickXY.Key()].HexPos.Pos();
				arrowPos.z = 100f;
			}
			else if(gmMainFsm.ActiveStateName == "BomberSelected" || gmMainFsm.ActiveStateName == "HowToWin")
			{
				// Same tile lookup as the branch above, but with a different starting depth; after
				// the -30 below, the arrow ends at z 25 in these two states.
				arrowPos = HexAreaManager.AreaDataList[TitleMapClick.LimitClickXY.Key()].HexPos.Pos();
				arrowPos.z = 55f;
			}
			
			// Offset applied in every state, before the per-state z overrides below, so those
			// overrides replace the -30 rather than add to it.
			arrowPos.x += 70f;
			arrowPos.y += 70f;
			arrowPos.z -= 30f;
			
			if(gmMainFsm.ActiveStateName == "SelectTank"
				|| gmMainFsm.ActiveStateName == "TankAttack"
				|| gmMainFsm.ActiveStateName == "CannonAttack"
				|| gmMainFsm.ActiveStateName == "SelectPanzer"
				|| gmMainFsm.ActiveStateName == "UseSkillAgain"
				|| gmMainFsm.ActiveStateName == "UseSkillNuclear"
				|| gmMainFsm.ActiveStateName == "UseSkillAirBorne")
			{
				// In these unit and skill states the final depth is a fixed 50, no matter where
				// the target sits.
				arrowPos.z = 50f;
			}
			else if(gmMainFsm.ActiveStateName == "SelectCannon")
			{
				arrowPos.z = 30f;
			}
			
			// The general-purchase states get a fixed depth of -5. This check comes after the one
			// above and after the tile replacement, so it has the last word for these two names.
			if(gmMainFsm.ActiveStateName == "PurchaseGeneral" || gmMainFsm.ActiveStateName == "PurGeneralAirForce")
			{
				arrowPos.z = -5f;
			}
			
			// The prefab is instantiated only the first time. Later calls reuse the object and
			// must reactivate it, because ExitState deactivates it rather than destroying it.
			if(TutorialArrow == null)
			{
				TutorialArrow = (GameObject)Instantiate(TutorialArrowPrefab);
				
				TutorialArrow.transform.position = arrowPos;
			}
			else
			{
				TutorialArrow.transform.position = arrowPos;
				TutorialArrow.SetActiveRecursively(true);
			}
			
			// The arrow takes the target's layer so it belongs to the same layer as the thing it
			// points at. The foreach over a Transform visits only direct children, so deeper
			// descendants keep their prefab layer.
			TutorialArrow.layer = focusTrans.gameObject.layer;
			foreach(Transform t in TutorialArrow.transform)
				t.gameObject.layer = focusTrans.gameObject.layer;
			
			// In these two store states the store camera follows the target itself.
			if(gmMainFsm.ActiveStateName == "PurchaseBomber" || gmMainFsm.ActiveStateName == "SkillSelect")
				InGameUI.GetIt().GetStoreMoveCam().CameraFollow(focusTrans);
			
			// In the battlefield states the game camera follows the arrow rather than focusTrans,
			// because in the map-click states focusTrans is the whole map and only the arrow marks
			// the chosen tile.
			if(gmMainFsm.ActiveStateName == "TankSelected" 
				|| gmMainFsm.ActiveStateName == "SelectTank"
				|| gmMainFsm.ActiveStateName == "MoveTank"
				|| gmMainFsm.ActiveStateName == "TankAttack"
				|| gmMainFsm.ActiveStateName == "SelectCannon"
				|| gmMainFsm.ActiveStateName == "CannonAttack"
				|| gmMainFsm.ActiveStateName == "BomberSelected"
				|| gmMainFsm.ActiveStateName == "SelectPanzer"
				|| gmMainFsm.ActiveStateName == "UseSkillAgain"
				|| gmMainFsm.ActiveStateName == "UseSkillNuclear"
				|| gmMainFsm.ActiveStateName == "UseSkillAirBorne"
				|| gmMainFsm.ActiveStateName == "AirBorneSelected"
				|| gmMainFsm.ActiveStateName == "HowToWin")
				InGameUI.GetIt().GetGameMoveCam().TutorialCameraFollow(TutorialArrow.transform);
		}
	}
	
	/// <summary>
	/// Maps a state name to the object the player must press next, using one branch per state in an
	/// if/else chain. Every call turns filter mode on first, including calls for states with no
	/// target. At the end it enables input on the target when the target has a UIInputKey
	/// component, and it returns focusTrans.
	/// </summary>
	private Transform FindFocus(string stateName)
	{
		// Switched off again only by ExitState, so it stays on across a step until the state is
		// left.
		UIInputKey.EnableFilterMode(true);
		
		// 開始佈署界面
		if(stateName == "InitCloseDeploy")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 點選 購買
		else if(stateName == "Recruit")
		{
			focusTrans = InGameUI.GetIt().BuildBtn.transform;
		}
		/*** 地面部隊 ***/
		// 指向 購買將軍
		else if(stateName == "PurchaseGeneral")
		{
			// Takes the purchase button of the first non-special general whose type is tank. If
			// the list has no such general, focusTrans keeps whatever it held before.
			for(int i = 0; i < GUIGeneralStore.GetIt().GeneralUI.Count; i++)
			{
				if(!GUIGeneralStore.GetIt().GeneralUI[i].GetGeneral().isSpecial && GUIGeneralStore.GetIt().GeneralUI[i].GetGeneral().typeid == Unit.TypeID.EM_TANK)
				{
					focusTrans = GUIGeneralStore.GetIt().GeneralUI[i].puchase.transform;
					break;
				}
			}
		}
		// 指向 Confirm
		else if(stateName == "ConfirmPurchaseGeneral")
		{
			// The same confirm popup's left button is the target in every confirm-purchase and
			// confirm-remove state.
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 購買戰車
		else if(stateName == "SuccessPurchaseGeneral")
		{
			UIButton button = GUIPopup.GetIt().success.MiddleBtn;
			focusTrans = button.transform;
		}
		// 指向 戰車
		else if(stateName == "PurchaseTank")
		{
			for(int i = 0; i < GUIStore.GetIt().TroopList.Count; i++)
			{
				// Takes the first troop entry of tank type; as with the general list, no match
				// leaves focusTrans unchanged.
				if(GUIStore.GetIt().TroopList[i].GetUnit().typeid == Unit.TypeID.EM_TANK)
				{
					focusTrans = GUIStore.GetIt().TroopList[i].purchaseBtn.transform;
					break;
				}
			}
		}
		// 指向 Confirm
		else if(stateName == "ConfirmPurTank")
		{
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 購買完成 Complete
		else if(stateName == "SuccessPurTank")
		{
			UIButton button = GUIPopup.GetIt().success.MiddleBtn;
			focusTrans = button.transform;
		}
		// 指向 Done 按鈕
		else if(stateName == "PurGeneralDone")
		{
			focusTrans = InGameUI.GetIt().GeneralBack.transform;
		}
		// 指向 deployButton
		else if(stateName == "DeployTank")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 指向 Tank
		else if(stateName == "DeploySelectTank" || stateName == "ReSelectDeployTank")
		{
			// The deploy entry for tanks; a null result leaves the previous target in place.
			DeployObject deployObj = DeployManager.GetIt().FindDeployUnit(Unit.TypeID.EM_TANK);
			if(deployObj != null)
			{
				focusTrans = deployObj.transform;
			}
		}
		// 指向 點地圖
		else if(stateName == "TankSelected")
		{
			// Limits map clicks to this one tile. FindFocus() later reads the same LimitClickXY
			// through Key() to place the arrow, so these values decide both where a click is
			// accepted and where the arrow points.
			TitleMapClick.LimitClickXY.x = 5;
			TitleMapClick.LimitClickXY.y = -7;
			focusTrans = TitleMapClick.sm_titleMap.transform;
		}
		// 指向 deployButton
		else if(stateName == "CloseDeployTank")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 指向 Tank
		else if(stateName == "SelectTank")
		{
			// Picks the current player's first tank; the lookup may return null, in which case the
			// target is not changed.
			UnitBase unit = UnitManager.GetIt().GetFirstCurPlayerUnit(Unit.TypeID.EM_TANK);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 點地圖
		else if(stateName == "MoveTank")
		{
			TitleMapClick.LimitClickXY.x = 5;
			TitleMapClick.LimitClickXY.y = -3;
			focusTrans = TitleMapClick.sm_titleMap.transform;
		}
		// 指向 Enemy
		else if(stateName == "TankAttack")
		{
			// The enemy to point at is the first entry in the current unit's target list; the null
			// check covers only a null entry in that slot.
			UnitBase unit = UnitBase.CurrentUnit.TargetList[0];
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 Cannon
		else if(stateName == "SelectCannon")
		{
			UnitBase unit = UnitManager.GetIt().GetFirstCurPlayerUnit(Unit.TypeID.EM_CANNON);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 Enemy
		else if(stateName == "CannonAttack")
		{
			UnitBase unit = UnitBase.CurrentUnit.TargetList[0];
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		/*** 空軍部隊 ***/
		// 點選 購買
		else if(stateName == "RecruitAirForce")
		{
			// Air-force recruiting reuses the same build button as the ground recruit step.
			focusTrans = InGameUI.GetIt().BuildBtn.transform;
		}
		// 指向 購買將軍
		else if(stateName == "PurGeneralAirForce")
		{
			for(int i = 0; i < GUIGeneralStore.GetIt().GeneralUI.Count; i++)
			{
				// Same search as the ground general step, but for the first non-special bomber
				// general.
				if(!GUIGeneralStore.GetIt().GeneralUI[i].GetGeneral().isSpecial && GUIGeneralStore.GetIt().GeneralUI[i].GetGeneral().typeid == Unit.TypeID.EM_BOMBER)
				{
					focusTrans = GUIGeneralStore.GetIt().GeneralUI[i].puchase.transform;
					break;
				}
			}
		}
		// 指向 Confirm
		else if(stateName == "ConfirmPurGenAirForce")
		{
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 購買轟炸機
		else if(stateName == "SuccessPurGenAirForce")
		{
			UIButton button = GUIPopup.GetIt().success.MiddleBtn;
			focusTrans = button.transform;
		}
		// 指向 轟炸機
		else if(stateName == "PurchaseBomber")
		{
			for(int i = 0; i < GUIStore.GetIt().TroopList.Count; i++)
			{
				if(GUIStore.GetIt().TroopList[i].GetUnit().typeid == Unit.TypeID.EM_BOMBER)
				{
					focusTrans = GUIStore.GetIt().TroopList[i].purchaseBtn.transform;
					break;
				}
			}
		}
		// 指向 Confirm
		else if(stateName == "ConfirmPurBomber")
		{
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 購買完成 Complete
		else if(stateName == "SuccessPurBomber")
		{
			UIButton button = GUIPopup.GetIt().success.MiddleBtn;
			focusTrans = button.transform;
		}
		// 指向 Done 按鈕
		else if(stateName == "PurAirGeneralDone")
		{
			focusTrans = InGameUI.GetIt().GeneralBack.transform;
		}
		// 指向 deployButton
		else if(stateName == "DeployBomber")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 指向 Bomber
		else if(stateName == "DeploySelectBomber" || stateName == "ReSelectDeployBomber")
		{
			DeployObject deployObj = DeployManager.GetIt().FindDeployUnit(Unit.TypeID.EM_BOMBER);
			if(deployObj != null)
			{
				focusTrans = deployObj.transform;
			}
		}
		// 指向 點地圖
		else if(stateName == "BomberSelected")
		{
			// Sets a different allowed tile for the bomber drop; FindFocus() gives this state its
			// own depth of 55 before the offset.
			TitleMapClick.LimitClickXY.x = 4;
			TitleMapClick.LimitClickXY.y = 2;
			focusTrans = TitleMapClick.sm_titleMap.transform;
		}
		// 指向 deployButton
		else if(stateName == "CloseDeployBomber")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		/*** 中立戰力 ***/
		// 指向 裝甲車
		else if(stateName == "SelectPanzer")
		{
			// Points at the current player's first EM_APC unit.
			UnitBase unit = UnitManager.GetIt().GetFirstCurPlayerUnit(Unit.TypeID.EM_APC);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		/*** 技能選塔 ***/
		// 指向 第一個技能
		else if(stateName == "RemoveSkill")
		{
			// GetFirstSkill may return null; when it is found, the arrow targets the TapBtn of its
			// TapSkillBtn component, not the toggle itself.
			UIStateToggleBtn skillBtn = GUIPopup.GetIt().GeneralInfoPanel.GetFirstSkill();
			if(skillBtn != null)
			{
				focusTrans = skillBtn.GetComponent<TapSkillBtn>().TapBtn.transform;
			}
		}
		// 指向 Remove 按鈕
		else if(stateName == "ConfirmRemove")
		{
			UIButton button = GUIPopup.GetIt().SkillInfoPanel.DeleteBtn;
			focusTrans = button.transform;
		}
		// 指向 Confirm
		else if(stateName == "ConfirmRemoveSkill")
		{
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 SelectSlot
		else if(stateName == "PurchaseSkill")
		{
			// Same pattern as RemoveSkill, using the first slot instead of the first skill.
			UIStateToggleBtn skillSlot = GUIPopup.GetIt().GeneralInfoPanel.GetFirstSlot();
			if(skillSlot != null)
			{
				focusTrans = skillSlot.GetComponent<TapSkillBtn>().TapBtn.transform;
			}
		}
		// 指向 NonSkill
		else if(stateName == "SkillSelect")
		{
			for(int i = 0; i < GUIStore.GetIt().SkillList.Count; i++)
			{
				// Selects the store entry whose SkillId equals 902; no match leaves focusTrans
				// unchanged.
				if(GUIStore.GetIt().SkillList[i].GetSkill().SkillId == 902)
				{
					focusTrans = GUIStore.GetIt().SkillList[i].Purchase.transform;
					break;
				}
			}
		}
		// 指向 Confirm
		else if(stateName == "ConfirmPurSkill")
		{
			UIButton button = GUIPopup.GetIt().ConfirmPanel.LeftBtn;
			focusTrans = button.transform;
		}
		// 指向 Done
		else if(stateName == "SuccessPurSkill")
		{
			UIButton button = GUIPopup.GetIt().success.MiddleBtn;
			focusTrans = button.transform;
		}
		// 指向 Done
		else if(stateName == "SkillPurchaseDone")
		{
			focusTrans = InGameUI.GetIt().SkillBack.transform;
		}
		// 指向 坦克 再移動一次
		else if(stateName == "UseSkillAgain")
		{
			UnitBase unit = UnitManager.GetIt().GetFirstCurPlayerUnit(Unit.TypeID.EM_TANK);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 再移動一次 按鈕
		else if(stateName == "TankMoveAgain")
		{
			focusTrans = InGameUI.GetIt().SkillBtnPanel.skill_again.transform;
		}
		// 指向 Confirm
		else if(stateName == "ConfirmMoveAgain" || stateName == "ConfirmNuclear" || stateName == "ConfirmAirBorne")
		{
			// All three skill-confirm states share the confirm popup's left button as their
			// target.
			focusTrans = GUIPopup.GetIt().ConfirmPanel.LeftBtn.transform;
		}
		// 指向 Enemy
		else if(stateName == "UseSkillNuclear")
		{
			// Unlike the other unit lookups, this one asks for player 2's first infantry rather
			// than the current player's.
			UnitBase unit = UnitManager.GetIt().GetFirstPlayerUnit(PlayerIDType.EM_PLAYER_2, Unit.TypeID.EM_INFANTRY);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 核彈 按鈕
		else if(stateName == "SelectEnemy")
		{
			focusTrans = InGameUI.GetIt().SkillBtnPanel.skill_nuclear.transform;
		}
		// 指向 步兵 空投
		else if(stateName == "UseSkillAirBorne")
		{
			UnitBase unit = UnitManager.GetIt().GetFirstCurPlayerUnit(Unit.TypeID.EM_INFANTRY);
			if(unit != null)
			{
				focusTrans = unit.transform;
			}
		}
		// 指向 空投按鈕
		else if(stateName == "SelectAirBorneUnit")
		{
			focusTrans = InGameUI.GetIt().SkillBtnPanel.skill_onBoard.transform;
		}
		// 指向 deployButton
		else if(stateName == "AirBorneSelect")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 指向 Infantry
		else if(stateName == "DeployAirBorneUnit")
		{
			DeployObject deployObj = DeployManager.GetIt().FindDeployUnit(Unit.TypeID.EM_INFANTRY);
			if(deployObj != null)
			{
				focusTrans = deployObj.transform;
			}
		}
		// 指向 點地圖
		else if(stateName == "AirBorneSelected")
		{
			Debug.Break();
			// The allowed tile for the airborne drop; FindFocus() reads it through
			// LimitClickXY.Key().
			TitleMapClick.LimitClickXY.x = -2;
			TitleMapClick.LimitClickXY.y = 6;
			focusTrans = TitleMapClick.sm_titleMap.transform;
		}
		// 指向 deployButton
		else if(stateName == "DeployAirBorne")
		{
			focusTrans = InGameUI.GetIt().DeployBtn.transform;
		}
		// 指向 MapIcon
		else if(stateName == "HowToWin")
		{
			// This state also limits the click to one tile and gets a depth of 55 in FindFocus()
			// before the offset.
			TitleMapClick.LimitClickXY.x = -2;
			TitleMapClick.LimitClickXY.y = 8;
			focusTrans = TitleMapClick.sm_titleMap.transform;
		}
		// 戰況報告 不指向
		else if(stateName == "ShowWarReport")
		{
			// An explicit null here means FindFocus() shows no arrow for this step, even if an
			// earlier step left a target.
			focusTrans = null;
		}
		// 指向 OpenIt
		else if(stateName == "OpenIt")
		{
			focusTrans = InGameUI.GetIt().AwardReportBtn.transform;
		}
		// 指向 關閉戰報
		else if(stateName == "ReportOpened")
		{
			focusTrans = InGameUI.GetIt().CloseAwardReportBtn.transform;
		}
		// 指向 EndMsg
		else if(stateName == "EndMessage")
		{
			focusTrans = null;
		}
		
		// Only targets with a UIInputKey are enabled here. Units, the map and deploy entries may
		// not have one, and in that case their input is not touched.
		if(focusTrans != null && focusTrans.GetComponent<UIInputKey>() != null)
		{
			focusTrans.GetComponent<UIInputKey>().EnableInput(true);
		}
		
		return focusTrans;
	}
	
	/// <summary>
	/// Undoes FindFocus. The target's input is disabled before the field is cleared, because the
	/// component is reached through focusTrans. The arrow is only deactivated so it can be reused,
	/// and filter mode is turned off last, even when there was no target.
	/// </summary>
	public void ExitState()
	{
		if(focusTrans != null)
		{
			if(focusTrans.GetComponent<UIInputKey>() != null)
			{
				focusTrans.GetComponent<UIInputKey>().EnableInput(false);
			}
			focusTrans = null;
		}
		
		if(TutorialArrow != null)
		{
			TutorialArrow.SetActiveRecursively(false);
		}
		
		UIInputKey.EnableFilterMode(false);
	}
	
	// 對話框 Session
    private void Confirm(ref POINTER_INFO ptr)
	{
		// Anything other than a tap is ignored.
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		// The dialog is closed and the focus is found before NextStep is sent, so FindFocus reads
		// the name of the state the dialog belongs to, not the one the event leads to.
		CloseDialog();
		gmMainFsm.SendEvent("NextStep");
	}
	
	private void SkipOver(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		// Opens a two-button confirmation. Yes calls SkipTutorial, and No has a null delegate, so
		// it only closes the popup and the tutorial goes on.
		GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmSkipTutorial);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, SkipTutorial, StringTable.confirmNo, null, null, null);
	}
	
	private void SkipTutorial(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		// Does the same cleanup as ExitState after sending the skip event, through ExitState, so a
		// target without a UIInputKey (a unit, the map, a deploy entry) is handled as there.
		gmMainFsm.SendEvent("SkipTutorial");
		// The step dialog is dismissed here because skipping does not pass through Confirm or
		// CloseDialog.
		Dialog.Dismiss();
		
		ExitState();
	}
	
	// fsm
	private void SetStepMsg()
	{
		// Sets the dialog text from the TutorialStepMsg table, keyed by state name. Init picks its
		// key from the player's nation, and a state with no branch, or Init with a nation not
		// listed, leaves the previous text showing. Each key must exist in the table for its
		// state.
		if(gmMainFsm.ActiveStateName == "Init") // 開始進入戰場
		{
			if(Profile.GetNation() == NationID.EM_ALI)
				StepMsg.Text = StringTable.TutorialStepMsg["InitAli"];
			else if(Profile.GetNation() == NationID.EM_GER)
				StepMsg.Text = StringTable.TutorialStepMsg["InitGer"];
			else if(Profile.GetNation() == NationID.EM_SUV)
				StepMsg.Text = StringTable.TutorialStepMsg["InitSov"];
		}
		else if(gmMainFsm.ActiveStateName == "InitCloseDeploy") // 關閉佈署界面
		{
			StepMsg.Text = StringTable.TutorialStepMsg["InitCloseDeploy"];
		}
		/*** 地面部隊 ***/
		else if(gmMainFsm.ActiveStateName == "Recruit") // 進入購買 (點選 購買)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["Recruit"];
		}
		else if(gmMainFsm.ActiveStateName == "PurchaseGeneral") // 地面購買將軍
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PurchaseGeneral"];
		}
		else if(gmMainFsm.ActiveStateName == "PurchaseTank") // 購買戰車 Tank
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PurchaseTank"];
		}
		else if(gmMainFsm.ActiveStateName == "PurGeneralDone") // 地面部隊購買完成
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PurGeneralDone"];
		}
		else if(gmMainFsm.ActiveStateName == "DeployTank") // 坦克 佈署介面 (開啟佈署介面)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["DeployTank"];
		}
		else if(gmMainFsm.ActiveStateName == "DeploySelectTank") // 坦克 佈署界面 選擇 (Tank)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["DeploySelectTank"];
		}
		else if(gmMainFsm.ActiveStateName == "TankDeployed") // 坦克 佈署界面 已佈署
		{
			StepMsg.Text = StringTable.TutorialStepMsg["TankDeployed"];
		}
		else if(gmMainFsm.ActiveStateName == "CloseDeployTank") // 坦克 關閉佈署 (關閉)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["CloseDeployTank"];
		}
		else if(gmMainFsm.ActiveStateName == "MoveTank") // 坦克 移動格子 (Tank)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["MoveTank"];
		}
		else if(gmMainFsm.ActiveStateName == "TankAttack") // 坦克 攻擊 (Enemy)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["TankAttack"];
		}
		else if(gmMainFsm.ActiveStateName == "AttackFinish") // 攻擊戰鬥結束
		{
			StepMsg.Text = StringTable.TutorialStepMsg["AttackFinish"];
		}
		else if(gmMainFsm.ActiveStateName == "SelectCannon") // 砲 攻擊 (Cannon) 我方攻擊不到
		{
			StepMsg.Text = StringTable.TutorialStepMsg["SelectCannon"];
		}
		else if(gmMainFsm.ActiveStateName == "CannonAttack") // 砲 攻擊 (Enemy)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["CannonAttack"];
		}
		/*** 空軍部隊 ***/
		else if(gmMainFsm.ActiveStateName == "RecruitAirForce") // 進入購買 (點選 購買)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["RecruitAirForce"];
		}
		else if(gmMainFsm.ActiveStateName == "PurAirGeneralDone") // 空軍部隊購買完成
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PurAirGeneralDone"];
		}
		else if(gmMainFsm.ActiveStateName == "DeployBomber") // 轟炸機 佈署介面 (開啟佈署介面)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["DeployBomber"];
		}
		else if(gmMainFsm.ActiveStateName == "DeploySelectBomber") // 轟炸機 佈署界面 選擇 (Bomber)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["DeploySelectBomber"];
		}
		else if(gmMainFsm.ActiveStateName == "BomberDeployed") // 轟炸機 佈署界面 已佈署
		{
			// BomberDeployed shows the same text entry as TankDeployed.
			StepMsg.Text = StringTable.TutorialStepMsg["TankDeployed"];
		}
		else if(gmMainFsm.ActiveStateName == "CloseDeployBomber") // 轟炸機 關閉佈署 (關閉)
		{
			StepMsg.Text = StringTable.TutorialStepMsg["CloseDeployBomber"];
		}
		else if(gmMainFsm.ActiveStateName == "Award") // 開啟戰報介紹
		{
			StepMsg.Text = StringTable.TutorialStepMsg["Award"];
		}
		/*** 中立戰力 ***/
		else if(gmMainFsm.ActiveStateName == "SelectPanzer") // 點選 裝甲車
		{
			StepMsg.Text = StringTable.TutorialStepMsg["SelectPanzer"];
		}
		else if(gmMainFsm.ActiveStateName == "PopInfoStep1") // 開啟人物基本設定對話框
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PopInfoStep1"];
		}
		else if(gmMainFsm.ActiveStateName == "PopInfoStep2") // 部隊基本設定對話框
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PopInfoStep2"];
		}
		/*** 技能選塔 ***/
		else if(gmMainFsm.ActiveStateName == "RemoveSkill") // 顯示自已設定的技能
		{
			StepMsg.Text = StringTable.TutorialStepMsg["RemoveSkill"];
		}
		else if(gmMainFsm.ActiveStateName == "PurchaseSkill") // 顯示自已的技能欄位
		{
			StepMsg.Text = StringTable.TutorialStepMsg["PurchaseSkill"];
		}
		else if(gmMainFsm.ActiveStateName == "LastAward") // 顯示購買技能後的獎勵
		{
			StepMsg.Text = StringTable.TutorialStepMsg["LastAward"];
		}
		/*** 技能選塔 ***/
		// 移動坦克 再移動一次
		else if(gmMainFsm.ActiveStateName == "UseSkillAgain") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["UseSkillAgain"];
		}
		// 核彈
		else if(gmMainFsm.ActiveStateName == "UseSkillNuclear") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["UseSkillNuclear"];
		}
		// 空投
		else if(gmMainFsm.ActiveStateName == "UseSkillAirBorne") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["UseSkillAirBorne"];
		}
		// 開始空投 (開啟佈署介面)
		else if(gmMainFsm.ActiveStateName == "AirBorne") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["AirBorne"];
		}
		/*** 最後教學桌機版有的功能 ***/
		// 護盾
		else if(gmMainFsm.ActiveStateName == "Shield") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["Shield"];
		}
		// 如何藉由克服敵人部隊的阻礙(輸贏)
		else if(gmMainFsm.ActiveStateName == "HowToWin") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["HowToWin"];
		}
		// 戰況報告
		else if(gmMainFsm.ActiveStateName == "ShowWarReport") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["ShowWarReport"];
		}
		// 教學結束對白
		else if(gmMainFsm.ActiveStateName == "EndMessage") 
		{
			StepMsg.Text = StringTable.TutorialStepMsg["EndMessage"];
		}
		
	}
	
	// Dialog
    private void CloseDialog()
	{
		// Closing the dialog is what triggers arrow placement for the step; OpenDialog does not
		// touch focus.
		Dialog.Dismiss();
		FindFocus();
	}
    private void OpenDialog()
	{
		// Only shows the panel; the text comes from SetStepMsg.
		Dialog.BringIn();
	}
	
	// award
	private void SetGoldAward(int num)
	{
		// Adds num to PlayerPayPoints and then refreshes the resource display so the change is
		// shown; a negative num subtracts, and there is no bound check.
		Profile.PlayerPayPoints += num;
		GUIResource.GetIt().Refresh();
	}
	private void SetOilAward(int num)
	{
		// Same as SetGoldAward but on ProfileGamePoints.
		Profile.ProfileGamePoints += num;
		GUIResource.GetIt().Refresh();
	}
	
	// finished
	private void AllTutorialEnd()
	{
		// The tutorial flag is set before SaveProfile so that the saved profile includes it.
		Profile.TutorialOnce();
		Profile.SaveProfile();
		
		// 通知google analytics 執行教學關結束
		GoogleInApp.Track(GoogleInApp.CAMPAIGN_TRACK_EVENT[1]);
	}
	
	/// <summary>
	/// Gatekeeper between game code and the tutorial machine. Each branch pairs one state with one
	/// accepted event, and any pair not listed is dropped. Example: "Confirm" sent in
	/// ConfirmPurTank is forwarded, while the same "Confirm" in PurchaseTank is ignored. Every
	/// branch forwards an event with the same name, except the first.
	/// </summary>
	public static void SetEvent(string evt)
	{
		// Before Start has set the instance, every event is ignored.
		if(sm_instance == null)
			return;
		
		// 離開 選擇初始坦克  關閉佈署介面
		if(sm_instance.gmMainFsm.ActiveStateName == "InitCloseDeploy" && evt == "DeployClose")
		{
			// Here the incoming DeployClose is forwarded as InitRecruit, so closing the deploy
			// screen in this state starts the recruit part.
			sm_instance.gmMainFsm.SendEvent("InitRecruit");
		}
		// 進入購買，初始購買 (點選 購買)
		else if(sm_instance.gmMainFsm.ActiveStateName == "Recruit" && evt == "InitGeneralStore")
		{
			sm_instance.gmMainFsm.SendEvent("InitGeneralStore");
		}
		// 購買將軍
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurchaseGeneral" && evt == "PurchaseGeneral")
		{
			sm_instance.gmMainFsm.SendEvent("PurchaseGeneral");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurchaseGeneral" && evt == "Confirm")
		{
			// The confirm states accept both Confirm and Cancel, so the player can go either way
			// through the popup.
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurchaseGeneral" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SuccessPurchaseGeneral" && evt == "ActiveTroopUI")
		{
			sm_instance.gmMainFsm.SendEvent("ActiveTroopUI");
		}
		// 購買部隊 戰車
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurchaseTank" && evt == "PurchaseUnit")
		{
			sm_instance.gmMainFsm.SendEvent("PurchaseUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurTank" && evt == "Confirm")
		{
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurTank" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SuccessPurTank" && evt == "InitGeneralList")
		{
			// After buying the tank, this step waits for InitGeneralList, while the success step
			// after buying the general waits for ActiveTroopUI.
			sm_instance.gmMainFsm.SendEvent("InitGeneralList");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurGeneralDone" && evt == "ActiveInGameUI")
		{
			sm_instance.gmMainFsm.SendEvent("ActiveInGameUI");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeployTank" && evt == "DeployOpen") // 開啟佈署介面
		{
			sm_instance.gmMainFsm.SendEvent("DeployOpen");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeploySelectTank" && evt == "SelectTankDeploy") // 坦克 佈署界面 選擇 (Tank)
		{
			sm_instance.gmMainFsm.SendEvent("SelectTankDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "TankSelected" && evt == "DeployToArea") // 坦克 佈署界面 選中 (點地區)
		{
			sm_instance.gmMainFsm.SendEvent("DeployToArea");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "TankDeployed" && evt == "Deploy") // 坦克 佈署界面 選中 (顯示確定佈署取消佈署) (點確定佈署)
		{
			sm_instance.gmMainFsm.SendEvent("Deploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "TankDeployed" && evt == "CancelDeploy") // 坦克 佈署界面 選中 (顯示確定佈署取消佈署) (點取消佈署)
		{
			// Cancelling a deploy sends CancelDeploy; SelectTankDeploy is then accepted again in
			// ReSelectDeployTank.
			sm_instance.gmMainFsm.SendEvent("CancelDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ReSelectDeployTank" && evt == "SelectTankDeploy") // 要回到坦克 佈署界面 選擇 (Tank)
		{
			sm_instance.gmMainFsm.SendEvent("SelectTankDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "CloseDeployTank" && evt == "DeployClose") // 坦克 關閉佈署 (關閉)
		{
			sm_instance.gmMainFsm.SendEvent("DeployClose");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SelectTank" && evt == "SelectUnit") // 坦克 移動格子 (Tank)
		{
			sm_instance.gmMainFsm.SendEvent("SelectUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "MoveTank" && evt == "MoveFinish") // 坦克 移動格子 (Enemy方)
		{
			sm_instance.gmMainFsm.SendEvent("MoveFinish");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "TankAttack" && evt == "AttackFinish") // 坦克 攻擊 (Enemy)
		{
			sm_instance.gmMainFsm.SendEvent("AttackFinish");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SelectCannon" && evt == "SelectUnit") // 攻擊法炮 (我方回合可以直接攻擊)
		{
			// SelectUnit is accepted in SelectTank, SelectCannon, UseSkillAgain, UseSkillNuclear
			// and UseSkillAirBorne, so the same game event moves the machine on in each of them.
			sm_instance.gmMainFsm.SendEvent("SelectUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "CannonAttack" && evt == "AttackFinish") // 法炮 攻擊 (Enemy)
		{
			sm_instance.gmMainFsm.SendEvent("AttackFinish");
		}
		/*** RecruitAirForce ***/
		else if(sm_instance.gmMainFsm.ActiveStateName == "RecruitAirForce" && evt == "InitGeneralStore")
		{
			sm_instance.gmMainFsm.SendEvent("InitGeneralStore");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurGeneralAirForce" && evt == "PurchaseGeneral")
		{
			sm_instance.gmMainFsm.SendEvent("PurchaseGeneral");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurGenAirForce" && evt == "Confirm")
		{
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurGenAirForce" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SuccessPurGenAirForce" && evt == "ActiveTroopUI")
		{
			sm_instance.gmMainFsm.SendEvent("ActiveTroopUI");
		}
		
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurchaseBomber" && evt == "PurchaseUnit")
		{
			sm_instance.gmMainFsm.SendEvent("PurchaseUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurBomber" && evt == "Confirm")
		{
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurBomber" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SuccessPurBomber" && evt == "InitGeneralList")
		{
			sm_instance.gmMainFsm.SendEvent("InitGeneralList");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurAirGeneralDone" && evt == "ActiveInGameUI")
		{
			sm_instance.gmMainFsm.SendEvent("ActiveInGameUI");
		}
		
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeployBomber" && evt == "DeployOpen") // 開啟佈署介面
		{
			sm_instance.gmMainFsm.SendEvent("DeployOpen");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeploySelectBomber" && evt == "SelectBomberDeploy") // 轟炸機 佈署界面 選擇 (Bomber)
		{
			// Bomber deploy uses its own event, SelectBomberDeploy, while the tank deploy steps
			// use SelectTankDeploy.
			sm_instance.gmMainFsm.SendEvent("SelectBomberDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "BomberSelected" && evt == "DeployToArea") // 轟炸機 佈署界面 選中 (點地區)
		{
			sm_instance.gmMainFsm.SendEvent("DeployToArea");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "BomberDeployed" && evt == "Deploy") // 轟炸機 佈署界面 選中 (顯示確定佈署取消佈署) (點確定佈署)
		{
			sm_instance.gmMainFsm.SendEvent("Deploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "BomberDeployed" && evt == "CancelDeploy") // 轟炸機 佈署界面 選中 (顯示確定佈署取消佈署) (點取消佈署)
		{
			sm_instance.gmMainFsm.SendEvent("CancelDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ReSelectDeployBomber" && evt == "SelectBomberDeploy") // 要回到轟炸機 佈署界面 選擇 (Bomber)
		{
			sm_instance.gmMainFsm.SendEvent("SelectBomberDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "CloseDeployBomber" && evt == "DeployClose") // 轟炸機 關閉佈署 (關閉)
		{
			sm_instance.gmMainFsm.SendEvent("DeployClose");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SelectPanzer" && evt == "PopInfoDialog") // 選擇装甲車
		{
			// Selecting the armoured unit opens its info dialog step.
			sm_instance.gmMainFsm.SendEvent("PopInfoDialog");
		}
		// 移除技能
		else if(sm_instance.gmMainFsm.ActiveStateName == "RemoveSkill" && evt == "ClickSkill")
		{
			sm_instance.gmMainFsm.SendEvent("ClickSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmRemove" && evt == "CancelRemoveSkill")
		{
			sm_instance.gmMainFsm.SendEvent("CancelRemoveSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmRemove" && evt == "ConfirmRemoveSkill")
		{
			// ConfirmRemove accepts both CancelRemoveSkill and ConfirmRemoveSkill, and in the
			// second case the state of the same name then takes Confirm or Cancel.
			sm_instance.gmMainFsm.SendEvent("ConfirmRemoveSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmRemoveSkill" && evt == "Confirm")
		{
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmRemoveSkill" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "PurchaseSkill" && evt == "InitSkillUI")
		{
			sm_instance.gmMainFsm.SendEvent("InitSkillUI");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SkillSelect" && evt == "ConfirmPurSkill")
		{
			sm_instance.gmMainFsm.SendEvent("ConfirmPurSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurSkill" && evt == "Confirm")
		{
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmPurSkill" && evt == "Cancel")
		{
			sm_instance.gmMainFsm.SendEvent("Cancel");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SuccessPurSkill" && evt == "Confirm")
		{
			// After a skill purchase, the success step moves on with Confirm, while the general
			// and unit success steps wait for UI-change events instead.
			sm_instance.gmMainFsm.SendEvent("Confirm");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SkillPurchaseDone" && evt == "ActiveInGameUI")
		{
			sm_instance.gmMainFsm.SendEvent("ActiveInGameUI");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "UseSkillAgain" && evt == "SelectUnit") // 選擇 坦克
		{
			sm_instance.gmMainFsm.SendEvent("SelectUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "TankMoveAgain" && evt == "UseSkill") // 按下 再移動一次按鈕
		{
			sm_instance.gmMainFsm.SendEvent("UseSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmMoveAgain" && evt == "ConfirmSkill") // confirm 且 skill button 都按下去
		{
			// The three skill flows (move again, nuclear, airborne) share the event names
			// UseSkill, ConfirmSkill and CancelSkill, told apart only by which state is active.
			sm_instance.gmMainFsm.SendEvent("ConfirmSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmMoveAgain" && evt == "CancelSkill")
		{
			sm_instance.gmMainFsm.SendEvent("CancelSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "MoveAgain" && evt == "SkillUsed") // 再移動一次結束
		{
			// MoveAgain and Nuclear end when SkillUsed arrives.
			sm_instance.gmMainFsm.SendEvent("SkillUsed");
		}
		
		
		else if(sm_instance.gmMainFsm.ActiveStateName == "UseSkillNuclear" && evt == "SelectUnit") // 選擇 敵方部隊
		{
			sm_instance.gmMainFsm.SendEvent("SelectUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SelectEnemy" && evt == "UseSkill") // 使用核彈並按下去
		{
			sm_instance.gmMainFsm.SendEvent("UseSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmNuclear" && evt == "ConfirmSkill") // confirm 且 skill button 都按下去
		{
			sm_instance.gmMainFsm.SendEvent("ConfirmSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmNuclear" && evt == "CancelSkill")
		{
			sm_instance.gmMainFsm.SendEvent("CancelSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "Nuclear" && evt == "SkillUsed") // 核彈結束
		{
			sm_instance.gmMainFsm.SendEvent("SkillUsed");
		}
		
		
		else if(sm_instance.gmMainFsm.ActiveStateName == "UseSkillAirBorne" && evt == "SelectUnit") // 選擇 步兵
		{
			sm_instance.gmMainFsm.SendEvent("SelectUnit");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "SelectAirBorneUnit" && evt == "UseSkill") // 使用空投並按下去
		{
			sm_instance.gmMainFsm.SendEvent("UseSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmAirBorne" && evt == "ConfirmSkill") // confirm 且 skill button 都按下去
		{
			sm_instance.gmMainFsm.SendEvent("ConfirmSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ConfirmAirBorne" && evt == "CancelSkill")
		{
			sm_instance.gmMainFsm.SendEvent("CancelSkill");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "AirBorneSelect" && evt == "DeployOpen") // 空投 button
		{
			// The airborne flow reuses the deploy events DeployOpen, DeployToArea, Deploy,
			// CancelDeploy and DeployClose, with SelectInfDeploy as its own selection event.
			sm_instance.gmMainFsm.SendEvent("DeployOpen");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeployAirBorneUnit" && evt == "SelectInfDeploy") // 選擇空投部隊 Inf
		{
			sm_instance.gmMainFsm.SendEvent("SelectInfDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "AirBorneSelected" && evt == "DeployToArea") // 點一個空地
		{
			sm_instance.gmMainFsm.SendEvent("DeployToArea");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "AirBorne" && evt == "Deploy") // 確定空投
		{
			sm_instance.gmMainFsm.SendEvent("Deploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "AirBorne" && evt == "CancelDeploy") // 點取消空投
		{
			sm_instance.gmMainFsm.SendEvent("CancelDeploy");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "DeployAirBorne" && evt == "DeployClose") // 關閉佈署介面
		{
			sm_instance.gmMainFsm.SendEvent("DeployClose");
		}
		
		
		// 開啟戰報
		else if(sm_instance.gmMainFsm.ActiveStateName == "OpenIt" && evt == "ReportOpened") // 點中戰報
		{
			// Opening and then closing the report are the last events this method forwards.
			sm_instance.gmMainFsm.SendEvent("ReportOpened");
		}
		else if(sm_instance.gmMainFsm.ActiveStateName == "ReportOpened" && evt == "ReportClosed") // 關閉戰報
		{
			sm_instance.gmMainFsm.SendEvent("ReportClosed");
		}
	}
}
