/*
 * Panzer unit that may keep moving while move points remain. After each move, it offers movement
 * and attack again for whatever is still unused. Its RPCs replay an attack with the sender's loss
 * and experience numbers, perform a validated network move, and attach a combat adapter pair.
 */
using UnityEngine;

public class UnitPanzer : UnitBase
{
	public UnitPanzer()
	{
	}

	#region General Overwrite
	public override bool CanContinueMove()
	{
		// Any nonzero CurrentMove counts, so moving continues until the points reach exactly zero.
		if(UnitGeneral.CurrentMove!=0)
		{
			return true;
		}
		return false;
	}
    
    public override void MoveFinish()
	{
		base.MoveFinish();
		
		// AI and remote units are marked as moved, so the movement display below is not shown for
		// them.
		if(UnitGeneral.AIControl || UnitGeneral.Remote)
		{
			UnitGeneral.Move = true;
		}
		
        if(UnitGeneral.Move==false)
		    ShowMovement();
        // ShowAttack runs whenever the unit has not attacked yet.
        if(UnitGeneral.Attack==false)
		    ShowAttack();
    }
	#endregion

	#region Remote Coroutine Function
	[RPC]
	public void RemoteAttack(PhotonViewID id, int AtkLost, int DefLost, int defExp, int defSkill, PhotonMessageInfo info)
	{
		if (id == null)
			return;
		PhotonView view = PhotonView.Find(id.ID);
		if (view == null)
			return;
		UnitBase target = view.GetComponent<UnitBase>();
		if (target == null || target.UnitGeneral == null)
			return;
		// The HP of both units and the defender's experience are saved before local combat, so the
		// sender's numbers can replace the local result.
		int src_hp = UnitGeneral.CurrentHp;
		int dst_hp = target.UnitGeneral.CurrentHp;
        int dst_exp = target.UnitGeneral.Exp;
		
		// Runs the combat locally; the saved values are put back right after.
		Combat.CombatBetweenUnits(this, target);
		
		UnitGeneral.CurrentHp = src_hp;
		target.UnitGeneral.CurrentHp = dst_hp;
		
        // For example, with HP of 10 and 8 before combat, both are restored to 10 and 8, and then
        // LostUnit applies the AtkLost and DefLost sent by the peer.
        UnitGeneral.LostUnit(AtkLost);
        target.UnitGeneral.LostUnit(DefLost);
        // Experience is restored and then raised by defExp, so the defender gains exactly what the
        // sender reported.
        target.UnitGeneral.Exp = dst_exp;
        target.UnitGeneral.AddExp(defExp);
	}
    
    [RPC]
    public void RemoteMove(string key, PhotonMessageInfo info)
	{
        if (key == null || !HexAreaManager.AreaDataList.ContainsKey(key))
        {
            Debug.LogError("Can not find area key = " + key);
            return;
        }
        HexArea area = HexAreaManager.AreaDataList[key];
        if (area == null)
        {
            Debug.LogError("Can not find area key = " + key);
            return;
        }
        // Input is locked before TakeMove starts.
        UIInputManager.GetIt().Lock("UnitMove");
        TakeMove(area);
	}

	[RPC]
	public void AddAdapter(PhotonViewID id, PhotonMessageInfo info)
	{
		if (id == null)
			return;
		PhotonView view = PhotonView.Find(id.ID);
		if (view == null)
			return;
	    UnitBase target = view.GetComponent<UnitBase>();
		if (target == null)
			return;
		// Each call adds another adapter component. Its finish callback calls ShowAttackFinishInfo
		// on this unit, and the paired adapter's callback calls it on the target.
		AttackCombatAdapterNet net = gameObject.AddComponent<AttackCombatAdapterNet>();
		net.Initialize(target);
	    net.RegisterFinishCB(ShowAttackFinishInfo);
		net.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
	}
	#endregion
}
