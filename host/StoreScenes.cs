// The stores (J35-J46), built as the code finds them: GUIStore with its general, tech, recharge/exchange
// and skill screens and the store camera; the UI pool prefabs those screens spawn (GeneralInfo,
// TroopInfo, TechUnit, SkillInfo, UnitInfo, PayPointItem, GamePointItem, the skill icons); the
// resource bar; GUIPopup's general, troop and skill windows; and, in the menu scene, the store menu
// reached by campaign select's store button (GoToStore) and the SMS billing receivers.
using UnityEngine;
using StandIn;
using static Scenes;

public static class StoreScenes
{
	/// <summary>The store screens' parts a scene links itself: each screen's back ("Done") button.</summary>
	public class Screens
	{
		public GUIStore Store;
		public UIButton GeneralBack, TechBack, RechargeBack, SkillBack;
	}

	/// <summary>
	/// The menu's store (GameStartScene, after MenuScenes.Popups): store button -> store menu (with the
	/// resource bar, no shortcuts) -> the screens, each with a back button (BackSelect).
	/// </summary>
	public static void Menu(GameObject camp, UIButton storeBtn, CutScene cut)
	{
		Windows(GameObject.Find("GUIPopup").GetComponent<GUIPopup>(), true);
		GameObject ui = Go("StoreUI");
		var menu = Add<GUIStoreMenu>("StoreMenu", ui);
		menu.StoreMenuTitle = Font("StoreMenuTitle", menu);
		menu.GeneralBtn = Button("GeneralBtn", menu); menu.GeneralStoreText = Font("GeneralStoreText", menu.GeneralBtn);
		menu.TechBtn = Button("TechBtn", menu); menu.TechStoreText = Font("TechStoreText", menu.TechBtn);
		menu.RechargeBtn = Button("RechargeBtn", menu); menu.RechargeStoreText = Font("RechargeStoreText", menu.RechargeBtn);
		Back(Button("Back", menu), ui, camp, cut);
		Resource(ui, false);

		Screens s = Build(null);
		GUIStore st = s.Store;
		Back(s.GeneralBack, st.GeneralStore.gameObject, menu.gameObject, cut);
		Back(s.TechBack, st.TechStore, menu.gameObject, cut);
		Back(s.RechargeBack, st.RechargeStore.gameObject, menu.gameObject, cut);
		Back(s.SkillBack, st.SkillStore, st.GeneralStore.gameObject, cut);

		var go = storeBtn.gameObject.AddComponent<GoToStore>();
		go.FromUIPart = camp; go.ToUIPart = ui; go.cutscene = cut;
		go.BtnText = Font("BtnText", storeBtn);
		Bound(go, "ButtonAction");
		Hidden(ui);

		// what the SMS SDKs call back (cmcc OnBillingFinish, eGame smsOK/smsCancel, eGame net egameFee*)
		GameObject sms = Go("SMSPort");
		sms.AddComponent<cmccSMSBehavior>(); sms.AddComponent<eGameSMSBehavior>(); sms.AddComponent<eGameNetBehaviour>();
	}

	static void Back(UIButton btn, GameObject from, GameObject to, CutScene cut)
	{
		var b = btn.gameObject.AddComponent<BackSelect>();
		b.FromUIPart = from; b.ToUIPart = to; b.cutscene = cut;
		b.BackText = Font("BackText", btn);
		Bound(b, "ButtonAction");
	}

