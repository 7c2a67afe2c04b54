/*
 * Store card for buying a troop for a general. Initialize stores the General and Unit and fills
 * the avatar, description and name. A tap goes through PurchaseTroop, which checks the input
 * filter and lock. It then opens a buy confirm when the general and unit share a typeid, or a
 * refusal notice otherwise, and fires the PurchaseUnit tutorial event. Confirming calls Purchase,
 * which deducts game points, gives the general the unit at full HP, saves and returns to the
 * general list.
 */
using UnityEngine;
public class TroopInfo : MonoBehaviour {
	public UIButton purchaseBtn;
	public exSpriteFont btnText;
	public SpriteText Intro;
	public exSpriteFont TroopName;
	public EasyMotion2D.SpriteAnimation Avatar;
	General general;
	Unit unit;
	public bool InStore=true;
	void Start()
	{
		purchaseBtn.SetInputDelegate(PurchaseTroop);	
		btnText.text =StringTable.buttonbuy;
	}
	
	public void Initialize(General g,Unit u)
	{
		general=g;
		unit = u;
		EasyMotion2D.SpriteAnimationClip clip = u.GetIdleAnimClip();
		
		Avatar.Clear();
		Avatar.AddClip(clip, "Idle");
		Avatar.Play("Idle");
		Intro.Text = StringTable.UnitDesc[u.UnitID];
		TroopName.text = u.name;
	}

	void PurchaseTroop(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		   return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if (key != null && !key.EnableInput())
			return;
		if (UIInputManager.GetIt().GetLock())
			return;
		// The lock is taken and released within this call, so it is held only while the popup is
		// built, not while the player answers it.
		UIInputManager.GetIt().Lock("TapPurchaseTroop");
		if(general.typeid == unit.typeid)
		{
			GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.ConfirmBuyTroop (unit.price, unit.name));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate (
				StringTable.confirmYes, 
				Purchase, 
				StringTable.confirmNo, 
				null, 
				null, null);
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.Cantbuytroop);
			GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.confirmYes, null);
		}
		UIInputManager.GetIt().UnLock("TapPurchaseTroop");
		// This fires on every tap that passes the checks above, whether the purchase was offered
		// or refused.
		TutorialFSM.SetEvent("PurchaseUnit");
	}
	void Purchase(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		int price = unit.price;
		if (Profile.ProfileGamePoints >= price)
		{
			
			GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
			Profile.SetPlayerGamePoints(Profile.ProfileGamePoints-price);
			GUIResource.GetIt().Refresh();
			// Troop is set before UpdateEffect, the HP refill and Save, so these steps run against
			// the newly bought unit.
			general.Troop = unit.UnitID;
			general.UpdateEffect();
			general.CurrentHp = general.Hp;
			general.Save();	
			GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessBuyTroop(unit.name));
			// OK on the success popup calls GUIStore.ActiveGeneralList.
			GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, 
				GUIStore.ActiveGeneralList);
			
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
			
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failbuytroop);
			GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIStore.GetIt().EnterRecharge, StringTable.buttonclose, null, null, null);	
		}

	}
	public Unit GetUnit()
	{
		return unit;
	}
}
