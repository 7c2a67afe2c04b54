// Issue 8, the store jobs J35-J46 (and J12's RegisterGame product), driven through the store screens
// host/StoreScenes.cs builds in GameStartScene. Gold, oil and the tutorial mark are set as test data
// through the game's own Profile calls; paid purchases happen only through a test's own callback call.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each test boots a new process through Menu. Money purchases are completed only by sending the
/// store's success callbacks by hand; the purchase calls themselves come back cancelled.
/// </summary>
public class StoreTests
{
	// A German profile in slot 1 at campaign select (a new process each time), then the test data.
	static Commands Menu(bool tutorialDone = true, int gold = 100, int oil = 5000)
	{
		var h = Boot();
		// The same taps as GermanProfile plus SingleBtn. The tutorial mark is left optional here
		// so J35 can find the store still locked.
		Do(h, "tap StartBtn", "tap ProfileBtn 1", "tap NationSelect 1", "tap SingleBtn");
		if (tutorialDone) Profile.TutorialOnce();
		// Set after the slot-1 profile exists, overriding whatever it started with.
		Profile.SetPlayerPayPoints(gold);
		Profile.SetPlayerGamePoints(oil);
		return h;
	}

	// The store's first recruit card offered as a known general (test data): Hirde, tank, skills 102 and 124.
	static Commands GeneralStore(int oil = 5000)
	{
		var h = Menu(oil: oil);
		// The count of discrete refreshes starts at 11 in a new profile, which turns on the
		// special-general chance (see J37); 0 turns it off.
		Profile.SaveDiscreteRefreshTime(0); // no special general in the re-rolls
		// Slot 0 feeds the first card, "puchase 1". Hirde costs 1000 oil, so 5000 leaves 4000 in
		// J36.
		GeneralMgr.GetIt().GeneralByCoinGer[0] = General.GeneralByMoney["Hirde"];
		Do(h, "tap store", "tap GeneralBtn");
		return h;
	}

	// Hirde bought and given a Panzer II, then the general list.
	static Commands OwnTank(int oil = 5000)
	{
		var h = GeneralStore(oil);
		// Buy Hirde and confirm, MiddleBtn to the troop shop, buy its first troop (GTank1, 280
		// oil) and confirm, MiddleBtn to the general list. Oil: 5000 - 1000 - 280 = 3720.
		Do(h, "tap puchase 1", "tap LeftBtn", "tap MiddleBtn", "tap purchaseBtn", "tap LeftBtn", "tap MiddleBtn");
		return h;
	}

	// Play.Do's screen as one text
	static string Do(Commands h, params string[] cmds) { return string.Join("\n", Play.Do(h, cmds)); }

	/// <summary>
	/// Taps a card's own button directly, for buttons that have no unique name to tap; Settle runs
	/// the engine until still before the screen is read.
	/// </summary>
	static string Tap(Component c) { Assert.True(Ui.Tap(c.gameObject)); Commands.Settle(); return string.Join("\n", Engine.Show()); }

	/// <summary>
	/// The tech card whose troop label equals the unit's display name, or null.
	/// </summary>
	static TechUpdate TechCard(string uid) { return GUIStore.TechLists.Find(t => t.TroopName.text == UnitMgr.Units[uid].name); }

	static int Gold { get { return Profile.PlayerPayPoints; } }
	static int Oil { get { return Profile.ProfileGamePoints; } }