	/// <summary>
	/// GUIStore and its hidden screens under parent (null: scene root), the store camera (GUIStore.moveCam,
	/// InGameUI.StoreMoveCam in a battle) and the UI pool's store prefabs (the scene's "UI" pool must
	/// exist). A battle links its InGameUI.GeneralBack/SkillBack to the returned back buttons.
	/// </summary>
	public static Screens Build(object parent)
	{
		Prefabs(PoolManager.Pools["UI"]);
		var st = Add<GUIStore>("GUIStore", parent);
		st.moveCam = ListCamera("StoreCamera", st);
		var s = new Screens { Store = st };

		var gen = st.GeneralStore = Add<GUIGeneralStore>("GeneralStore", st);
		st.GeneralStoreTitle = Font("GeneralStoreTitle", gen);
		gen.RandomGeneralBtn = Button("RandomGeneralBtn", gen); gen.RandomGeneralText = Font("RandomGeneralText", gen.RandomGeneralBtn);
		gen.ViewGeneralBtn = Button("ViewGeneralBtn", gen); gen.ViewGeneralText = Font("ViewGeneralText", gen.ViewGeneralBtn);
		gen.PurchaseGeneralBtn = Button("PurchaseGeneralBtn", gen); gen.PurchaseGeneralText = Font("PurchaseGeneralText", gen.PurchaseGeneralBtn);
		foreach (var b in new[] { gen.RandomGeneralBtn, gen.ViewGeneralBtn, gen.PurchaseGeneralBtn }) b.gameObject.AddComponent<UIInputKey>();
		gen.engageProgress = Add<exSprite>("engageProgress", gen);
		s.GeneralBack = Button("Back", gen);

		GameObject tech = st.TechStore = Go("TechStore", st);
		st.TechStoreTitle = Font("TechStoreTitle", tech);
		s.TechBack = Button("Back", tech);

		var rech = st.RechargeStore = Add<GUIRechargeStore>("RechargeStore", st);
		st.RechargeStoreTitle = Font("RechargeStoreTitle", rech);
		rech.PurchaseOil = Button("PurchaseOil", rech); rech.OilText = Font("OilText", rech.PurchaseOil);
		rech.PurchaseMoney = Button("PurchaseMoney", rech); rech.MoneyText = Font("MoneyText", rech.PurchaseMoney);
		s.RechargeBack = Button("Back", rech);

		GameObject skill = st.SkillStore = Add<GUISkillStore>("SkillStore", st).gameObject;
		st.SkillStoreTitle = Font("SkillStoreTitle", skill);
		s.SkillBack = Button("Back", skill);

		foreach (var g in new[] { gen.gameObject, tech, rech.gameObject, skill }) Hidden(g);
		return s;
	}

	/// <summary>The balances bar; shortcuts: its recharge (gold) and exchange (oil) buttons, as in a battle.</summary>
	public static GUIResource Resource(object parent, bool shortcuts)
	{
		var r = Add<GUIResource>("Resource", parent);
		Ui.SetSprite(Add<exSprite>("GoldIcon", r), "UI", "img_paypoint_icon");
		r.GoldPointNum = Font("GoldPointNum", r);
		if (shortcuts) r.rechargeGold = Button("rechargeGold", r);
		Ui.SetSprite(Add<exSprite>("OilIcon", r), "UI", "img_gamepoint_icon");
		r.OilPointNum = Font("OilPointNum", r);
		if (shortcuts) r.rechargeOil = Button("rechargeOil", r);
		return r;
	}

	/// <summary>
	/// GUIPopup's general, troop and skill windows (hidden) and the skill icon prefabs the general window
	/// spawns: UISkillItem/UISkillSlot in a store, UISkillItemInGame/UISkillSlotInGame in a battle.
	/// </summary>
	public static void Windows(GUIPopup p, bool inStore)
	{
		var pool = PoolManager.Pools["UI"];
		SkillIcon(pool, inStore ? "UISkillItem" : "UISkillItemInGame", "Skill");
		SkillIcon(pool, inStore ? "UISkillSlot" : "UISkillSlotInGame", "Slot");
		var g = p.GeneralInfoPanel = Add<GeneralPopWindow>("GeneralInfoPanel", p);
		g.InStore = inStore; g.skill_y = 60;
		var t = p.TroopInfoPanel = Add<TroopPopWindow>("TroopInfoPanel", p);
		t.InStore = inStore;
		var k = p.SkillInfoPanel = Add<SkillInfoWindow>("SkillInfoPanel", p);
		k.InStore = inStore;
		foreach (Component w in new Component[] { g, t, k }) w.gameObject.AddComponent<UIPanel>();
		Hidden(Fill(g)); Hidden(Fill(t)); Hidden(Fill(k));
	}

