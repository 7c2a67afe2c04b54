/*
 * Switches between the store's sub-screens and fills the tech, troop and skill lists. Each entry
 * handler ignores input unless the UI input lock is free, then takes the lock under its own key.
 * It points the shared CutScene at a target object, registers an init callback and starts the
 * transition. The init methods lay pooled cards in a row 250 units apart, starting at x = -267.
 * They widen the MoveCamera's right bound for every card past the third, then release the key
 * their handler took. Other scripts reach the instance through GetIt, which returns whatever Awake
 * last stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIStore : MonoBehaviour {

    public GUIGeneralStore GeneralStore = null;
    public GUIRechargeStore RechargeStore = null;
    public GameObject SkillStore = null;
    public GameObject TechStore = null;
    
    public exSpriteFont SkillStoreTitle = null;
    public exSpriteFont GeneralStoreTitle = null;
    public exSpriteFont RechargeStoreTitle = null;
    public exSpriteFont TechStoreTitle = null;

    public MoveCamera moveCam = null;

    /// <summary>
    /// Set in Awake and returned by GetIt; it stays null until an instance has woken, so static
    /// callers must run after that.
    /// </summary>
    public static GUIStore sm_inst = null;
    
    public List<TroopInfo> TroopList = new List<TroopInfo>();
    public List<SkillItem> SkillList = new List<SkillItem>();
    /// <summary>
    /// Static, so the spawned tech cards are shared across all GUIStore instances; InitTechList
    /// clears and refills it on every entry.
    /// </summary>
    public static List<TechUpdate> TechLists = new List<TechUpdate>();

    void Awake() {
        sm_inst = this;
    }
    
    void Start() {
        SkillStoreTitle.text = StringTable.TitleSkill;
        GeneralStoreTitle.text = StringTable.TitleGeneral;
        RechargeStoreTitle.text = StringTable.TitleRecharge;
        if(TechStoreTitle != null) {
            TechStoreTitle.text = StringTable.TitleTech;
        }
    }
    
    public static GUIStore GetIt() {
        return sm_inst;
    }

    /// <summary>
    /// The "EnterTechList" lock taken here is released at the end of InitTechList, the callback
    /// added to the cutscene.
    /// </summary>
    public void EnterTechBtn(ref POINTER_INFO ptr) {
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;
		
		UIInputManager.GetIt().Lock("EnterTechList");
		CutScene cutscene = CutScene.GetIt();
        cutscene.to = TechStore;
        cutscene.SetDefaultDelegate();
        cutscene.AddDelegate(InitTechList);
        cutscene.BeginCutScene();
    }
    
    public void EnterSpecialGeneralStore(ref POINTER_INFO ptr) {
        // RELEASE too: leaving the skill store (GUISkillStore.ExitSkillStore) passes RELEASE only.
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP && ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;
		
		UIInputManager.GetIt().Lock("EnterGeneralStore");
		CutScene cutscene = CutScene.GetIt();
        cutscene.to = GeneralStore.gameObject;
        cutscene.SetDefaultDelegate();
        cutscene.AddDelegate(GeneralStore.InitGeneralStore);
        cutscene.BeginCutScene();
   }

    /// <summary>
    /// A true flag hides the button and deactivates its label's object tree; false shows the button
    /// and reactivates the label.
    /// </summary>
    void HideBtn(UIButton btn, exSpriteFont txt, bool tf) {

        btn.Hide(tf);
        txt.gameObject.SetActiveRecursively(!tf);
    }
    
    public void EnterRecharge(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        if (UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("EnterRecharge");
        CutScene cutscene = CutScene.GetIt();
        cutscene.to = RechargeStore.gameObject;
        cutscene.SetDefaultDelegate();
        cutscene.AddDelegate(RechargeStore.InitRechargeUI);
        cutscene.BeginCutScene();
    }

    /// <summary>
    /// Matches EnterRecharge but runs InitRechargeMoneyUI on the same RechargeStore object, under
    /// its own lock key.
    /// </summary>
    public void EnterExchange(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return; 
		
		UIInputManager.GetIt().Lock("CutToRechargeMoney");
		CutScene cutscene = CutScene.GetIt();
        cutscene.to = RechargeStore.gameObject;
        cutscene.SetDefaultDelegate();
        cutscene.AddDelegate(RechargeStore.InitRechargeMoneyUI);
        cutscene.BeginCutScene();
    }

    /// <summary>
    /// A unit gets a card only when its country equals the player's nation and that nation is GER,
    /// ALI or SUV. Any other nation value produces no cards. The lock release at the end must stay,
    /// or later taps would see the input lock held.
    /// </summary>
    void InitTechList() {
		TechLists.Clear();
		
        moveCam.enabled = true;
        moveCam.Axis_X = true;
        moveCam.ResetCamera();
        moveCam.Left = -512.0f;
        Transform TechUnit = PoolManager.Pools["UI"].prefabs["TechUnit"];

        TechUpdate t = null;
        Vector3 Pos = new Vector3(-267,-45,15);
        int cnt = 0;
        foreach(KeyValuePair<string, Unit> kt in UnitMgr.Units) {
			if((Profile.GetNation() == NationID.EM_GER && kt.Value.country == NationID.EM_GER) ||
			  (Profile.GetNation() == NationID.EM_ALI && kt.Value.country == NationID.EM_ALI) ||
			  (Profile.GetNation() == NationID.EM_SUV && kt.Value.country == NationID.EM_SUV)) {
            t = PoolManager.Pools["UI"].Spawn(TechUnit).GetComponent<TechUpdate>();
            t.Initialize(kt.Value);
            t.transform.localPosition = Pos;
			TechLists.Add(t);
            Pos.x += 250;
            cnt++;				
			}
        }
        // The camera scrolls only when more than three cards exist. For example, 5 cards add 256 ×
        // (5 - 3) = 512 to moveCam.Right.
        if(cnt > 3)
            moveCam.Right += 256.0f * (cnt - 3);
		UIInputManager.GetIt().UnLock("EnterTechList");
    }
    
    public void UpdateTechList(string id, string next) {
    }

    /// <summary>
    /// Static, and unlike the other entry handlers it replaces the cutscene delegate with
    /// SetDelegate and leaves cutscene.to unchanged.
    /// </summary>
    public static void ActiveGeneralList(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        if (UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("ViewGeneralList");
        CutScene cutscene = CutScene.GetIt();
        cutscene.SetDelegate(GUIGeneralStore.GetIt().InitGeneralList);
        cutscene.BeginCutScene();
    }

	/// <summary>
	/// Rebuilds the troop cards for the general carried by the tapped control.
	/// GeneralInfoUI.PayPurchase stores the newly bought general in the success popup's middle
	/// button for this purpose.
	/// </summary>
	public void ActiveTroopUI(ref POINTER_INFO ptr) {
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;
		
		UIInputManager.GetIt().Lock("ActiveTroopUI");			
		
		moveCam.enabled = true;
        moveCam.Axis_X = true;
        moveCam.ResetCamera();
        moveCam.Left = -512.0f;
        // Despawns every object in the shared "UI" pool, not only troop cards, before the new
        // cards are spawned.
        PoolManager.Pools["UI"].DespawnAll();

		
		Transform TroopUnit = PoolManager.Pools["UI"].prefabs["TroopInfo"];
		TroopList.Clear();
		
		Vector3 Pos = new Vector3(-267,-45,30);
        // Precondition: the tapped control implements IEZDragDrop and its Data is a General,
        // otherwise the cast throws.
        General g = (General)(ptr.targetObj as IEZDragDrop).Data;
        int cnt = 0;
		// A unit is kept if all three checks pass. It must belong to the player's nation when that
		// nation is GER, SUV or ALI, with no country filter for any other nation. It must be
		// enabled in the profile's tech list. Its typeid must match the general's.
		foreach(KeyValuePair<string, Unit> kt in UnitMgr.Units) {
			if((Profile.GetNation() == NationID.EM_GER && kt.Value.country != NationID.EM_GER))
				continue;
			if(Profile.GetNation() == NationID.EM_SUV && kt.Value.country != NationID.EM_SUV)
				continue;
			if(Profile.GetNation() == NationID.EM_ALI && kt.Value.country != NationID.EM_ALI)
				continue;
			
			if(!Profile.GetTechEnable(kt.Value.UnitID))
				continue;
			
			if(g.typeid != kt.Value.typeid)
				continue;
			
			Transform newTransform = PoolManager.Pools["UI"].Spawn(TroopUnit);
			newTransform.localPosition = Pos;				

			TroopInfo troop = newTransform.GetComponent<TroopInfo>();
			TroopList.Add(troop);
			troop.Initialize(g, kt.Value);
			
			Pos.x += 250;
			cnt++;
		}
        if(cnt > 3)
            moveCam.Right += 256.0f * (cnt - 3);

		TutorialFSM.SetEvent("ActiveTroopUI"); 
		UIInputManager.GetIt().UnLock("ActiveTroopUI");
	}
    
    public void EnterSkillStore(ref POINTER_INFO ptr) {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        if (UIInputManager.GetIt().GetLock())
            return; 

        UIInputManager.GetIt().Lock("EnterSkillStore");
        CutScene cutscene = CutScene.GetIt();
        cutscene.to = SkillStore.gameObject;
        cutscene.SetDefaultDelegate();
        cutscene.AddDelegate(InitSkillStore);
        cutscene.BeginCutScene();
    }

    /// <summary>
    /// Run as a cutscene callback from EnterSkillStore. It spawns one card for each entry in
    /// Skill.SkillTable, each bound to the currently selected general, then releases the
    /// "EnterSkillStore" lock.
    /// </summary>
    public void InitSkillStore() {
        moveCam.enabled = true;
        moveCam.Axis_X = true;
        moveCam.ResetCamera();
        moveCam.Left = -512.0f;
        PoolManager.Pools["UI"].DespawnAll();

        Transform skill = PoolManager.Pools["UI"].prefabs["SkillInfo"];
        Vector3 pos = new Vector3(-267,-45,345);
        SkillList.Clear();
        foreach(KeyValuePair<int, Skill> kt in Skill.SkillTable) {
            Transform skillTran = PoolManager.Pools["UI"].Spawn(skill);
            // Sets world position, whereas the tech and troop cards set localPosition.
            skillTran.position = pos;
            SkillItem skill_pre = skillTran.GetComponent<SkillItem>();
            General g = GeneralMgr.GetIt().CurSelectGeneral;
            skill_pre.Initialize(kt.Value, g, true);
            SkillList.Add(skill_pre);
            pos.x += 250;
        }
        // Uses the table count instead of a counter because every skill gets a card.
        if(Skill.SkillTable.Count > 3)
            moveCam.Right += 256.0f * (Skill.SkillTable.Count - 3);
        TutorialFSM.SetEvent("InitSkillUI"); 
        UIInputManager.GetIt().UnLock("EnterSkillStore");
    }
    
    void OnEnable() {
		
	}

	void OnDisable() {
		
	}
}
