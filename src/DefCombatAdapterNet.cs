using UnityEngine;

/// <summary>
/// Networked defender: mirrors the counter-attack and the damage result to the other player over
/// Photon RPCs, as AttackCombatAdapterNet does for the attacker.
/// </summary>
public class DefCombatAdapterNet : DefCombatAdapter {

	public override void RecvAttack()
	{
		base.RecvAttack();

		m_master.phView.RPC("DefAttackFromNet", PhotonTargets.Others,
			m_CounterAttack, m_Adapter.GetObject().GetCoord().Pos());
	}

	[RPC]
	public void DefAttackFromNet(bool counter, Vector3 pos, PhotonMessageInfo info)
	{
		m_CounterAttack = counter;
		if(m_CounterAttack)
		{
			StartCoroutine(m_master.Attack(pos, 0.5f));
		}
		else
		{
			isAttackFinish = true;
		}
	}

	public override void RecvDamage(int damage, General Attacker)
	{
		base.RecvDamage(damage, Attacker);
		// Sends the resulting troop loss and HP, so both clients end with the same values. The
		// counter damage reaches the remote attacker through AttackCombatAdapterNet.RecvDamage.
		m_master.phView.RPC("DefRecvDamageFromNet", PhotonTargets.Others,
			m_master.UnitGeneral.DeltaLost, m_master.UnitGeneral.CurrentHp);
	}

	[RPC]
	public void DefRecvDamageFromNet(int lost, int hp, PhotonMessageInfo info)
	{
		m_master.UnitGeneral.DeltaLost = lost;
		m_master.UnitGeneral.CurrentHp = hp;
		isRecvDamage = true;
		if(!m_CounterAttack)
		{
			m_AtkAdapter.isRecvDamage = true;
		}
	}
}
