/*
 * Card for one general in the player's roster. Initialize shows the name, portrait and star and
 * sets what the action button does from the general's troop and deploy state. Refresh then shows
 * the rank plus either the troop's animation, name and HP bar or a mask when there is no troop.
 * Update keeps the HP text and bar current each frame. Taps on the portrait and unit buttons open
 * the general or troop popup under a short input lock. The action button opens the troop store,
 * offers a paid troop upgrade through TapRemove and UpgradeUnit, or does nothing while the general
 * is deployed.
 */
using UnityEngine;


public class UnitInfo : MonoBehaviour {
	public exSprite avatar;
	public UIStateToggleBtn generalInfo;
	public UIButton unitInfo;
	public exSpriteFont GeneralName;
	public exSpriteFont RankText;
	public exSpriteFont UnitName;
	public exSpriteFont UnitNum;
	public exSprite HpBar;
	public GameObject GeneralStar;
	public EasyMotion2D.SpriteAnimation Avatar;
	public UIButton Remove;
	public exSpriteFont RemoveText;
	General general;
	public bool InStore=true;

	void OnEnable()
	{
		generalInfo.SetInputDelegate(PopGeneralInfoWindow);
		unitInfo.SetInputDelegate(PopUnitInfoWindow);
	}

	void TapRemove(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		if (UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("TapRemove");
		Unit unit =UnitMgr.GetIt().FindUnit(general.Troop);
		if (unit!=null)
		{
			// If GetEnabledUpgradeTech returns the unit's own ID, there is no upgrade to offer,
			// and the player gets a one-button refusal.
			string id = UnitMgr.GetEnabledUpgradeTech(unit);
			Debug.Log ("Upgrade unit id = " + id);
			if(id == unit.UnitID)
			{
				GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_ONE_BTN);
				GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.FailUpgradeUnit (unit.name));
				GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(null, null, null, null, StringTable.confirmYes, null);
			}
			else
			{
				Unit new_unit = UnitMgr.Units[id];
				Unit cur_unit = UnitMgr.Units[unit.UnitID];
				// An upgrade costs 15 points per point of price difference: prices 40 and 60 give
				// (60-40)*15 = 300. A cheaper target clamps the price to 0.
				int price = (new_unit.price - cur_unit.price)*15;
				price = Mathf.Max(0,price);
				GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_TWO_BTN);
				GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.ConfirmUpgradeUnit (price, new_unit.name));
				GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate (
					StringTable.confirmYes, 
					UpgradeUnit, 
					StringTable.confirmNo, 
					null, 
					null, null);
			}
		}
		UIInputManager.GetIt().UnLock("TapRemove");
	}

	void UpgradeUnit(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		Unit unit =UnitMgr.GetIt().FindUnit(general.Troop);
		// The target and price are recomputed from the general's current troop, not carried over
		// from TapRemove.
		string id = UnitMgr.GetEnabledUpgradeTech(unit);
		Unit new_unit = UnitMgr.Units[id];
		Unit cur_unit = UnitMgr.Units[unit.UnitID];
		int price = (new_unit.price - cur_unit.price)*15;
		price = Mathf.Max(0,price);
		if (Profile.ProfileGamePoints >= price)
		{
			
			GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessUpgradeUnit(new_unit.name));
			GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
			
			// Troop changes before SaveUpgrade and Refresh, so the save and the card's redraw pick
			// up the new unit.
			general.Troop = new_unit.UnitID; 
			
			Profile.SetPlayerGamePoints(Profile.ProfileGamePoints-price);
			GUIResource.GetIt().Refresh();
			general.SaveUpgrade();
			Refresh();
			
		}
	}
	void PopUnitInfoWindow(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		Debug.Log(ptr.targetObj.gameObject.name);
		if (key != null && !key.EnableInput())
			return;
		if (UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("PopUnitInfoWindow");	
			
		Unit unit = UnitMgr.GetIt().FindUnit(general.Troop);
		// A general with no troop is offered one instead: yes opens the troop store, and the
		// general is attached as Data on the panel's LeftBtn.
		if (unit==null)
		{
			Debug.Log("general troop null");

			GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.ConfirmAssignUnit (general.name));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(
				StringTable.confirmYes, 
				GUIStore.GetIt().ActiveTroopUI, 
				StringTable.confirmNo, 
				null, 
				null, null);		
			GUIPopup.GetIt().ConfirmPanel.LeftBtn.Data = general;

			// The lock must also be released on this early return; otherwise GetLock stays true
			// and later taps are ignored.
			UIInputManager.GetIt().UnLock("PopUnitInfoWindow");
			return;
		}
		GUIPopup.GetIt().TroopInfoPanel.gameObject.GetComponent<UIPanel>().BringIn();
		GUIPopup.GetIt().TroopInfoPanel.Initialize(general,this);
		UIInputManager.GetIt().UnLock("PopUnitInfoWindow");

	}

	void PopGeneralInfoWindow(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		   return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		Debug.Log(ptr.targetObj.gameObject.name);
		if (key != null && !key.EnableInput())
			return;
		if (UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("PopGeneralInfoWindow");
		GUIPopup.GetIt().GeneralInfoPanel.gameObject.GetComponent<UIPanel>().BringIn();
		GUIPopup.GetIt().GeneralInfoPanel.Initialize(general,this);
		UIInputManager.GetIt().UnLock("PopGeneralInfoWindow");
	}

	public void Initialize(General g)
	{
		general=g;
		GeneralName.text = general.name;
		int index= avatar.atlas.GetIndexByName(general.avatar_name);
		avatar.SetSprite(avatar.atlas, index);
		
		// There are three states. With no troop ("empty", empty or null), the button becomes Buy
		// and opens the troop store with the general as data. An undeployed troop offers an
		// upgrade. A deployed troop shows the engaged text and clears the delegate.
		if(general.Troop =="empty" ||general.Troop==string.Empty || general.Troop ==null)
		{
			Remove.SetInputDelegate(GUIStore.GetIt().ActiveTroopUI);
			Remove.data= general;
			RemoveText.text = StringTable.buttonbuy;
		}
		else if(!general.Deploy)
		{
			Remove.SetInputDelegate(TapRemove);
			RemoveText.text = StringTable.ButtonUpgrade;
		}
		else
		{
			Remove.SetInputDelegate(null);
			RemoveText.text = StringTable.EngageText;
		}
		// The star is only ever hidden here, so it stays as the prefab set it for special
		// generals.
		if(!general.isSpecial)
			GeneralStar.active =  false;
		Avatar.Clear();
		
		Refresh();
	}

	void Update()
	{
		Unit unit = UnitMgr.GetIt().FindUnit(general.Troop);
		if (unit != null)
		{
			UnitNum.text = "HP"+general.CurrentHp;
			// The bar width scales current HP to 66 units at full HP: 30 of 120 HP gives
			// 30*1.0/120*66 = 16.5. The 1.0f keeps the division from truncating to an integer.
			HpBar.width = general.CurrentHp*1.0f/general.Hp*66;
		}
	}

	public void Refresh()
	{
		RankText.text = StringTable.RankName[general.Level];
		Unit unit = UnitMgr.GetIt().FindUnit(general.Troop);
		if (unit != null)
		{
			// Stop and Clear run first, so only the clip added below is on the avatar.
			Avatar.Stop();
			Avatar.Clear();
			UnitName.text = unit.name;
			EasyMotion2D.SpriteAnimationClip clip = unit.GetIdleAnimClip();
			Avatar.AddClip(clip, "Idle");
			Avatar.Play("Idle");
			UnitNum.text = "HP"+general.CurrentHp;
			HpBar.width = general.CurrentHp*1.0f/general.Hp*66;
		}
		else
		{
			Avatar.Stop();
			Avatar.Clear();
			// With no troop, the card shows the mask clip, the Unknown name, HP0 and an empty bar.
			EasyMotion2D.SpriteAnimationClip clip = Unit.GetUnitMask();
			Avatar.AddClip(clip, "Mask");
			Avatar.Play("Mask");
			UnitName.text = StringTable.Unknown;
			UnitNum.text = "HP0";
			HpBar.width =0;
		}
	}
}
