/*
 * Runs the recharge store's two pages, one for money and one for oil, each a 2 by 4 grid of eight
 * price tiers. Each button locks input under its own key and starts a CutScene with the default
 * delegate plus that page's Init method. The Init method spawns the items from the "UI" pool and
 * releases the lock. OnEnable marks this screen as the cut scene's source.
 */
using UnityEngine;

public class GUIRechargeStore : MonoBehaviour
{
	public UIButton PurchaseMoney;
	public UIButton PurchaseOil;
   public exSpriteFont OilText;
	public exSpriteFont MoneyText;
	/// <summary>
	/// Set in Start, so GetIt returns null before that.
	/// </summary>
	private static GUIRechargeStore sm_inst;

  //=============================================================================
 	private void Start() {
		sm_inst = this; 
		// The money button opens the game-point items and the oil button opens the pay-point
		// items.
		PurchaseMoney.SetInputDelegate(ActiveRechargeMoneyUI);
		PurchaseOil.SetInputDelegate(ActiveRechargeUI);
		MoneyText.text = StringTable.RechargeGold;
		OilText.text = StringTable.RechargeOil;
	}


  //=============================================================================
  public static GUIRechargeStore GetIt() {
		return sm_inst;
	}
	//=============================================================================
	void OnEnable(){
		CutScene.GetIt().from = gameObject;
	}
	//=============================================================================
	public void ActiveRechargeMoneyUI(ref POINTER_INFO ptr)
	{
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		if(UIInputManager.GetIt().GetLock())
			return;
		// Unlike the general store, this has no UIInputKey check. InitRechargeMoneyUI releases the
		// "CutToRechargeMoney" lock.
		UIInputManager.GetIt().Lock("CutToRechargeMoney");
		CutScene.GetIt().SetDefaultDelegate();
		CutScene.GetIt().AddDelegate(InitRechargeMoneyUI);
		CutScene.GetIt().BeginCutScene();
		// The cut scene target is assigned after BeginCutScene is called.
		CutScene.GetIt().to = gameObject;
	}
	//=============================================================================
	
	public void ActiveRechargeUI(ref POINTER_INFO ptr)
	{
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		if(UIInputManager.GetIt().GetLock())
			return;
		UIInputManager.GetIt().Lock("EnterRecharge");
		CutScene.GetIt().SetDefaultDelegate();
		CutScene.GetIt().AddDelegate(InitRechargeUI);
		CutScene.GetIt().BeginCutScene();
		CutScene.GetIt().to = gameObject;
	}
	//=============================================================================
	public void InitRechargeUI()
	{
    // The camera is reset and frozen, and every pooled UI item is despawned before the grid is
    // built.
    GUIStore.GetIt().moveCam.ResetCamera();
		GUIStore.GetIt().moveCam.enabled = false;
		PoolManager.Pools["UI"].DespawnAll();
		Transform ItemPrefab = PoolManager.Pools["UI"].prefabs["PayPointItem"];
		// Columns sit at x = -300, -128, 44 and 216, which are 172 apart. Tiers 1 to 4 form the
		// top row at y = 110.
		Vector3 delta = new Vector3(-300, 110, -0.1f);
		Transform clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayPointItem PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_1);
		delta = new Vector3(-128, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_2);	
		delta = new Vector3(44, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_3);
    delta = new Vector3(216, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_4);
		// Tiers 5 to 8 form the bottom row at y = -150, in the same columns.
		delta = new Vector3(-300, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_5);
		delta = new Vector3(-128, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_6);	
		delta = new Vector3(44, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_7);
    delta = new Vector3(216, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		PayItem = clone.GetComponent<PayPointItem>();
		PayItem.Initialize(PriceTier.EM_PRICE_TIER_8);
		// Releases the key that ActiveRechargeUI locked.
		UIInputManager.GetIt().UnLock("EnterRecharge");
	}
	//=============================================================================	
	public void InitRechargeMoneyUI()
	{
    GUIStore.GetIt().moveCam.ResetCamera();
		GUIStore.GetIt().moveCam.enabled = false;
		PoolManager.Pools["UI"].DespawnAll();
		// Builds the same 2 by 4 layout as InitRechargeUI, but with GamePointItem prefabs.
		Transform ItemPrefab = PoolManager.Pools["UI"].prefabs["GamePointItem"];
		Vector3 delta = new Vector3(-300, 110, -0.1f);
		Transform clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GamePointItem GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_1);
		delta = new Vector3(-128, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_2);	
		delta = new Vector3(44, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_3);
    delta = new Vector3(216, 110, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_4);
		delta = new Vector3(-300, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_5);
		delta = new Vector3(-128, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_6);	
		delta = new Vector3(44, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_7);
    delta = new Vector3(216, -150, -0.1f);
		clone = PoolManager.Pools["UI"].Spawn(ItemPrefab);
		clone.localPosition = delta;
		GameItem = clone.GetComponent<GamePointItem>();
		GameItem.Initialize(PriceTier.EM_PRICE_TIER_8);
		// Releases the key taken by ActiveRechargeMoneyUI.
		UIInputManager.GetIt().UnLock("CutToRechargeMoney");
	}
} 
