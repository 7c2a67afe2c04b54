/*
 * Popup showing a general's current troop. Both Initialize overloads look up the Unit from
 * general.Troop, show its name and idle animation and call Refresh. Refresh writes the five stat
 * bonuses and the description and sets whether the supply button is visible. The close button
 * hides the window. The supply button goes through PaySupply, which prices the missing HP and asks
 * for confirmation. Supply then recomputes the same price, deducts game points, restores the
 * general's HP and refreshes the window and the resource display.
 */
using UnityEngine;

public class TroopPopWindow : MonoBehaviour {
	public exSpriteFont TroopName;
	public exSpriteFont HAttack;
	public exSpriteFont HDef;
	public exSpriteFont SAttack;
	public exSpriteFont ADef;
	public exSpriteFont SDef;
	public SpriteText TroopIntro;
	public EasyMotion2D.SpriteAnimation TroopAnim;
	public UIButton CloseBtn;
	public UIButton SupplyBtn;
	public exSpriteFont SupplyText;
	General general;
	UnitInfo info;
	public bool InStore=true;
	/// <summary>
	/// Delegates are assigned in OnEnable, so they are set again each time the window is shown.
	/// </summary>
	void OnEnable()
	{	
		CloseBtn.SetInputDelegate(CloseWindow);
		SupplyBtn.SetInputDelegate(PaySupply);
	}

	/// <summary>
	/// This overload also keeps the UnitInfo card that opened the window; the other overload leaves
	/// the earlier value in place.
	/// </summary>
	public void Initialize(General g, UnitInfo _info)
	{
		general= g;
		info = _info;
		// FindUnit's result is used without a null check, so general.Troop must name a known unit
		// when the window is opened.
		Unit unit= UnitMgr.GetIt().FindUnit(general.Troop);
		TroopName.text = unit.name;
		TroopAnim.Clear();
		EasyMotion2D.SpriteAnimationClip clip = unit.GetIdleAnimClip();
		TroopAnim.AddClip(clip, "Idle");
		TroopAnim.Play("Idle");
		Refresh();
	}

	public void Initialize(General g)
	{
		general= g;
		Unit unit= UnitMgr.GetIt().FindUnit(general.Troop);
		TroopName.text = unit.name;
		TroopAnim.Clear();
		EasyMotion2D.SpriteAnimationClip clip = unit.GetIdleAnimClip();
		TroopAnim.AddClip(clip, "Idle");
		TroopAnim.Play("Idle");
		
		Refresh();
	}

	void Refresh()
	{
		Unit unit= UnitMgr.GetIt().FindUnit(general.Troop);
		//Unit abilites
		HAttack.text = StringTable.HAttack + " +"+unit.HAttack.ToString();
		HDef.text = StringTable.HDef + " +"+unit.DefTank.ToString();
		SAttack.text = StringTable.SAttack + " +"+unit.SAttack.ToString();
		ADef.text = StringTable.ADef + " +"+unit.DefAir.ToString();
		SDef.text =StringTable.SDef + " +"+unit.DefInf.ToString();
		TroopIntro.Text = StringTable.UnitDesc[unit.UnitID];

		// AI-controlled or remote commanders can't be resupplied from here, so the supply button
		// is hidden; for the player's own commander it is shown again.
		if(general.AIControl || general.Remote)
		{
			SupplyBtn.gameObject.SetActiveRecursively(false);
		}
		else
		{
			SupplyBtn.gameObject.SetActiveRecursively(true);
		}
	}

	void CloseWindow(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		   return;
		this.gameObject.SetActiveRecursively(false);
	}

	void PaySupply(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		   return;
		UIInputKey key = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if (key != null && !key.EnableInput())
			return;
		Unit unit = UnitMgr.GetIt().FindUnit(general.Troop);
		if (unit == null)
			return;
		// Any HP difference opens the confirm; a general at full HP gets a one-button notice
		// instead.
		if(general.CurrentHp != general.Hp)
		{
			GUIPopup.GetIt().ConfirmPanel.Popup (MessageBoxType.MB_TWO_BTN);
			// Supply costs 5 game points per missing HP: Hp 100 and CurrentHp 60 give (100-60)*5 =
			// 200. Max clamps the price to 0 if CurrentHp exceeds Hp.
			int price = (general.Hp -general.CurrentHp)*5;
			price = Mathf.Max(0,price);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg (StringTable.ConfirmSupply(price));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate (
				StringTable.confirmYes, 
				Supply, 
				StringTable.confirmNo, 
				null, 
				null, null);
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.NoNeedSupply);
			GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
		}

	}
	void Supply(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		// The confirm delegate only receives the pointer event, so the price is recomputed here.
		// It matches the figure shown in the popup as long as HP hasn't changed in between.
		int price = (general.Hp -general.CurrentHp)*5;
		price = Mathf.Max(0,price);
		// A balance exactly equal to the price suffices, as in the other purchases.
		if (Profile.ProfileGamePoints >= price)
		{
			
			GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
			Profile.SetPlayerGamePoints(Profile.ProfileGamePoints-price);
			// RestoreHp runs before Refresh and the resource refresh, so both see the state after
			// payment.
			general.RestoreHp(true);
			Refresh ();
			GUIResource.GetIt().Refresh();	

			GUIPopup.GetIt().success.SetConfirmMsg(StringTable.supplySuccess);
			GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
			
		}
		else
		{
			
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);

			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.supplyFail);

			// Recharge opens GUIStore's recharge screen; close dismisses the popup with no action.
			GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIStore.GetIt().EnterRecharge, StringTable.buttonclose, null, null, null);	
		}		
	}
}
