using UnityEngine;

/// <summary>
/// Defender side of a combat pair, added to the target by AttackCombatAdapter.Initialize. It
/// answers the attack with a counter-attack when the attacker is within reach, takes the damage and
/// sends the counter damage back. Once both attack animations have ended and both sides have their
/// damage, each adapter fires its finish callback and the attack lock is released.
/// </summary>
public class DefCombatAdapter : CombatAdapter
{
	protected AttackCombatAdapter m_AtkAdapter;
	protected bool m_CounterAttack;

	public virtual void Initialize(AttackCombatAdapter attacker)
	{
		m_master = this.gameObject.GetComponent<UnitBase>();
		m_AtkAdapter = attacker;
		m_Adapter = attacker;

		isAttackFinish = false;
		isRecvDamage = false;
		m_CounterAttack = false;
	}

	/// <summary>
	/// Without a counter-attack there is no animation to wait for, so this side is done at once.
	/// The 0.5 s delay lets the counter start after the attacker's own animation, as in Combat.
	/// </summary>
	public virtual void RecvAttack()
	{
		UnitBase attacker = m_Adapter.GetObject();
		m_CounterAttack = m_master.EnableCountAttack(attacker);
		if(m_CounterAttack)
		{
			StartCoroutine(m_master.Attack(attacker.GetCoord().Pos(), 0.5f));
		}
		else
		{
			isAttackFinish = true;
		}
	}

	/// <summary>
	/// The attacker waits for its own damage too, so without a counter-attack it is told directly
	/// that none is coming.
	/// </summary>
	public virtual void RecvDamage(int damage, General Attacker)
	{
		m_master.UnitGeneral.RecvDamage(damage, Attacker);
		isRecvDamage = true;

		if(!m_CounterAttack)
		{
			m_AtkAdapter.isRecvDamage = true;
			return;
		}
		int Damage = 0;
		SkillAction.SkillEffectAttack(CombatGeneral, m_AtkAdapter.CombatGeneral, ref Damage);
		m_AtkAdapter.RecvDamage(Damage, CombatGeneral);
		CombatGeneral.AddExp(Mathf.Max(1, Damage / 5));
	}

	/// <summary>
	/// AttackCombatAdapter.SendAttack took the UnitAttack lock for the whole exchange. It is freed
	/// only where it is held: the remote copy of a networked attack never took it.
	/// </summary>
	public override void UnLockAnim()
	{
		if(UIInputManager.GetIt() != null && UIInputManager.GetIt().IsMutexUnLock("UnitAttack"))
		{
			UIInputManager.GetIt().UnLock("UnitAttack");
		}
	}
}
