/*
 * Menu that labels the store buttons and binds them to forwarders, which pass taps to the GUIStore
 * instance. Each forwarder checks the tap and the input lock first, so GUIStore is reached only on
 * an unlocked tap. OnEnable records this menu as the cutscene's source, so a transition started
 * from here leaves this menu.
 */
using UnityEngine;

public class GUIStoreMenu : MonoBehaviour {
    public exSpriteFont TechStoreText = null;
    public exSpriteFont ArchieveText = null;
    public exSpriteFont GeneralStoreText = null;
    public exSpriteFont RechargeStoreText = null;

    public UIButton GeneralBtn = null;
    public UIButton TechBtn = null;
    public UIButton RechargeBtn = null;
    public UIButton ArchieveBtn = null;         // 戰場經歷
      
    public exSpriteFont StoreMenuTitle = null;

	// Use this for initialization
	void Start () {
        GeneralStoreText.text = StringTable.ButtonGeneralStore;
        TechStoreText.text = StringTable.ButtonTechStore;
        RechargeStoreText.text = StringTable.ButtonRechargeStore;
        StoreMenuTitle.text = StringTable.TitleStoreMenu;

        // Bound once in Start; ArchieveBtn gets no delegate here.
        GeneralBtn.SetInputDelegate(EnterSpecialGeneralStore);
        TechBtn.SetInputDelegate(EnterTechBtn);
        RechargeBtn.SetInputDelegate(EnterRecharge);
	}

    void OnEnable() {
        CutScene.GetIt().from = this.gameObject;
    }

    public void EnterTechBtn(ref POINTER_INFO ptr) {
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;

        GUIStore.GetIt().EnterTechBtn(ref ptr);
    }

    /// <summary>
    /// Only TAP is forwarded, although GUIStore.EnterSpecialGeneralStore also accepts RELEASE.
    /// </summary>
    public void EnterSpecialGeneralStore(ref POINTER_INFO ptr) {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;

        GUIStore.GetIt().EnterSpecialGeneralStore(ref ptr);
    }

    public void EnterRecharge(ref POINTER_INFO ptr) {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		if(UIInputManager.GetIt().GetLock())
			return;

        GUIStore.GetIt().EnterRecharge(ref ptr);
    }
}
