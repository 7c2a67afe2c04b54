using UnityEngine;

/// <summary>
/// Self-tests for the attacker/defender adapter pair, on mock units standing on the test grid.
/// The attack animations are stood in for by the AdapterAttackFinish message that
/// UnitBase.AttackFinish sends, and one Update of the adapters by an Update message; each check
/// returns false on the first failure.
/// </summary>
public class TestCombatAdapter : TestCase
{
	private bool atkFinished;
	private bool defFinished;

	public TestCombatAdapter()
	{
		AddTest("TestPairAdapter", new TestDelegate(TestPairAdapter));
		AddTest("TestCounterAttack", new TestDelegate(TestCounterAttack));
		AddTest("TestNoCounterAttack", new TestDelegate(TestNoCounterAttack));
	}

	/// <summary>
	/// Player 1 and player 2 units on a fresh grid, at war with each other, each with 500 HP.
	/// </summary>
	MockPlayerUnit CreateUnit(PlayerIDType player, Unit.TypeID type, string troop, int x, int y)
	{
		GameObject obj = new GameObject();
		MockPlayerUnit unit = obj.AddComponent<MockPlayerUnit>();
		unit.Init(player, type, troop, x, y);
		unit.UnitGeneral.Hp = 500;
		unit.UnitGeneral.CurrentHp = 500;
		return unit;
	}

	void InitEnv()
	{
		new TestHexArea().InitEnvTestEnemyAround();
		GameData.EnableBattle(PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2, true);
		GameData.EnableBattle(PlayerIDType.EM_PLAYER_2, PlayerIDType.EM_PLAYER_1, true);
		atkFinished = false;
		defFinished = false;
	}

	void ReleaseEnv(UnitBase atk, UnitBase def)
	{
		Object.Destroy(atk.gameObject);
		Object.Destroy(def.gameObject);
		new TestHexArea().ReleaseEnvTestEnemyAround();
	}

	AttackCombatAdapter Pair(UnitBase atk, UnitBase def)
	{
		AttackCombatAdapter adapter = atk.gameObject.AddComponent<AttackCombatAdapter>();
		adapter.Initialize(def);
		adapter.RegisterFinishCB(AtkFinish);
		adapter.PairAdapter().RegisterFinishCB(DefFinish);
		return adapter;
	}

	void AtkFinish()
	{
		atkFinished = true;
	}

	void DefFinish()
	{
		defFinished = true;
	}

	/// <summary>
	/// The attack as SendAttack runs it, without the input lock and the attacker's animation: the
	/// defender reacts, then takes the damage worked out for the attacker.
	/// </summary>
	int Exchange(UnitBase atk, DefCombatAdapter defAdapter)
	{
		defAdapter.RecvAttack();
		int damage = 0;
		SkillAction.SkillEffectAttack(atk.UnitGeneral, defAdapter.CombatGeneral, ref damage);
		defAdapter.RecvDamage(damage, atk.UnitGeneral);
		return damage;
	}

	void RunAdapters(UnitBase atk, UnitBase def)
	{
		atk.gameObject.SendMessage("Update");
		def.gameObject.SendMessage("Update");
	}

	/// <summary>
	/// Initialize adds the defender's adapter to the target and links the two; the networked
	/// attacker gets the networked defender.
	/// </summary>
	bool TestPairAdapter()
	{
		InitEnv();
		MockPlayerUnit atk = CreateUnit(PlayerIDType.EM_PLAYER_1, Unit.TypeID.EM_TANK, "GTank1", 0, 0);
		MockPlayerUnit def = CreateUnit(PlayerIDType.EM_PLAYER_2, Unit.TypeID.EM_TANK, "STank1", 1, 1);
		AttackCombatAdapter adapter = Pair(atk, def);
		CombatAdapter pair = adapter.PairAdapter();
		string str = string.Format("TestPairAdapter:Attacker {0}, Pair {1} on {2}", adapter.GetObject(), pair, pair.GetObject());
		LogOutput(str);
		if(!(pair is DefCombatAdapter) || pair.GetObject() != def || adapter.GetObject() != atk
			|| def.GetComponent<DefCombatAdapter>() != pair)
		{
			ErrorOutput("TestPairAdapter:defender adapter not linked to the target");
			ReleaseEnv(atk, def);
			return false;
		}
		if(atk.CombatOver || pair.isRecvDamage || adapter.isRecvDamage)
		{
			ErrorOutput("TestPairAdapter:a new pair must start unfinished");
			ReleaseEnv(atk, def);
			return false;
		}
		AttackCombatAdapterNet net = atk.gameObject.AddComponent<AttackCombatAdapterNet>();
		net.Initialize(def);
		if(!(net.PairAdapter() is DefCombatAdapterNet) || net.PairAdapter().GetObject() != def)
		{
			ErrorOutput("TestPairAdapter:networked attacker not paired with a networked defender");
			ReleaseEnv(atk, def);
			return false;
		}
		SuccessOutput("TestPairAdapter:attacker and defender adapters linked");
		ReleaseEnv(atk, def);
		return true;
	}

