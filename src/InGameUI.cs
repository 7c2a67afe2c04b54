using UnityEngine;

/// <summary>
/// Battle screen controller: the HUD buttons (deploy, recruit, end turn, options, air/ground
/// selection mode, war report, online ready), the skill and deploy panels, the selected
/// commander's avatar, and the way back from the stores. It sits on the HUD root beside GUIGame;
/// the cutscene switches that root off while a store is shown.
/// </summary>
public class InGameUI : MonoBehaviour
{
	protected static InGameUI sm_mgr;

	public DeployManager DeployBtnPanel;
	public SkillPanel SkillBtnPanel;
	public UIPanel AwardReportPanel;
	public SpriteText AwardReportMsg;
	public OptionMenu OptionPanel;

	public UIButton DeployBtn;
	public UIButton BuildBtn;
	public UIButton TurnOverBtn;
	public UIButton OptionBtn;
	public UIButton ModeBtn;
	public UIButton AwardReportBtn;
	public UIButton CloseAwardReportBtn;
	public UIButton NetReadyBtn;
	public UIButton GeneralBack;	// general store "Done"
	public UIButton SkillBack;		// skill store "Done"
	public UIButton RechargeBack;	// recharge/exchange store "Back"

	public GameCamera GameMoveCam;
	public MoveCamera StoreMoveCam;

	public exSprite Avatar;
	public exSpriteFont AvatarName;
	public exSpriteFont AvatarInfo;

	/// <summary>
	/// True: taps select air units (UnitAirObject); false: ground units, a tap on an air unit goes
	/// to the map.
	/// </summary>
	protected bool flyMode = false;
	bool avatarDirty = false;

	public static InGameUI GetIt()
	{
		return sm_mgr;
	}

	/// <summary>
	/// True while a battle screen exists; in the title scene the last one has been destroyed.
	/// </summary>
	public static bool InCampaign()
	{
		return sm_mgr != null;
	}

	void OnEnable()
	{
		sm_mgr = this;
	}

