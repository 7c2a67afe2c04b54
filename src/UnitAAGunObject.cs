/*
 * Ground anti-air gun. A tap on an enemy that ShowAttack listed starts a combat adapter, the
 * networked kind when this is the local player's own unit online, and both sides' finish callbacks
 * are wired to it. The RPC methods pass the remote calls to the base class or build the net
 * adapter without sending an attack. UpdateAreaInfo claims the Land slot of the hex under the gun.
 */
using UnityEngine;
using System;
using Photon;

public class UnitAAGunObject : UnitBase
{
	private	bool							AntiAir = false;
	
	public override void ShowAttack()
	{
		
		base.ShowAttack();

		AntiAir = true;

	}
	
	public override void NotifySelect(UnitBase target)
	{
		// Taps on units outside the current target list are ignored.
		if(TargetList.Contains(target) == false)
			return;
		
		AttackCombatAdapter adapter = null;
		
		if (PanzerClient.GetIt().NetWorkMode() && this.UnitGeneral.player == PlayerManager.GetIt().GetLocalPlayer())
			adapter = gameObject.AddComponent<AttackCombatAdapterNet>();
		else
			adapter = gameObject.AddComponent<AttackCombatAdapter>();
		
		adapter.Initialize(target);
		adapter.RegisterFinishCB(this.ShowAttackFinishInfo);
		// The paired adapter on the target reports to the target, so both units show their
		// results.
		adapter.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
		adapter.SendAttack();
	}
	
	[RPC]
	public void RemoteMove (String key, PhotonMessageInfo info)
	{
		base.RemoteMove (key, info);
	}
	
	[RPC]
	public void RemoteAttack(PhotonViewID id, int AtkLost, int DefLost, int defExp , int defSkill, PhotonMessageInfo info)
	{	
		base.RemoteAttack(id , AtkLost , DefLost , defExp , defSkill , info);
	}
	
	[RPC]
	public void AddAdapter(PhotonViewID id, PhotonMessageInfo info)
	{
		// The receiving side builds the same adapter pair but does not send the attack.
		UnitBase target = PhotonView.Find(id.ID).GetComponent<UnitBase> ();
		
		AttackCombatAdapterNet adapter = gameObject.AddComponent<AttackCombatAdapterNet>();
		adapter.Initialize(target);
		adapter.RegisterFinishCB(this.ShowAttackFinishInfo);
		adapter.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
	}
	
	public override void UpdateAreaInfo()
	{
		TitleMap.PolyXY poly = new TitleMap.PolyXY();
		
		Vector2 pos = Vector2.zero;
		pos.x = transform.position.x;
		pos.y = transform.position.y;
		
		Boolean inside = false;
		
		// Converts the world position into a hex key; nothing changes when the point is outside
		// the map.
		TitleMap.CenterPoint(
			pos,
			ref		poly,
			ref		inside);
		
		if(inside == false)
			return;
		
		if(HexAreaManager.AreaDataList.ContainsKey(poly.Key()) == true)
		{
			
			HexArea area = HexAreaManager.AreaDataList[poly.Key()];
			
			if(area == null)
			{
				Debug.LogError("Can not find area key = "+poly.Key());
			}
			
			// A hex holds one land unit; if it is taken, the error is logged and Position is left
			// unchanged.
			if(area.Land == null)
			{
				area.Land = this;
			}
			else
			{
				Debug.LogError("Can not at area key = "+poly.Key()+"Because of Land = "+area.Land);
				return;
			}
					
			UnitGeneral.Position = area;
		}
	}
}
