/*
 * Shows one general's details in a popup panel and lets the player act on them: restore HP for
 * game points, level up for pay points, open troop or skill info, or go to the skill store through
 * an empty slot. Initialize stores the general, sets the avatar and troop animation, then calls
 * Refresh, which redraws stats and bars and rebuilds the row of pooled skill items and empty
 * slots. Each handler that hides the panel calls DespawnItems before deactivating it. OnEnable
 * wires the buttons each time the panel is shown, choosing local purchase handlers or a network
 * popup by client mode.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyMotion2D;

public class GeneralPopWindow : MonoBehaviour
{
	public UIButton PromptBtn;
	public exSpriteFont PromptText;
	public UIButton CloseBtn;

	public UIStateToggleBtn Rank;
	public exSpriteBorder ExBarSprite;
	public exSpriteFont PercentInfo;
	
	public exSpriteBorder HpBarSprite;
	public UIButton UnitInfoBtn;
		
	public UIButton SupplyBtn;
	public SpriteAnimation TroopAnim;
	public exSpriteFont SupplyText;
	public exSpriteFont TroopNum;
	public exSpriteFont TroopName;
	
	public exSpriteFont SkillTitle;
	public exSpriteFont TroopTitle;
	
	public exSprite avater;
	public exSpriteFont name;
	public exSpriteFont RankText;
	public exSpriteFont Level;
	public exSpriteFont Attack;
	public exSpriteFont Defence;
	public exSpriteFont UnitType;
		
	/// <summary>
	/// Set by Initialize and read by every handler and by Refresh, so Initialize must run before
	/// any tap or Refresh.
	/// </summary>
	private General general;
	/// <summary>
	/// Only the two-argument Initialize sets this. Promote refreshes it after a level-up, and
	/// CloseWindow clears it.
	/// </summary>
	private UnitInfo info;

	/// <summary>
	/// Selects store or in-game prefab variants in Refresh, keeps the supply and promote buttons
	/// visible for AI or remote generals, and is passed on to the skill info panel.
	/// </summary>
	public bool InStore = true;
	public bool InGameStore = true;
	
	/// <summary>
	/// Offset of the first skill item from the panel's position. Each later item or slot moves
	/// right by skill_y on x.
	/// </summary>
	public Vector3 skillpos;
	public float skill_y;
	private List<UIStateToggleBtn> skills = new List<UIStateToggleBtn>();
	
	private List<UIStateToggleBtn> slots = new List<UIStateToggleBtn>();
	
	/// <summary>
	/// SupplyBtn, UnitInfoBtn and TroopTitle may be unassigned, so they are null-checked, while the
	/// other referenced widgets must be set. In network mode both paid buttons open InGameUI's
	/// network popup instead of the local purchase flow.
	/// </summary>
	void OnEnable()
	{
		CloseBtn.SetInputDelegate(CloseWindow);
		
		if(!PanzerClient.GetIt().NetWorkMode()) 
			PromptBtn.SetInputDelegate(PayPromote);
		else 
			PromptBtn.SetInputDelegate(InGameUI.GetIt().PopInNetWork);
		if(SupplyBtn != null)
		{
			if(!PanzerClient.GetIt().NetWorkMode())
				SupplyBtn.SetInputDelegate(PaySupply);
			else
				SupplyBtn.SetInputDelegate(InGameUI.GetIt().PopInNetWork);
			SupplyText.text = StringTable.ButtonSupply;
		}
		if(UnitInfoBtn != null)
		{
			UnitInfoBtn.SetInputDelegate(PopTroopInfo);
		}
		PromptText.text = StringTable.ButtonPrompt;
		SkillTitle.text = StringTable.SkillInfoTitle;
		if(TroopTitle != null)
		{
			TroopTitle.text = StringTable.TroopInfoTitle;
		}
	}
	
	/// <summary>
	/// Also keeps a UnitInfo so Promote can refresh it. If the general's troop resolves to a unit,
	/// its idle clip plays and its name is shown; otherwise the unit mask clip plays under "Mask".
	/// </summary>
	public void Initialize( General g ,UnitInfo _info)
	{
		general = g;
		name.text = g.name;
		info = _info;
		int texture_index = avater.atlas.GetIndexByName(general.avatar_name);
		avater.SetSprite(avater.atlas, texture_index);
		
		Unit u = UnitMgr.GetIt().FindUnit(general.Troop);
		if(u != null && TroopAnim != null)
		{
			TroopAnim.Clear();
			SpriteAnimationClip anim = u.GetIdleAnimClip();
			TroopAnim.AddClip(anim, "Idle");
			TroopAnim.Play("Idle");
			TroopName.text = u.name;
		}
		else if(u == null && TroopAnim != null)
		{
			TroopAnim.Clear();
			SpriteAnimationClip anim = Unit.GetUnitMask(); 
			TroopAnim.AddClip(anim, "Mask");
			TroopAnim.Play("Mask");
		}
		Refresh();
	}
	
	/// <summary>
	/// Same as the other overload, but it leaves info as it was.
	/// </summary>
	public void Initialize( General g )
	{
		general = g;
		name.text = g.name;
		int texture_index = avater.atlas.GetIndexByName(general.avatar_name);
		avater.SetSprite(avater.atlas, texture_index);
		
		Unit u = UnitMgr.GetIt().FindUnit(general.Troop);
		if(u != null && TroopAnim != null)
		{
			TroopAnim.Clear();
			SpriteAnimationClip anim = u.GetIdleAnimClip();
			TroopAnim.AddClip(anim, "Idle");
			TroopAnim.Play("Idle");
			TroopName.text = u.name;
		}
		else if(u == null && TroopAnim != null)
		{
			TroopAnim.Clear();
			SpriteAnimationClip anim = Unit.GetUnitMask(); 
			TroopAnim.AddClip(anim, "Mask");
			TroopAnim.Play("Mask");
		}
		Refresh();
	}
	
	/// <summary>
	/// Taps do nothing when the general's troop does not resolve to a unit.
	/// </summary>
	private void PopTroopInfo(ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		Unit u = UnitMgr.GetIt().FindUnit(general.Troop);
		if(u == null) return;
		GUIPopup.GetIt().TroopInfoPanel.GetComponent<UIPanel>().BringIn();
		GUIPopup.GetIt().TroopInfoPanel.Initialize(general);
	}
	
	/// <summary>
	/// Supply costs 5 game points per missing HP; for example, Hp 100 and CurrentHp 80 cost 5 × 20
	/// = 100. A general at full HP gets a one-button notice instead of the confirmation.
	/// </summary>
	private void PaySupply(ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		UIInputKey ik = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(ik != null && !ik.EnableInput()) return;
		
		Unit u = UnitMgr.GetIt().FindUnit(general.Troop);
		if(u == null) return;
		if(general.CurrentHp != general.Hp)
		{
			GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
			int costpoint = 5*(general.Hp - general.CurrentHp);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmSupply(costpoint));
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, Supply, StringTable.confirmNo, null, null, null);
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.NoNeedSupply);
			GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
		}
	}
	
	/// <summary>
	/// The cost is recomputed when the player confirms, from the HP at that moment. On success it
	/// deducts the points, restores HP, and refreshes this window and the resource display. On a
	/// shortfall it offers recharge through TapRechargeMoney.
	/// </summary>
	private void Supply(ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		int costpoint = 5*(general.Hp - general.CurrentHp);
		// A balance equal to the cost suffices, as in Promote.
		if(Profile.ProfileGamePoints >= costpoint)
		{
			Debug.LogWarning("Current Game Point = " + Profile.ProfileGamePoints);
			GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
			Profile.SetPlayerGamePoints(Profile.ProfileGamePoints - costpoint);
			general.RestoreHp(true);
			Refresh();
			GUIResource.GetIt().Refresh();
			GUIPopup.GetIt().success.SetConfirmMsg(StringTable.supplySuccess);
			GUIPopup.GetIt().success.SetConfirmDelegate(null,null,null,null,"Ok",null);
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.supplyFail);
			GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, TapRechargeMoney, StringTable.buttonclose, null, null, null);
		}
	}
	
	/// <summary>
	/// Reached from the supply failure popup. It enters recharge first and then despawns the items
	/// and hides the panel.
	/// </summary>
	private void TapRechargeMoney( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		GUIStore.GetIt().EnterRecharge(ref ptr);
		DespawnItems();
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Reached from the promote failure popup. It despawns and hides first, then enters recharge.
	/// </summary>
	private void TapRecharge(ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		Debug.Log("TapRecharge GameObject = " + gameObject.name);
		DespawnItems();
		this.gameObject.SetActiveRecursively(false);
		GUIStore.GetIt().EnterRecharge(ref ptr);
	}
	
	// The pooled skill items and slots are not children of the panel, so hiding it leaves them shown.
	void DespawnItems()
	{
		for(int i=0;i<skills.Count;i++)
		{
			PoolManager.Pools["UI"].Despawn(skills[i].transform);
		}
		skills.Clear();
		for(int i=0;i<slots.Count;i++)
		{
			PoolManager.Pools["UI"].Despawn(slots[i].transform);
		}
		slots.Clear();
	}

	/// <summary>
	/// Returns null when no skill items exist, for example after DespawnItems or for a general with
	/// no skills.
	/// </summary>
	public UIStateToggleBtn GetFirstSkill()
	{
		if(skills.Count > 0) return skills[0];
		return null;
	}
	
	/// <summary>
	/// Returns null when every skill slot is filled or after DespawnItems.
	/// </summary>
	public UIStateToggleBtn GetFirstSlot()
	{
		if(slots.Count > 0) return slots[0];
		return null;
	}
	
	private void TapSkill( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		
		// Refresh stores the skill's SkillId in the tap button's Data, which is why the cast to
		// int holds.
		int skid = (int)((IEZDragDrop)ptr.targetObj).Data;
		Skill sk = Skill.Find(skid);
		
		if(InStore)
			Debug.LogError("GeneralPopWindow in store");
		GUIPopup.GetIt().SkillInfoPanel.GetComponent<UIPanel>().BringIn();
		GUIPopup.GetIt().SkillInfoPanel.Initialize(sk, general, this, InStore);
		// Advances the tutorial state machine on every skill tap.
		TutorialFSM.SetEvent("ClickSkill");
	}
	
	private void TapEmptySkillSlot( ref POINTER_INFO ptr )
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		UIInputKey ik = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(ik != null && !ik.EnableInput()) return;
		// Passes the same pointer on, so the TAP check in ActiveSkillStore also passes.
		ActiveSkillStore(ref ptr);
	}
	
	private void ActiveSkillStore( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		DespawnItems();
		gameObject.SetActiveRecursively(false);
		// Records the general as the current selection before the store opens, so the store knows
		// which general the skill is for.
		GeneralMgr.GetIt().CurSelectGeneral = general;
		GUIStore.GetIt().EnterSkillStore(ref ptr);
	}
	
	private void CloseWindow( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		UIInputKey ik = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(ik != null && !ik.EnableInput()) return;
		DespawnItems();
		this.gameObject.SetActiveRecursively(false);
		// Clearing info here means a later one-argument Initialize cannot cause Promote to refresh
		// a stale UnitInfo.
		info = null;
	}
	
	private void PayPromote( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		UIInputKey ik = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		if(ik != null && !ik.EnableInput()) return;
		int nextLevel = general.Level+1;
		if(nextLevel <= General.MaxLevel)
		{
			// LevelCost is indexed by the level being reached. At MaxLevel a one-button notice
			// appears instead of the confirmation.
			int prompoint = General.LevelCost[nextLevel];
			GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg( StringTable.ConfirmPromote(prompoint, general.name, nextLevel) );
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, Promote, StringTable.confirmNo, null, null, null);
		}
		else
		{
			GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg( StringTable.CantPromote(general.name) );
			GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(null,null,null,null,StringTable.buttonok,null);
		}
	}
	
	private void Promote( ref POINTER_INFO ptr)
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;
		
		int nextLevel = general.Level+1;
		// This indexes LevelCost without a bound check, so it must be reached only through
		// PayPromote's below-max path. It spends pay points, unlike Supply, which spends game
		// points.
		int prompoint = General.LevelCost[nextLevel];
		if(Profile.PlayerPayPoints >= prompoint)
		{
			Profile.SetPlayerPayPoints( Profile.PlayerPayPoints - prompoint );
			general.LevelUp(true);		
			Refresh();
			GUIResource.GetIt().Refresh();

			if(info != null) info.Refresh();
		}
		else
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failpromote);
			GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, new EZInputDelegate(TapRecharge), StringTable.buttonclose, null, null, null);
		}
	}

	public void Refresh()
	{
		float percentHp = 0f;
		Unit u = UnitMgr.GetIt().FindUnit(general.Troop);
		if(u != null && TroopNum != null)
		{
			TroopNum.text = "HP" + general.CurrentHp + "/" + general.Hp;
			if(HpBarSprite != null)
			{
				// For example, 80 of 100 HP gives 0.8, so the width is 38 + 330 × 0.8 = 302. The
				// bar runs from 38 when empty to 368 when full.
				percentHp = Mathf.Clamp01(general.CurrentHp*1.0f/general.Hp);
				HpBarSprite.width = 38f + 330f*percentHp;
			}
		}
		else if(u == null && TroopNum != null)
		{
			TroopNum.text = "HP0/0";
			TroopName.text = StringTable.Unknown;
			if(HpBarSprite != null)
			{
				HpBarSprite.width = 38f;
			}
		}
		
		// A stat is drawn red when it is above GeneralMgr's standard value and green when it is at
		// or below it.
		if(general.Atk > GeneralMgr.GetIt().StdAttack)
		{
			Attack.topColor = Color.red;
			Attack.botColor = Color.red;
		}
		else
		{
			Attack.topColor = Color.green;
			Attack.botColor = Color.green;
		}
		
		Attack.text = StringTable.Attack + ": " + general.Atk;
		if(general.Def > GeneralMgr.GetIt().StdDefence)
		{
			Defence.topColor = Color.red;
			Defence.botColor = Color.red;
		}
		else
		{
			Defence.topColor = Color.green;
			Defence.botColor = Color.green;
		}
		
		Defence.text = StringTable.Defence + ": " + general.Def;
		UnitType.text = StringTable.GeneralType + ": " + StringTable.UnitType[general.typeid];
		// Experience is a fraction of LevelExps for the current level. For example, Exp 150 of 400
		// gives 0.375, a width of 38 + 142.5 = 180.5 and a label of ceil(37.5) = 38%.
		float percent = Mathf.Clamp01(general.Exp * 1.0f / General.LevelExps[general.Level]);
		
		ExBarSprite.width = 38f + 380f*percent;
		int ceilpercentage = Mathf.CeilToInt(percent*100f);
		PercentInfo.text = ceilpercentage + "%";
		Level.text = "Lv" + general.Level + " " + StringTable.RankName[general.Level];
		// Outside the store, AI-controlled or remote generals lose the supply and promote buttons.
		// Nothing in Refresh turns them back on.
		if(general.AIControl || general.Remote)
		{
			if(!InStore)
			{
				if(SupplyBtn != null)
					SupplyBtn.gameObject.SetActiveRecursively(false);
				PromptBtn.gameObject.SetActiveRecursively(false);
			}
		}
		
		// The old items are cleared first so repeated Refresh calls do not stack spawned items.
		DespawnItems();
		// Exceeding the limit is only logged. Every skill is still spawned, and the slot loop then
		// adds none.
		if(general.SkillIDs.Count > general.MaxSkillNum) Debug.LogError("General Skill can not more than " + general.MaxSkillNum);
		Vector3 vpos = skillpos;
		if(general.SkillIDs.Count > 0)
		{
			Transform tprefab = null;
			if(InStore)			
				tprefab = PoolManager.Pools["UI"].prefabs["UISkillItem"];
			else
				tprefab = PoolManager.Pools["UI"].prefabs["UISkillItemInGame"];
			foreach(KeyValuePair<int,Skill> s in general.SkillIDs)
			{								
				// Items are placed relative to the panel's world position. A null skill entry is
				// despawned and skipped without advancing vpos, so no gap is left.
				Transform n = PoolManager.Pools["UI"].Spawn(tprefab);
				n.position = vpos+this.transform.position;
				UIStateToggleBtn sf = n.GetComponent<UIStateToggleBtn>();
				if(s.Value == null)
				{
					Debug.LogError("skill = null");
					PoolManager.Pools["UI"].Despawn(n);
					continue;
				}
				sf.SetToggleState("skill"+s.Value.SkillId);
				sf.controlIsEnabled = false;
				TapSkillBtn tapskill = n.GetComponent<TapSkillBtn>();
				tapskill.TapBtn.Data = s.Value.SkillId;
				sf.Text = s.Value.name;
				// Tap handlers are wired only for generals that are neither AI-controlled nor
				// remote.
				if(!general.AIControl && !general.Remote) tapskill.TapBtn.SetInputDelegate(TapSkill);
				skills.Add(sf);
				vpos.x += skill_y;
			}
		}
		
		// Fills the remaining capacity with empty slots after the skills. For example, MaxSkillNum
		// 4 with 1 skill adds 3 slots continuing to the right.
		for(int i=general.SkillIDs.Count;i<general.MaxSkillNum;i++)
		{
			Transform tprefab = null;
			if(InStore)
				tprefab = PoolManager.Pools["UI"].prefabs["UISkillSlot"];
			else
				tprefab = PoolManager.Pools["UI"].prefabs["UISkillSlotInGame"];
			Transform n = PoolManager.Pools["UI"].Spawn(tprefab);			
			n.position = vpos+this.transform.position;
			UIStateToggleBtn sf = n.GetComponent<UIStateToggleBtn>();
			sf.SetToggleState("Empty");
			sf.controlIsEnabled = false;
			sf.Text = StringTable.EmptyProfile;
			TapSkillBtn tapskill = n.GetComponent<TapSkillBtn>();
			if(!general.AIControl && !general.Remote) tapskill.TapBtn.SetInputDelegate(TapEmptySkillSlot);
			slots.Add(sf);
			vpos.x += skill_y;
		}
		// Updates the selected unit's info text and the in-game avatar to match the general's
		// changed values.
		if(UnitBase.CurrentUnit != null)
		{
			UnitBase.CurrentUnit.RefreshInfoText();
			InGameUI.GetIt().RefreshAvatar();
		}

	}
}
