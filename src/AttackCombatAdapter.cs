/*
 * Runs the attacking half of a combat pair. Initialize adds a defending adapter to the target and
 * links the two both ways. SendAttack then locks input, starts the attack coroutine, notifies the
 * defender and deals damage, so Initialize must come first.
 */
using UnityEngine;

public class AttackCombatAdapter : CombatAdapter 
{
	protected DefCombatAdapter m_DefAdapter;
	// Use this for initialization
	public virtual void Initialize(UnitBase Defender)
	{
		m_master = this.gameObject.GetComponent<UnitBase>();
		m_DefAdapter = Defender.gameObject.AddComponent<DefCombatAdapter>();
		m_DefAdapter.Initialize(this);
		
		isAttackFinish = false;
		isRecvDamage = false;
		m_master.CombatOver = false;
		m_Adapter = m_DefAdapter;
	}

	protected virtual void SendDamage()
	{
		int Damage = 0;
		SkillAction.SkillEffectAttack(CombatGeneral, m_DefAdapter.CombatGeneral, ref Damage);
		m_DefAdapter.RecvDamage(Damage, CombatGeneral);	
		// Grants a fifth of the damage as experience, never below 1: 12 damage gives 2, and 3
		// damage gives 1.
		CombatGeneral.AddExp(Mathf.Max(1, Damage / 5));
	}

	public virtual void RecvDamage(int damage, General Attacker)
	{
		m_master.UnitGeneral.RecvDamage(damage, Attacker);
		isRecvDamage = true;
	}

	public virtual void SendAttack()
	{
		UIInputManager.GetIt().Lock("UnitAttack");
		UnitBase Defender = m_Adapter.GetObject();
		StartCoroutine(m_master.Attack(Defender.GetCoord().Pos(), 0));
		m_DefAdapter.RecvAttack();
		
		SendDamage();
	}

	public CombatAdapter PairAdapter()
	{
		return m_Adapter;
	}	
	void OnEnable()
	{
	}

	void OnDisable()
	{
		m_master.CombatOver = true;
	}
}
