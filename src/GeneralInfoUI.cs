/*
 * Card showing one general. Initialize fills in the name, rank, avatar, pooled skill buttons,
 * special star, price, attack, defence and unit type. Buying runs in two steps: PurchaseGeneral
 * shows a confirm popup whose buy button calls PayPurchase. PayPurchase spends game points, saves
 * a local-player clone and removes the original from the store. It then rebuilds the store, and
 * the success popup leads to GUIStore.ActiveTroopUI for the new general. Tapping a skill button
 * opens the skill info panel for that skill and this general.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneralInfoUI : MonoBehaviour {
    public bool InStore = true;
    public exSprite moneyIcon = null;
    public exSpriteFont money = null;

    public exSprite avatar = null;
    
    public UIButton generalInfo = null;
    public UIButton puchase = null;
    public exSpriteFont puchaseText = null;
    
    public exSpriteFont GeneralName = null;
    public exSpriteFont generalRank = null;
    public exSpriteFont Attack = null;
    public exSpriteFont Defence = null;
    public exSpriteFont UnitType = null;

    public GameObject GeneralStar = null;
    
    /// <summary>
    /// Set only by Initialize; PurchaseGeneral, PayPurchase, TapSkill and GetGeneral all read it,
    /// so Initialize must run first.
    /// </summary>
    private General general = null;

    public Vector3 skillpos = new Vector3();
    public float skill_y = 0.0f;
    private List<UIStateToggleBtn> skills = new List<UIStateToggleBtn>();

    void OnEnable() {
        puchase.SetInputDelegate(PurchaseGeneral);
    }
    
    public void Initialize(General g) {
        general = g;

        if(GeneralName == null) {
            Debug.LogWarning("General Init = null");
        }
       
        GeneralName.text = g.name;

        puchaseText.text = StringTable.buttonbuy;

        // General.Level indexes StringTable.RankName directly.
        generalRank.text = StringTable.RankName[general.Level];

        // set avatar
        int index = avatar.atlas.GetIndexByName(general.avatar_name);
        avatar.SetSprite(avatar.atlas, index);

        // set skills
        Vector3 skillPos = skillpos;
        // Skill buttons start at skillpos offset from this card's world position and move right by
        // skill_y each. For example, skill_y 60 puts the third button 120 units to the right of
        // the first.
        if(general.SkillIDs.Count > 0) {
            Transform skill = PoolManager.Pools["UI"].prefabs["UISkillItemNormal"];
            foreach(KeyValuePair<int, Skill> kt in general.SkillIDs) {
                Transform skillTran = PoolManager.Pools["UI"].Spawn(skill);
                skillTran.position = skillPos + this.transform.position;
                UIStateToggleBtn tog = skillTran.GetComponent<UIStateToggleBtn>();
                tog.SetToggleState("skill" + kt.Value.SkillId);
                tog.controlIsEnabled = false;
                TapSkillBtn tap = skillTran.GetComponent<TapSkillBtn>();
                // The skill id stored here is what TapSkill later reads back from Data.
                tap.TapBtn.Data = kt.Value.SkillId;
                tap.TapBtn.SetInputDelegate(TapSkill);
                skills.Add(tog);
                skillPos.x += skill_y;
            }
        }

        // Set is special general
        if(!general.isSpecial)
            GeneralStar.active = false;

        // set price
        index = moneyIcon.atlas.GetIndexByName("img_gamepoint_icon");
        moneyIcon.SetSprite(moneyIcon.atlas, index);

        money.text = general.price.ToString();
        
        // Red means above the manager's standard value and green means at or below it. For
        // example, with StdAttack 50, Atk 60 shows red and Atk 50 shows green.
        if(general.Atk > GeneralMgr.GetIt().StdAttack) {
            Attack.topColor = Color.red;
            Attack.botColor = Color.red;
        }else {
            Attack.topColor = Color.green;
            Attack.botColor = Color.green;
        }
        Attack.text = StringTable.Attack + ": " + general.Atk;

        if(general.Def > GeneralMgr.GetIt().StdDefence) {
            Defence.topColor = Color.red;
            Defence.botColor = Color.red;
        }else {
            Defence.topColor = Color.green;
            Defence.botColor = Color.green;
        }
            
        Defence.text = StringTable.Defence + ": " + general.Def;
        UnitType.text = StringTable.GeneralType + ": " + StringTable.UnitType[general.typeid];
    }

    private void PurchaseGeneral(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        // The UIInputKey component is optional; when present and reporting input disabled, the tap
        // is ignored before the lock is checked.
        UIInputKey inkey = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
              
        if(inkey != null && inkey.EnableInput() == false)
            return;

        if (UIInputManager.GetIt().GetLock())
            return; 
     
        UIInputManager.GetIt().Lock("TapPurchaseGeneral");
        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmBuyGeneralWithOil(general.price, generalRank.text, GeneralName.text));
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.buttonbuy, PayPurchase, StringTable.buttonclose, null, null, null);
        // The confirm panel's left button carries the general being bought.
        GUIPopup.GetIt().ConfirmPanel.LeftBtn.Data = general;
        UIInputManager.GetIt().UnLock("TapPurchaseGeneral");
        TutorialFSM.SetEvent("PurchaseGeneral");
    }

    private void PayPurchase(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        // No lock check at the start. Equal points succeed: with 1200 points and price 1000, 200
        // remain.
        if(Profile.ProfileGamePoints >= general.price) {
            UIInputManager.GetIt().Lock("EnterGeneralStore");
            
            GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
            Profile.SetPlayerGamePoints(Profile.ProfileGamePoints - general.price);
            GUIResource.GetIt().Refresh();
            // The clone is made before RemoveGeneral, so the saved copy is separate from the
            // store's entry. It is marked local-player and not AI-controlled.
            General newG = General.Clone(general);
            newG.AIControl = false;
            newG.PlayerType = PlayerControl.LOCAL_PLAYER;
            GeneralMgr.GetIt().SaveNewGeneral(newG);
            GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessBuyGeneral(generalRank.text, general.name));
            GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, GUIStore.GetIt().ActiveTroopUI);
            // GUIStore.ActiveTroopUI casts this Data back to General, so it must stay a General.
            GUIPopup.GetIt().success.MiddleBtn.Data = newG;

            GeneralMgr.GetIt().RemoveGeneral(general);
			
			// Rebuilt after RemoveGeneral so the bought general no longer appears in the store.
			GUIGeneralStore.GetIt().InitGeneralStore();
        } else {
            GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
            GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failbuygeneral);
            // On too few points, the recharge button goes through GUIStore.EnterRecharge.
            GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIStore.GetIt().EnterRecharge, StringTable.buttonclose, null, null, null);
        }
    }

    private void TapSkill(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        if (UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("TapSkill");
        // Data is the int skill id assigned to the button in Initialize.
        int skillId = (int)(ptr.targetObj as IEZDragDrop).Data;
        Skill sk = Skill.Find(skillId);
        GUIPopup.GetIt().SkillInfoPanel.GetComponent<UIPanel>().BringIn();
        GUIPopup.GetIt().SkillInfoPanel.Initialize(sk, general, InStore);
        UIInputManager.GetIt().UnLock("TapSkill");
    }

    private void TapGeneral(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns null until Initialize has run.
    /// </summary>
    public General GetGeneral() {
        return general;
    }
}