	// A skill icon: the toggle shows the skill (state skill<id>), TapSkillBtn.TapBtn takes the tap.
	static void SkillIcon(SpawnPool pool, string name, string tap)
	{
		var tog = Add<UIStateToggleBtn>(name);
		(tog.gameObject.AddComponent<TapSkillBtn>().TapBtn = Button(tap, tog)).gameObject.AddComponent<UIInputKey>();
		Pools.AddPrefab(pool, tog.transform);
	}

	static void Prefabs(SpawnPool pool)
	{
		SkillIcon(pool, "UISkillItemNormal", "Skill");

		var gi = Add<GeneralInfoUI>("GeneralInfo");
		gi.avatar = Add<exSprite>("avatar", gi);
		gi.GeneralName = Font("GeneralName", gi); gi.generalRank = Font("generalRank", gi);
		gi.Attack = Font("Attack", gi); gi.Defence = Font("Defence", gi); gi.UnitType = Font("UnitType", gi);
		gi.GeneralStar = Star(gi);
		gi.moneyIcon = Add<exSprite>("moneyIcon", gi); gi.money = Font("money", gi);
		gi.puchase = Button("puchase", gi); gi.puchaseText = Font("puchaseText", gi.puchase);
		gi.skill_y = 40;

		var tr = Add<TroopInfo>("TroopInfo");
		tr.TroopName = Font("TroopName", tr); tr.Intro = Add<SpriteText>("Intro", tr);
		tr.purchaseBtn = Button("purchaseBtn", tr); tr.btnText = Font("btnText", tr.purchaseBtn);

		var te = Add<TechUpdate>("TechUnit");
		te.TroopName = Font("TroopName", te); te.Intro = Add<SpriteText>("Intro", te);
		te.upgradeBtn = Button("upgradeBtn", te); te.upgradeText = Font("upgradeText", te.upgradeBtn);

		var sk = Add<SkillItem>("SkillInfo");
		sk.skillItem = Add<UIStateToggleBtn>("skillItem", sk); sk.IntroText = Add<SpriteText>("IntroText", sk);
		sk.Purchase = Button("Purchase", sk); sk.buyText = Font("buyText", sk.Purchase);
		foreach (var b in new[] { gi.puchase, tr.purchaseBtn, sk.Purchase }) b.gameObject.AddComponent<UIInputKey>();

		var ui = Add<UnitInfo>("UnitInfo");
		ui.avatar = Add<exSprite>("avatar", ui);
		ui.GeneralName = Font("GeneralName", ui); ui.RankText = Font("RankText", ui);
		Ui.SetStates(ui.generalInfo = Add<UIStateToggleBtn>("generalInfo", ui), "Info");
		ui.GeneralStar = Star(ui);
		ui.unitInfo = Button("unitInfo", ui);
		ui.UnitName = Font("UnitName", ui); ui.UnitNum = Font("UnitNum", ui);
		ui.Remove = Button("Remove", ui); ui.RemoveText = Font("RemoveText", ui.Remove);

		var pp = Add<PayPointItem>("PayPointItem");
		pp.ItemName = Font("ItemName", pp); pp.FreeTips = Font("FreeTips", pp);
		pp.purchaseBtn = Button("purchaseBtn", pp); pp.ItemPrice = Font("ItemPrice", pp.purchaseBtn);

		var gp = Add<GamePointItem>("GamePointItem");
		gp.ItemName = Font("ItemName", gp);
		gp.purchaseBtn = Button("purchaseBtn", gp); gp.ItemPrice = Font("ItemPrice", gp.purchaseBtn);

		foreach (Component c in new Component[] { Fill(gi, "generalInfo"), Fill(tr), Fill(te), Fill(sk), Fill(ui), pp, gp }) Pools.AddPrefab(pool, c.transform);
	}

	// the special-general star (GeneralInfoUI and UnitInfo hide it for others)
	static GameObject Star(Component card)
	{
		var s = Add<exSprite>("GeneralStar", card);
		Ui.SetSprite(s, "UI", "img_general_star");
		return s.gameObject;
	}
}
