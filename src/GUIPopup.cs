/*
 * Holds the shared popup panels and exposes them through a static instance set in Start. Other
 * screens reach them through GetIt, as the general store does with fail. The class opens the
 * general info panel for the current unit and shows the level-up award.
 */
using UnityEngine;

public class GUIPopup : MonoBehaviour
{
	private static GUIPopup sm_popup;
	public ConfirmPanelOKCancel ConfirmPanel;
	public ConfirmPanelOKCancel success;
	public ConfirmPanelOKCancel fail;
	public GeneralPopWindow GeneralInfoPanel;
	public TroopPopWindow TroopInfoPanel;
	public SkillInfoWindow SkillInfoPanel;
	public LevelupPanel LevelUpWindow;

	//=============================================================================
	void Start()
	{
		sm_popup = this;
	}
	//=============================================================================
	public static GUIPopup GetIt()
	{
		return sm_popup;
	}
	//=============================================================================	
	public void GeneralInfoPopup()
	{
		// The lock is taken and released within this call, so it only refuses to open while
		// another flow holds the lock. With no current unit, nothing opens.
		if(UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("PopGeneralInfo");
  	if(UnitBase.CurrentUnit != null)
  	{
  		GeneralInfoPanel.GetComponent<UIPanel>().BringIn();
  		GeneralInfoPanel.Initialize(UnitBase.CurrentUnit.UnitGeneral);
  	}
	  UIInputManager.GetIt().UnLock("PopGeneralInfo");
	}
	
	//=============================================================================
	public void PopLevelupInGame(General general)
	{
    // Only the local player's generals trigger the window.
    if(general.player != PlayerManager.GetIt().GetLocalPlayer())
      return;
		LevelUpWindow.GetComponent<UIPanel>().BringIn();
		LevelUpWindow.SetAwardMsg(StringTable.LevelUpMessage(general.name), 500);
		LevelUpWindow.SetAwardValue(1);
		LevelUpWindow.SetConfirmDelegate(StringTable.buttonok , null);
		LevelUpWindow.MiddleBtn.data = general;
		// Adds the 500 game points named in the message and refreshes the resource display to show
		// them.
		Profile.ProfileGamePoints += 500;
		GUIResource.GetIt().Refresh();
	}
}