	void Start()
	{
		DeployBtn.SetInputDelegate(TapDeploy);
		BuildBtn.SetInputDelegate(TapRecruit);
		TurnOverBtn.SetInputDelegate(TapTurnOver);
		OptionBtn.SetInputDelegate(TapOption);
		ModeBtn.SetInputDelegate(TapMode);
		AwardReportBtn.SetInputDelegate(TapAwardReport);
		CloseAwardReportBtn.SetInputDelegate(TapCloseAwardReport);
		GeneralBack.SetInputDelegate(EnterGameScene);
		SkillBack.SetInputDelegate(GUISkillStore.ExitSkillStore);
		RechargeBack.SetInputDelegate(EnterGameScene);
		// Leaving the skill store goes back to the battle unless a store screen says otherwise.
		GUISkillStore.RegisterExitDel(EnterGameScene);

		DeployBtn.Text = StringTable.ButtonDeploy;
		BuildBtn.Text = StringTable.ButtonStore;
		TurnOverBtn.Text = StringTable.ButtonTurnOver;
		ModeBtn.Text = StringTable.ArmyMode;
		AwardReportBtn.Text = StringTable.AwardReportBtn;
		CloseAwardReportBtn.Text = StringTable.buttonclose;
		AwardReportMsg.Text = StringTable.AwardTips;

		// The ready button only exists online; BeginBattle removes it.
		if(PanzerClient.GetIt().NetWorkMode())
		{
			NetReadyBtn.SetInputDelegate(TapNetReady);
			NetReadyBtn.Text = StringTable.NetReady;
		}
		else
		{
			NetReadyBtn.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// RefreshAvatar() is called while a selection is changing (UnitBase.ImpSelect sets CurrentUnit
	/// after the call), so the avatar is drawn here once the selection has settled.
	/// </summary>
	void Update()
	{
		if(avatarDirty && UnitBase.CurrentUnit != null)
		{
			avatarDirty = false;
			RefreshAvatar(UnitBase.CurrentUnit.UnitGeneral);
		}
	}

	public bool GetMode()
	{
		return flyMode;
	}

	/// <summary>
	/// Switches the battle camera on once loading has finished.
	/// </summary>
	public void ActiveCamera()
	{
		GameMoveCam.enabled = true;
	}

	public GameCamera GetGameMoveCam()
	{
		return GameMoveCam;
	}

	public MoveCamera GetStoreMoveCam()
	{
		return StoreMoveCam;
	}

	public virtual void ShowSkillPanel(UnitBase unit)
	{
		SkillBtnPanel.ShowSkillPanel(unit);
	}

	/// <summary>
	/// Units still hide the panel while ExitCampaign tears down, after the panel is destroyed.
	/// </summary>
	public virtual void HideSkillPanel()
	{
		if(SkillBtnPanel != null)
		{
			SkillBtnPanel.HideSkillPanel();
		}
	}

	public virtual void RefreshAvatar()
	{
		avatarDirty = true;
	}

	public void RefreshAvatar(General general)
	{
		Avatar.SetSprite(Avatar.atlas, Avatar.atlas.GetIndexByName(general.avatar_name));
		AvatarName.text = general.name;
		AvatarInfo.text = "Lv" + general.Level + "  " + general.CurrentHp + "/" + general.Hp;
	}

	/// <summary>
	/// Opening the panel runs DeployManager.OnEnable, which undoes the unit selection.
	/// </summary>
	public void ShowDeployPanel()
	{
		DeployBtnPanel.GetComponent<UIPanel>().BringIn();
		DeployBtnPanel.Initialize();
	}

	/// <summary>
	/// Closing the panel the first time begins an offline campaign (DeployManager.OnDisable).
	/// </summary>
	public void HideDeployPanel()
	{
		if(!DeployBtnPanel.gameObject.active)
			return;
		DeployBtnPanel.Release();
		DeployBtnPanel.GetComponent<UIPanel>().Dismiss();
	}

	protected void ImpDeploy()
	{
		ShowDeployPanel();
		if(UnitBase.CurrentUnit != null)
		{
			UnitBase.CurrentUnit.HideMovement();
			UnitBase.CurrentUnit.HideAttack();
			UnitBase.CurrentUnit = null;
		}
		PlayerIDType local = PlayerManager.GetIt().GetLocalPlayer();
		HexAreaManager.GetIt().HideDeploy(local);
		HexAreaManager.GetIt().ShowDeploy(local, DeployBtnPanel.DeployType);
	}

	/// <summary>
	/// Promote and supply are paid offline only; online their buttons show this notice.
	/// </summary>
	public void PopInNetWork(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		PopMessage(StringTable.InNetWork);
	}

	/// <summary>
	/// Back from a store to the battle: the cutscene hides the store shown (its "from") and brings
	/// this HUD back. The exit of the skill store passes RELEASE only.
	/// </summary>
	public void EnterGameScene(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		if(!KeyEnabled(ref ptr) || UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("EnterGameScene");
		CutScene cutscene = CutScene.GetIt();
		cutscene.to = gameObject;
		cutscene.SetDefaultDelegate();
		cutscene.AddDelegate(GameSceneEntered);
		cutscene.BeginCutScene();
	}

	/// <summary>
	/// The store's cards go back to the pool, as BackSelect does in the menu. The cutscene showed
	/// the whole HUD: its panels shown only on demand (closed on the way into a store, or modal
	/// over the HUD) and the ready button, offline or once ready, are hidden again; the opening
	/// deploy's panel opens again.
	/// </summary>
	void GameSceneEntered()
	{
		PoolManager.Pools["UI"].DespawnAll();
		if(DeployBtnPanel.GetInitDeploy())
			ShowDeployPanel();
		else
			HideDeployPanel();
		HideSkillPanel();
		AwardReportPanel.Dismiss();
		OptionPanel.gameObject.SetActiveRecursively(false);
		if(NetReadyBtn != null && (!PanzerClient.GetIt().NetWorkMode() || PanzerClient.GetIt().GetSelfReady()))
			NetReadyBtn.gameObject.SetActiveRecursively(false);
		UIInputManager.GetIt().UnLock("EnterGameScene");
	}

	void PopMessage(string msg)
	{
		GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_ONE_BTN);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(msg);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
	}

	/// <summary>
	/// While the tutorial filters input, only the control it points at answers.
	/// </summary>
	bool KeyEnabled(ref POINTER_INFO ptr)
	{
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		return key == null || key.EnableInput();
	}

	bool Accept(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return false;
		return KeyEnabled(ref ptr) && !UIInputManager.GetIt().GetLock();
	}

	/// <summary>
	/// The deploy button opens the deploy panel, or closes it when open.
	/// </summary>
	void TapDeploy(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		if(DeployBtnPanel.gameObject.active)
		{
			HideDeployPanel();
			TutorialFSM.SetEvent("DeployClose");
		}
		else
		{
			ImpDeploy();
			TutorialFSM.SetEvent("DeployOpen");
		}
	}

	void TapRecruit(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		HidePanelsForStore();
		GUIStore.GetIt().EnterSpecialGeneralStore(ref ptr);
	}

	/// <summary>
	/// Leaving for a store closes the skill and deploy panels without ending the opening deploy;
	/// GameSceneEntered opens its panel again.
	/// </summary>
	public void HidePanelsForStore()
	{
		HideSkillPanel();
		bool initDeploy = DeployBtnPanel.GetInitDeploy();
		DeployBtnPanel.SetInitDeploy(false);
		HideDeployPanel();
		DeployBtnPanel.SetInitDeploy(initDeploy);
	}

	/// <summary>
	/// Ends the local player's turn; online the other client is told through PanzerClient, and
	/// only once both players are ready.
	/// </summary>
	void TapTurnOver(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		if(PlayerManager.GetIt().GetLocalPlayer() != PlayerManager.GetIt().GetCurrentPlayer())
			return;
		if(!PanzerClient.GetIt().NetWorkMode())
		{
			Campaign.GetIt().TurnOver();
		}
		else if(!Campaign.GetIt().IsCampaign())
		{
			PopMessage(StringTable.NetReadyFirst);
		}
		else
		{
			PanzerClient.GetIt().TurnOver();
		}
	}

	void TapOption(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		rgGameRunTimeData.SetPause(true);
		OptionPanel.gameObject.SetActiveRecursively(true);
	}

	void TapMode(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		if(UnitBase.CurrentUnit != null)
			UnitBase.CurrentUnit.UndoSelect();
		flyMode = !flyMode;
		ModeBtn.Text = flyMode ? StringTable.FlyMode : StringTable.ArmyMode;
	}

	void TapAwardReport(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		AwardReportPanel.BringIn();
		TutorialFSM.SetEvent("ReportOpened");
	}

	void TapCloseAwardReport(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr))
			return;
		AwardReportPanel.Dismiss();
		TutorialFSM.SetEvent("ReportClosed");
	}

	/// <summary>
	/// Online: at least one unit must be on the map; readying closes the deploy panel, since the
	/// deployed units are sent to the other player.
	/// </summary>
	void TapNetReady(ref POINTER_INFO ptr)
	{
		if(!Accept(ref ptr) || PanzerClient.GetIt().GetSelfReady())
			return;
		if(DeployManager.SurviveUnitCount <= 0)
		{
			PopMessage(StringTable.NetDeployLeastOne);
			return;
		}
		HideDeployPanel();
		PanzerClient.GetIt().SendPlayerReady(ref ptr);
	}
}
