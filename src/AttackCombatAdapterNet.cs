/*
 * Networked variant of the attacker adapter. It pairs with a network-aware defender adapter and
 * mirrors each attack and each received damage to the other clients through Photon RPCs. Receivers
 * replay the animation or overwrite the unit's lost count and HP.
 */
using UnityEngine;

public class AttackCombatAdapterNet : AttackCombatAdapter {

	public override void Initialize (UnitBase Defender)
	{
		m_master = this.gameObject.GetComponent<UnitBase>();
		m_DefAdapter = Defender.gameObject.AddComponent<DefCombatAdapterNet>();
		m_DefAdapter.Initialize(this);
		
		isAttackFinish = false;
		isRecvDamage = false;
		// CombatOver is reset here, as in the base class, and set again in OnDisable.
		m_master.CombatOver = false;
		m_Adapter = m_DefAdapter;
	}

	public override void SendAttack()
	{
		base.SendAttack();
		
		// Sends the defender's view id and map position; the receiving handler uses only the
		// position, to play the same attack animation.
		m_master.phView.RPC("SendAttackFromNet", PhotonTargets.Others, 
			m_DefAdapter.GetObject().phView.viewID, m_DefAdapter.GetObject().GetCoord().Pos());
	}

	[RPC]
	public void SendAttackFromNet(PhotonViewID id, Vector3 pos, PhotonMessageInfo info)
	{
		StartCoroutine(m_master.Attack(pos, 0));
	}

	public override void RecvDamage (int damage, General Attacker)
	{
		base.RecvDamage (damage, Attacker);
		m_master.phView.RPC("SendRecvDamageFromNet", PhotonTargets.Others, 
			m_master.UnitGeneral.DeltaLost, m_master.UnitGeneral.CurrentHp);
	}

	[RPC]
	public void SendRecvDamageFromNet(int lost, int hp, PhotonMessageInfo info)
	{
		// Remote copies take the sender's lost count and HP as given rather than running
		// SkillAction themselves.
		m_master.UnitGeneral.DeltaLost = lost;
		m_master.UnitGeneral.CurrentHp = hp;
		isRecvDamage = true;
	}
}