	[Fact]
	public void J35_StoreMenuOpensOnlyAfterTheTutorial()
	{
		// The tutorial is not marked done, so the store stays locked.
		var h = Menu(tutorialDone: false);
		var s = Do(h, "tap store");
		Assert.Contains(StringTable.DoTutorialFirst2, s);
		Assert.DoesNotContain("[GeneralBtn]", s);
		Profile.TutorialOnce();
		// MiddleBtn closes the tutorial notice; with the mark now set, the same tap opens the
		// store menu.
		s = Do(h, "tap MiddleBtn", "tap store");
		Assert.Contains(StringTable.TitleStoreMenu, s);
		Assert.Contains("[GeneralBtn]\n" + StringTable.ButtonGeneralStore, s);
		Assert.Contains("[TechBtn]", s);
		Assert.Contains("[RechargeBtn]", s);
		// Back leaves the store menu for campaign select.
		Assert.Contains(StringTable.CampaignTitle, Do(h, "tap Back"));
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J36_BuyingAGeneralTakesOilSavesItAndOffersItsTroop()
	{
		var h = GeneralStore();
		// "show" prints the current screen without acting.
		var s = Do(h, "show");
		Assert.Contains("Hirde", s);
		Assert.Contains("img_general_star", s);
		Assert.Contains("UISkillItemNormal=skill102", s);
		Assert.Contains(StringTable.Attack + ": 90", s);
		// Buying and confirming costs 1000 oil: 5000 to 4000.
		s = Do(h, "tap puchase 1", "tap LeftBtn");
		Assert.Contains(StringTable.SuccessBuyGeneral(StringTable.RankName[1], "Hirde"), s);
		Assert.Equal(4000, Oil);
		Assert.Contains("\n4000\n", s); // the resource bar
		General g = Own();
		Assert.Equal("Hirde", g.name);
		Assert.Equal(PlayerControl.LOCAL_PLAYER, g.PlayerType);
		// The profile's general count and its first general slot are saved under Profile_1_ keys.
		Assert.Equal(1, PlayerPrefs.GetInt("Profile_1_GeneralNum"));
		Assert.Equal(g.InstId, PlayerPrefs.GetString("Profile_1_General_1"));
		// A purchase re-rolls the offers, so Hirde's template is no longer among them.
		Assert.DoesNotContain(General.GeneralByMoney["Hirde"], GeneralMgr.GetIt().GeneralByCoinGer.Values); // re-rolled
		s = Do(h, "tap MiddleBtn");
		Assert.Contains(UnitMgr.Units["GTank1"].name, s); // its troop's shop
	}

	[Fact]
	public void J36_NotEnoughOilShowsTheFailPopupAndBuysNothing()
	{
		// 900 oil is 100 short of Hirde's 1000.
		var h = GeneralStore(oil: 900);
		var s = Do(h, "tap puchase 1", "tap LeftBtn");
		Assert.Contains(StringTable.failbuygeneral, s);
		Assert.Equal(900, Oil);
		Assert.Null(Own());
		Assert.Contains(StringTable.TitleRecharge, Do(h, "tap LeftBtn")); // its Recharge button
	}

	[Fact]
	public void J37_RerollCosts500AndGivesThreeNewGenerals()
	{
		// Enough for two rerolls at 500 each: 1200 to 700 to 200.
		var h = Menu(oil: 1200);
		Profile.SaveDiscreteRefreshTime(0); // a new profile starts at 11 (InitProfile): no special chance here
		Do(h, "tap store", "tap GeneralBtn");
		var before = new List<General>(GeneralMgr.GetIt().GeneralByCoinGer.Values);
		var s = Do(h, "tap RandomGeneralBtn");
		Assert.Equal(700, Oil);
		Assert.Contains("\n700\n", s);
		Assert.Equal(3, GeneralMgr.GetIt().GeneralByCoinGer.Count);
		foreach (var g in GeneralMgr.GetIt().GeneralByCoinGer.Values)
		{
			Assert.DoesNotContain(g, before);
			Assert.False(g.isSpecial);
			// Ordinary rerolls stay within these attack and defence ranges and never offer a
			// battleship general.
			Assert.InRange(g.Atk, 40, 60);
			Assert.InRange(g.Def, 25, 55);
			Assert.NotEqual(Unit.TypeID.EM_BATTLESHIP, g.typeid);
		}
		Assert.Equal(1, GeneralMgr.GetIt().RefreshGeneral);
		Do(h, "tap RandomGeneralBtn");
		before = new List<General>(GeneralMgr.GetIt().GeneralByCoinGer.Values);
		// The third reroll needs 500 but only 200 is left.
		s = Do(h, "tap RandomGeneralBtn"); // 200 oil left
		Assert.Contains(StringTable.failexchangeoil, s);
		Assert.Equal(200, Oil);
		Assert.Equal(2, GeneralMgr.GetIt().RefreshGeneral); // an unpaid reroll counts for nothing
		// The failed reroll leaves the offers unchanged, in the same order.
		Assert.Equal(before, new List<General>(GeneralMgr.GetIt().GeneralByCoinGer.Values));
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J37_AfterTenDiscreteVisitsASpecialGeneralCanCome()
	{
		// Forty rerolls at 500 cost 20000, well under 50000.
		var h = Menu(oil: 50000);
		Assert.Equal(11, Profile.GetDiscreteRefreshTimes()); // InitProfile's start: the 20 % chance is on
		Do(h, "tap store", "tap GeneralBtn");
		string s = "";
		// Rerolls until a card shows the star, at most 40 times. If the 20 % chance applies to
		// each reroll, forty misses in a row has a chance of about 0.8^40, roughly 1 in 7500.
		for (int i = 0; i < 40 && !s.Contains("img_general_star"); i++) s = Do(h, "tap RandomGeneralBtn");
		Assert.Contains("img_general_star", s);
		Assert.Contains(GeneralMgr.GetIt().GeneralByCoinGer.Values, g => g.isSpecial && g.country == NationID.EM_GER);
		// Getting a special general sets the count back to 0.
		Assert.Equal(0, Profile.GetDiscreteRefreshTimes()); // reset when one comes
	}

	[Fact]
	public void J38_TroopsOfferedAreTheNationsUnlockedUnitsOfTheGeneralsType()
	{
		var h = GeneralStore();
		// Unlocked before buying, so the troop shop lists GTank2 next to GTank1.
		Profile.SetTechEnable("GTank2"); // as J40 would
		var s = Do(h, "tap puchase 1", "tap LeftBtn", "tap MiddleBtn");
		// Exactly the German tank troops that are unlocked: GTank3 is still locked and ATank1
		// belongs to another nation.
		Assert.Equal(2, GUIStore.GetIt().TroopList.Count);
		Assert.Contains(UnitMgr.Units["GTank1"].name, s);
		Assert.Contains(UnitMgr.Units["GTank2"].name, s);
		Assert.DoesNotContain(UnitMgr.Units["GTank3"].name, s);
		Assert.DoesNotContain(UnitMgr.Units["ATank1"].name, s);
		// The second card is GTank2 for 330 oil: 4000 - 330 = 3670.
		s = Do(h, "tap purchaseBtn 2", "tap LeftBtn");
		Assert.Contains(StringTable.SuccessBuyTroop(UnitMgr.Units["GTank2"].name), s);
		Assert.Equal(4000 - 330, Oil);
		Assert.Equal("GTank2", Own().Troop);
		Assert.Equal("GTank2", PlayerPrefs.GetString("General_" + Own().InstId + "_Troop"));
		s = Do(h, "tap MiddleBtn"); // to the general list
		// In the general list the upgrade button is the control named Remove.
		Assert.Contains("[Remove]\n" + StringTable.ButtonUpgrade, s);
	}

	[Fact]
	public void J38_NotEnoughOilForTheTroopBuysNothing()
	{
		// 1100 - 1000 for Hirde leaves 100, less than the troop's 280.
		var h = GeneralStore(oil: 1100);
		var s = Do(h, "tap puchase 1", "tap LeftBtn", "tap MiddleBtn", "tap purchaseBtn", "tap LeftBtn");
		Assert.Contains(StringTable.failbuytroop, s);
		Assert.Equal(100, Oil);
		Assert.True(string.IsNullOrEmpty(Own().Troop));
	}

	[Fact]
	public void J39_UpgradeGoesToTheBestUnlockedTierForOil()
	{
		var h = OwnTank();
		Assert.Equal(4000 - 280, Oil);
		// With only GTank1 unlocked there is no higher tier to move to.
		var s = Do(h, "tap Remove");
		Assert.Contains(StringTable.FailUpgradeUnit(UnitMgr.Units["GTank1"].name), s); // nothing better yet
		Do(h, "tap MiddleBtn");
		// Both higher tiers are unlocked, and the upgrade goes straight to the highest one.
		Profile.SetTechEnable("GTank2"); Profile.SetTechEnable("GTank3");
		s = Do(h, "tap Remove");
		// The cost is the price difference times 15: (400 - 280) × 15 = 1800 oil.
		Assert.Contains(StringTable.ConfirmUpgradeUnit((400 - 280) * 15, UnitMgr.Units["GTank3"].name), s);
		s = Do(h, "tap LeftBtn");
		Assert.Contains(StringTable.SuccessUpgradeUnit(UnitMgr.Units["GTank3"].name), s);
		// 3720 - 1800 = 1920, the value the bar shows.
		Assert.Equal(3720 - 1800, Oil);
		Assert.Contains("\n1920\n", s);
		Assert.Equal("GTank3", PlayerPrefs.GetString("General_" + Own().InstId + "_Troop"));
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J39_UpgradeWithTooLittleOilSpendsNothing()
	{
		// 1780 - 1000 - 280 = 500 oil left.
		var h = OwnTank(oil: 1780); // 500 left after general and troop
		Profile.SetTechEnable("GTank2");
		// Moving to GTank2 would cost (330 - 280) × 15 = 750, more than 500.
		Do(h, "tap Remove", "tap LeftBtn"); // costs 750
		Assert.Equal(500, Oil);
		Assert.Equal("GTank1", Own().Troop);
	}

	[Fact]
	public void J39_AnApcIsTheTopOfItsChain()
	{
		// Booted only to fill the unit tables; the screen is not used.
		Menu();
		// the chains named a GPanzer2 and an APanzer2 that no unit has: the walk threw there
		Assert.Equal("GPanzer1", UnitMgr.GetEnabledUpgradeTech(UnitMgr.Units["GPanzer1"]));
		Assert.Equal("APanzer1", UnitMgr.GetEnabledUpgradeTech(UnitMgr.Units["APanzer1"]));
	}

	[Fact]
	public void J40_TechUnlocksWithGoldOnlyAfterTheTierBefore()
	{
		// 12 gold: enough for GTank2's 5, then not enough for GTank3's 10.
		var h = Menu(gold: 12);
		Do(h, "tap store", "tap TechBtn");
		// One tech card for each of the 17 German units.
		Assert.Equal(17, GUIStore.TechLists.Count); // the German units
		TechUpdate tank2 = TechCard("GTank2"), tank3 = TechCard("GTank3");
		Assert.False(TechCard("GTank1").upgradeBtn.gameObject.active); // unlocked from the start
		// GTank3 is refused until GTank2 is unlocked; the message names GTank2 and no gold is
		// spent.
		var s = Tap(tank3.upgradeBtn);
		Assert.Contains(StringTable.FailUpgradeTech(UnitMgr.Units["GTank2"].name), s);
		Assert.Equal(12, Gold);
		Do(h, "tap MiddleBtn");
		s = Tap(tank2.upgradeBtn);
		Assert.Contains(StringTable.ConfirmUpgradeTech(UnitMgr.Units["GTank2"].name, 5), s);
		s = Do(h, "tap LeftBtn");
		Assert.Contains(StringTable.SuccessUpgradeTech(UnitMgr.Units["GTank2"].name), s);
		// 12 - 5 = 7, and the same value is saved under PayPoints.
		Assert.Equal(7, Gold);
		Assert.Equal(7, PlayerPrefs.GetInt("PayPoints"));
		Assert.True(Profile.GetTechEnable("GTank2"));
		Assert.False(tank2.upgradeBtn.gameObject.active);
		Do(h, "tap MiddleBtn");
		// GTank3 is now allowed but costs 10, more than the 7 left.
		Tap(tank3.upgradeBtn); // now open, but costs 10
		s = Do(h, "tap LeftBtn");
		Assert.Contains(StringTable.notenoughgoldupTech, s);
		Assert.Equal(7, Gold);
		Assert.False(Profile.GetTechEnable("GTank3"));
	}

	// Hirde's window from the general list: remove skill 102 (a free slot), then the skill store for it.
	static Commands SkillStore(int gold)
	{
		// Hirde comes with skills 102 and 124 filling both slots. Removing 102 frees one, and Slot
		// opens the skill store for it.
		var h = OwnTank();
		Profile.SetPlayerPayPoints(gold);
		Do(h, "tap generalInfo", "tap Skill 1", "tap DeleteBtn", "tap LeftBtn");
		Assert.False(Own().SkillIDs.ContainsKey(102));
		Do(h, "tap Slot");
		return h;
	}

	static string BuySkill(Commands h, int id)
	{
		// Purchase buttons are numbered from 1 in SkillTable key order, so the first key is
		// "Purchase 1".
		int n = new List<int>(Skill.SkillTable.Keys).IndexOf(id) + 1;
		return Do(h, "tap Purchase " + n, "tap LeftBtn");
	}

	[Fact]
	public void J41_ASkillIsBoughtWithGoldIntoAFreeSlot()
	{
		var h = SkillStore(gold: 20);
		var s = BuySkill(h, 101);
		Assert.Contains(StringTable.SuccessBuySkill("Hirde", Skill.SkillTable[101].name), s);
		// Buying fills the freed slot, so the saved count is back to 2.
		Assert.Equal(20 - Skill.SkillTable[101].cost, Gold);
		Assert.True(Own().SkillIDs.ContainsKey(101));
		Assert.Equal(2, PlayerPrefs.GetInt("General_" + Own().InstId + "_SkillNum"));
		s = Do(h, "tap MiddleBtn"); // OK: back to the general store
		Assert.Contains(StringTable.ButtonUpdateGeneral, s);
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J41_OwnedSkillFullSlotsAndTooLittleGoldBuyNothing()
	{
		var h = SkillStore(gold: 2);
		// Hirde already has 124, so this buy fails first.
		var s = BuySkill(h, 124); // Hirde keeps 124
		Assert.Contains(StringTable.FailHasSkill("Hirde", Skill.SkillTable[124].name), s);
		s = Do(h, "tap MiddleBtn");
		// 101 costs 3, more than the 2 gold.
		s = BuySkill(h, 101); // costs 3
		Assert.Contains(StringTable.failbuySkill, s);
		Do(h, "tap RightBtn");
		// With both slots filled again the failure is failMaxSkill, though the gold is still
		// short: the slot check comes before the gold check.
		Own().SetSkill(102); // slots full again
		s = BuySkill(h, 101);
		Assert.Contains(StringTable.failMaxSkill, s);
		Assert.Equal(2, Gold);
		Assert.False(Own().SkillIDs.ContainsKey(101));
	}

	[Fact]
	public void J42_GoldIsExchangedForOilAtEightTiers()
	{
		var h = Menu(gold: 40, oil: 0);
		var s = Do(h, "tap store", "tap RechargeBtn", "tap PurchaseMoney");
		// Each tier appears as the oil amount, its button, then its gold price.
		foreach (var t in new[] { "1000\n[purchaseBtn]\n10", "2200\n[purchaseBtn]\n20", "3500\n[purchaseBtn]\n30", "6000\n[purchaseBtn]\n50",
			"15000\n[purchaseBtn]\n100", "32000\n[purchaseBtn]\n200", "100000\n[purchaseBtn]\n500", "200000\n[purchaseBtn]\n1000" })
			Assert.Contains(t, s);
		// The third tier: 3500 oil for 30 gold, so 40 - 30 = 10.
		s = Do(h, "tap purchaseBtn 3", "tap LeftBtn");
		Assert.Contains(StringTable.SuccessExchangeOil(3500), s);
		Assert.Equal(10, Gold);
		Assert.Equal(3500, Oil);
		s = Do(h, "tap MiddleBtn", "tap purchaseBtn 2", "tap LeftBtn"); // 20 gold: too little
		Assert.Contains(StringTable.failexchangeoil, s);
		Assert.Equal(10, Gold);
		Assert.Equal(3500, Oil);
	}

	[Fact]
	public void J43_GoldPacksAnswerUnpaidAndOnlyTheCallbackAddsGold()
	{
		var h = Menu(gold: 5);
		var s = Do(h, "tap store", "tap RechargeBtn");
		// The third gold pack is shown with its description and a 10 % discount.
		Assert.Contains(PayPointItem.ItemList["gold_package_3"].desc + "\n10.00% off", s);
		s = Do(h, "tap purchaseBtn 3");
		Assert.Contains("Store: purchase of gold_package_3 cancelled", s);
		Assert.Equal(5, Gold);
		Assert.Equal(5, PlayerPrefs.GetInt("PayPoints"));
		// The success callback adds the pack's 55 gold: 5 to 60, saved as well.
		GameObject.Find("AndroidPort").SendMessage("OnPaySuccess", "gold_package_3"); // the store's paid answer
		Assert.Equal(60, Gold);
		Assert.Equal(60, PlayerPrefs.GetInt("PayPoints"));
		Assert.Contains("\n60\n", Do(h, "show"));
	}

	[Fact]
	public void J44_SmsBillingAnswersCancelledAndItsCallbacksAddTheItem()
	{
		var h = Menu(gold: 0);
		Do(h, "tap store", "tap RechargeBtn");
		// The SMS payment is started by calling it directly.
		eGameNetBehaviour.PayBySms(PayPointItem.ItemList["gold_package_1"]);
		Assert.Contains("进行中...", Do(h, "show"));
		var s = Do(h, "wait 2");
		// The cancel is reported by the item's index (1), not its product name.
		Assert.Contains("Store: purchase of 1 cancelled", s); // SmsPay with the item's index
		Assert.Equal(0, Gold);
		var sms = GameObject.Find("SMSPort");
		// Each callback adds its item's gold: package 1 gives 10 (0 to 10).
		sms.SendMessage("OnBillingFinish", "0;62ebvc"); // cmcc: billing code of gold_package_1
		Assert.Equal(10, Gold);
		// package 2 gives 31: 10 to 41.
		sms.SendMessage("smsOK", "gold_package_2"); // eGame
		Assert.Equal(41, Gold);
		// Product 3 gives 55: 41 to 96, the same 55 as in J43.
		sms.SendMessage("egameFeeSucceed", "3"); // eGame net: the 3rd product
		Assert.Equal(96, Gold);
		// A failure callback adds nothing.
		sms.GetComponent<eGameSMSBehavior>().smsFail("gold_package_1", 1);
		Assert.Equal(96, Gold);
	}

	[Fact]
	public void J45_RemoveAdsAnswersUnpaidAndOnlyTheCallbackSetsTheFlag()
	{
		var h = Menu();
		Do(h, "tap store", "tap RechargeBtn");
		// Started by product id; the purchase only comes back cancelled after a wait.
		PayPointItem.Purchase("ads_disable_subs_ww2");
		Assert.Contains("Store: purchase of ads_disable_subs_ww2 cancelled", Do(h, "wait 1"));
		Assert.False(Profile.BoughtAD);
		GameObject.Find("AndroidPort").SendMessage("OnPaySuccess", "ads_disable_subs_ww2");
		Assert.True(Profile.BoughtAD);
		// Removing ads leaves the 100 gold as it was.
		Assert.Equal(100, Gold);
	}

	[Fact]
	public void J12_FullVersionAnswersUnpaidAndOnlyTheCallbackMarksIt()
	{
		var h = Menu();
		PayPointItem.Purchase(PayPointItem.RegisterGame); // BuyFullVersion's call: the product now exists
		Assert.Contains("Store: purchase of RegisterGame cancelled", Do(h, "wait 1"));
		Assert.False(Profile.FullVersionActived());
		GameObject.Find("AndroidPort").SendMessage("OnPaySuccess", PayPointItem.RegisterGame);
		Assert.True(Profile.FullVersionActived());
		// Cancelling the full-version SMS asks the engine to quit.
		GameObject.Find("SMSPort").GetComponent<eGameSMSBehavior>().smsCancel(PayPointItem.RegisterGame, 1);
		Assert.True(Engine.QuitRequested); // a cancelled full-version SMS leaves the game
	}

	[Fact]
	public void J46_TheBarShowsBalancesAndInBattleItsShortcutsOpenRechargeAndExchange()
	{
		// Each shortcut gets its own new process, since GeneralStore boots again.
		foreach (var shortcut in new[] { "rechargeGold", "rechargeOil" })
		{
			// 2000 - 1000 - 280 = 720 oil, as the bar shows.
			var h = GeneralStore(oil: 2000); // a tank general with its Panzer II, then to the first campaign
			var s = Do(h, "tap puchase 1", "tap LeftBtn", "tap MiddleBtn", "tap purchaseBtn", "tap LeftBtn", "tap MiddleBtn");
			Assert.Contains("img_gamepoint_icon\n720\n", s);
			// Two Backs lead from the general list to campaign select, then into the battle.
			Do(h, "tap Back", "tap Back", "tap battle", "wait 70");
			// With no unit deployed yet the shortcut opens nothing.
			s = Do(h, "tap " + shortcut); // no unit on the map yet: nothing opens
			Assert.Contains("img_paypoint_icon\n100\n[rechargeGold]\nimg_gamepoint_icon\n720\n[rechargeOil]", s);
			Assert.DoesNotContain(StringTable.TitleRecharge, s);
			Do(h, "tap DeployObject 1", "map 4 2", "tap DeployConfirm");
			Assert.Equal(1, DeployManager.SurviveUnitCount);
			s = Do(h, "tap " + shortcut);
			Assert.Contains(StringTable.TitleRecharge, s);
			Assert.DoesNotContain("[rechargeGold]", s); // the battle screen is left for the store
			// The gold shortcut opens the gold packs; the oil shortcut opens the oil exchange
			// tiers.
			Assert.Contains(shortcut == "rechargeGold" ? PayPointItem.ItemList["gold_package_1"].desc : "1000\n[purchaseBtn]\n10", s);
			Assert.False(Ui.InputLocked);
		}
	}

	// J46's battle with 2280 oil (1000 left): the tank general on the airport, the deploy panel closed; hud is
	// the screen then
	static Commands InBattle(out string hud)
	{
		// 2280 - 1000 - 280 = 1000 oil, shown in the HUD.
		var h = GeneralStore(oil: 2280);
		Do(h, "tap puchase 1", "tap LeftBtn", "tap MiddleBtn", "tap purchaseBtn", "tap LeftBtn", "tap MiddleBtn",
			"tap Back", "tap Back", "tap battle", "wait 70", "tap DeployObject 1", "map 4 2", "tap DeployConfirm");
		hud = Do(h, "tap DeployBtn");
		Assert.Contains("[rechargeGold]\nimg_gamepoint_icon\n1000\n", hud);
		return h;
	}

	[Fact]
	public void J36_InBattleTheGeneralStoresBackGivesTheHudBackAsItWas()
	{
		var h = InBattle(out string hud);
		// In battle BuildBtn opens the general store. Buying Hirde again costs the last 1000 oil.
		Assert.Contains(StringTable.TitleGeneral, Do(h, "tap BuildBtn", "tap puchase 1", "tap LeftBtn"));
		Assert.Equal(0, Oil);
		Assert.Contains("[purchaseBtn]", Do(h, "tap MiddleBtn")); // its troop's cards
		// Back restores the HUD exactly, except that oil now reads 0.
		Assert.Equal(hud.Replace("img_gamepoint_icon\n1000\n", "img_gamepoint_icon\n0\n"), Do(h, "tap Back"));
		Assert.False(Ui.InputLocked);
	}

	[Fact]
	public void J43_J42_InBattleRechargeAndExchangeBackGiveTheHudBackAsItWas()
	{
		var h = InBattle(out string hud);
		Assert.Contains(PayPointItem.ItemList["gold_package_1"].desc, Do(h, "tap rechargeGold"));
		// Each Back returns exactly the HUD captured before the store opened.
		Assert.Equal(hud, Do(h, "tap Back"));
		Assert.Contains("1000\n[purchaseBtn]\n10", Do(h, "tap rechargeOil"));
		Assert.Equal(hud, Do(h, "tap Back"));
		Assert.False(Ui.InputLocked);
	}
}
