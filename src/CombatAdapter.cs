/*
 * Base for both sides of a combat pair: each adapter points at its own unit and its counterpart.
 * Update waits until both sides report the attack finished and this side has received damage. It
 * then runs UnLockAnim and the finish callback, removes itself and raises the tutorial's
 * AttackFinish event.
 */
using UnityEngine;

public class CombatAdapter : MonoBehaviour
{
	protected UnitBase m_master;
	protected CombatAdapter m_Adapter;

	protected bool isAttackFinish
	{
		get;
		set;
	}

	public bool isRecvDamage
	{
		get;
		set;
	}

	public General CombatGeneral
	{
		get
		{
			return m_master.UnitGeneral;
		}
	}
	
	public delegate void AttackFinishDelegate();
	/// <summary>
	/// RegisterFinishCB replaces the callback, while AddFinishCB appends another.
	/// </summary>
	AttackFinishDelegate finishCB;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void AdapterAttackFinish()
	{
		isAttackFinish = true;
	}

	public void RegisterFinishCB(AttackFinishDelegate del)
	{
		finishCB = del;
	}
	
	public void AddFinishCB(AttackFinishDelegate del)
	{
		finishCB += del;
	}

	public UnitBase GetObject()
	{
		return m_master;
	}

	void Update ()
	{
		if(!isAttackFinish)
		{
			return;
		}

		if(!m_Adapter.isAttackFinish)
		{
			return;
		}

		if(isRecvDamage)
		{
			UnLockAnim();
			finishCB();
			Destroy(this);
			TutorialFSM.SetEvent("AttackFinish");
		}
	}

	public virtual void UnLockAnim()
	{
		
	}
}