	/// <summary>
	/// Tank against an adjacent tank: both sides lose troops, and neither adapter may finish
	/// before the defender's counter-attack animation has ended.
	/// </summary>
	bool TestCounterAttack()
	{
		InitEnv();
		MockPlayerUnit atk = CreateUnit(PlayerIDType.EM_PLAYER_1, Unit.TypeID.EM_TANK, "GTank1", 0, 0);
		MockPlayerUnit def = CreateUnit(PlayerIDType.EM_PLAYER_2, Unit.TypeID.EM_TANK, "STank1", 1, 1);
		AttackCombatAdapter adapter = Pair(atk, def);
		int damage = Exchange(atk, (DefCombatAdapter)adapter.PairAdapter());
		string str = string.Format("TestCounterAttack:Damage = {0}, Attacker Hp = {1}, Defender Hp = {2}",
			damage, atk.UnitGeneral.CurrentHp, def.UnitGeneral.CurrentHp);
		LogOutput(str);
		if(def.UnitGeneral.CurrentHp >= 500 || atk.UnitGeneral.CurrentHp >= 500)
		{
			ErrorOutput("TestCounterAttack:" + str);
			ReleaseEnv(atk, def);
			return false;
		}
		if(!adapter.isRecvDamage || !adapter.PairAdapter().isRecvDamage)
		{
			ErrorOutput("TestCounterAttack:damage not received by both sides");
			ReleaseEnv(atk, def);
			return false;
		}
		atk.gameObject.SendMessage("AdapterAttackFinish");
		RunAdapters(atk, def);
		if(atkFinished || defFinished)
		{
			ErrorOutput("TestCounterAttack:finished before the counter-attack ended");
			ReleaseEnv(atk, def);
			return false;
		}
		def.gameObject.SendMessage("AdapterAttackFinish");
		RunAdapters(atk, def);
		if(!atkFinished || !defFinished)
		{
			str = string.Format("TestCounterAttack:Attacker finished = {0}, Defender finished = {1}", atkFinished, defFinished);
			ErrorOutput(str);
			ReleaseEnv(atk, def);
			return false;
		}
		SuccessOutput(str);
		ReleaseEnv(atk, def);
		return true;
	}

	/// <summary>
	/// Cannon against a tank two hexes away: the tank cannot reach back, so only it loses troops
	/// and the pair finishes with the cannon's own animation.
	/// </summary>
	bool TestNoCounterAttack()
	{
		InitEnv();
		MockPlayerUnit atk = CreateUnit(PlayerIDType.EM_PLAYER_1, Unit.TypeID.EM_CANNON, "GCannon1", 0, 0);
		MockPlayerUnit def = CreateUnit(PlayerIDType.EM_PLAYER_2, Unit.TypeID.EM_TANK, "STank1", 0, 4);
		AttackCombatAdapter adapter = Pair(atk, def);
		int damage = Exchange(atk, (DefCombatAdapter)adapter.PairAdapter());
		string str = string.Format("TestNoCounterAttack:Damage = {0}, Attacker Hp = {1}, Defender Hp = {2}",
			damage, atk.UnitGeneral.CurrentHp, def.UnitGeneral.CurrentHp);
		LogOutput(str);
		if(def.UnitGeneral.CurrentHp >= 500 || atk.UnitGeneral.CurrentHp != 500 || !adapter.isRecvDamage)
		{
			ErrorOutput("TestNoCounterAttack:" + str);
			ReleaseEnv(atk, def);
			return false;
		}
		atk.gameObject.SendMessage("AdapterAttackFinish");
		RunAdapters(atk, def);
		if(!atkFinished || !defFinished)
		{
			str = string.Format("TestNoCounterAttack:Attacker finished = {0}, Defender finished = {1}", atkFinished, defFinished);
			ErrorOutput(str);
			ReleaseEnv(atk, def);
			return false;
		}
		SuccessOutput(str);
		ReleaseEnv(atk, def);
		return true;
	}
}
