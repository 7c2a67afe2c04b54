/*
 * Shows one unit's tech upgrade card. Initialize fills the avatar, description and name from a
 * Unit and hides the upgrade button if that unit's tech is already enabled. A tap on the button
 * goes through UpgradeTap, which checks input filtering and the global input lock. It then either
 * reports a missing prerequisite tech or opens a two-button confirm whose yes button calls
 * Upgrade. Upgrade spends pay points, marks the tech enabled in Profile and hides the button.
 */
using UnityEngine;
public class TechUpdate : MonoBehaviour {
	public EasyMotion2D.SpriteAnimation Avatar;
	public UIButton upgradeBtn;
	public exSpriteFont TroopName;
	public exSpriteFont upgradeText;
	public SpriteText Intro;
	private Unit unit;

	void Start()
	{
		upgradeText.text = StringTable.UpgradeTech;
		upgradeBtn.SetInputDelegate(UpgradeTap);
	}

	public void Initialize(Unit u)
	{
		unit=u;
		// An enabled tech has nothing left to buy, so the button is hidden; nothing in this class
		// shows it again.
		if(Profile.GetTechEnable(unit.UnitID))
		{
			upgradeBtn.gameObject.SetActiveRecursively(false);
		}
		EasyMotion2D.SpriteAnimationClip clip = u.GetIdleAnimClip();

		Avatar.Clear();
		Avatar.AddClip(clip, "Idle");
		Avatar.Play("Idle");
		Intro.Text = StringTable.UnitDesc[u.UnitID];
		TroopName.text = u.name;
	}

	void UpgradeTap(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if (key != null && !key.EnableInput())
			return;
		if (UIInputManager.GetIt().GetLock())
			return;
		// Each unit names a prerequisite tech. If that tech isn't enabled, the upgrade is refused
		// with a one-button notice naming the prerequisite unit.
		string preUnitID = UnitMgr.GetPreNeedTech(unit.UnitID);
		if(!Profile.GetTechEnable(preUnitID))
		{
			GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_ONE_BTN);
			Debug.LogWarning("pre unit = "+preUnitID);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.FailUpgradeTech(UnitMgr.Units[preUnitID].name));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate (null, null, null, null, StringTable.confirmYes, null);
		}
		else
		{
			GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.ConfirmUpgradeTech (unit.name, unit.techCost));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate (
			StringTable.confirmYes, 
			Upgrade, 
			StringTable.confirmNo, 
			null, 
			null, null);
		}
	}
	void Upgrade(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		return;
		
		// Tech is paid in pay points, not game points, and an equal balance is enough: with 100
		// points and a techCost of 100 the upgrade goes through and leaves 0.
		if (Profile.PlayerPayPoints >= unit.techCost)
		{

			GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
			Profile.SetPlayerPayPoints(Profile.PlayerPayPoints-unit.techCost);
			GUIResource.GetIt().Refresh();
			
			GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessUpgradeTech(unit.name));
			GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);

			// The tech is recorded as enabled only on the paid branch, so a failed payment leaves
			// the button in place for another try.
			Profile.SetTechEnable(unit.UnitID);	
			
			upgradeBtn.gameObject.SetActiveRecursively(false);

		}
		else
		{
			
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
			
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.notenoughgoldupTech);
			GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIStore.GetIt().EnterRecharge, StringTable.buttonclose, null, null, null);	
		}		
	}
}
