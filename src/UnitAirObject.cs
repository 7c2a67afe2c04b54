/*
 * Air unit that hovers 70 units above its hex and holds the hex's Air slot, so one aircraft fits
 * per hex. Local moves tween the sprite and spend movement along the path built in ShowMovement. A
 * remote attack replays local combat and then overwrites the HP, losses and experience with the
 * values received. UpdateAreaInfo takes the offset off again to find the hex and, when the hex is
 * the player's own airport, moves the unit's home base there. The AI methods choose between
 * moving, attacking and ending the turn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class UnitAirObject : UnitBase
{

	AudioSource	BomberSfx					= null;
	bool		AirStrike					= false;
	
	public override void TakeMove(HexArea to)
	{
		
		Vector3 pos = to.HexPos.Pos();
		// The facing is set from the true hex position before the 70 unit display offset is added.
		FlipDirection(pos);
		
		pos.y += 70.0f;
		pos.z = transform.localPosition.z;
		
		Hashtable args = new Hashtable();
		args.Add("islocal",true);
		args.Add("position",pos);
		args.Add("easetype",iTween.EaseType.linear);
		args.Add("speed",300.0f);
		args.Add("delay",0.0f);
		// iTween calls MoveFinish on this object when the linear tween ends.
		args.Add("oncomplete","MoveFinish");
		args.Add("oncompletetarget",gameObject);
		iTween.MoveTo(gameObject, args);
		
		// The current Air slot is freed as the move starts.
		ResetAreaInfo();
		StartCoroutine(AnimState(UnitState.EM_ANIM_MOVE));
		
		// Only local human moves spend movement; the cost comes from the path_points that
		// ShowMovement filled, so the key must be there.
		if (!UnitGeneral.AIControl && !UnitGeneral.Remote)
			UnitGeneral.CurrentMove -= path_points[to.HexPos.Key()].HexPos.step;
		
		HideAttack ();
	}
	
	[RPC]
	public void RemoteMove (String key, PhotonMessageInfo info)
	{
		HexArea Dest = HexAreaManager.AreaDataList[key];
		// Input stays locked while the remote move plays.
		UIInputManager.GetIt().Lock("UnitMove");
		TakeMove(Dest);
	}
	
	[RPC]
	public void RemoteAttack(PhotonViewID id, int AtkLost, int DefLost, int defExp , int defSkill, PhotonMessageInfo info)
	{
		UnitBase target = PhotonView.Find(id.ID).GetComponent<UnitBase> ();
		
		// Local combat runs for its effects; the snapshot then lets the sender's numbers replace
		// the local result, so both clients end in the same state.
		int Atk_Hp = UnitGeneral.CurrentHp;
		int Def_Hp = target.UnitGeneral.CurrentHp;
		int Def_exp = target.UnitGeneral.Exp;
		
		Combat.CombatBetweenUnits(this , target);
		
		UnitGeneral.CurrentHp = Atk_Hp;
		target.UnitGeneral.CurrentHp = Def_Hp;
		
		UnitGeneral.LostUnit(AtkLost);
		target.UnitGeneral.LostUnit(DefLost);
		
		target.UnitGeneral.Exp = Def_exp;
		target.UnitGeneral.AddExp(defExp);
	}
	
	public override void Initialize()
	{
		Vector3 pos = transform.position;
	
		// Each coordinate is taken from TitleMap.A or B only when its key is present; otherwise
		// the current value stays.
		if(TitleMap.A.ContainsKey(UnitGeneral.Position.HexPos.x.ToString()))
			pos.x = TitleMap.A[UnitGeneral.Position.HexPos.x.ToString()];
		
		if(TitleMap.B.ContainsKey(UnitGeneral.Position.HexPos.y.ToString()))		
			pos.y = TitleMap.B[UnitGeneral.Position.HexPos.y.ToString()];
			
		pos.y += 70.0f;
		transform.position = pos;		
				
		// Movement is refilled to the maximum each time the unit is set up.
		UnitGeneral.CurrentMove = UnitGeneral.MaxMove;
		SetAnimation();		
		
		AudioSfx = GetComponent<AudioSource>();
				
		ShowAttackIcon(false);
		
		if(ActionOver == true)
			ShowTurnEndIcon(true);
		else
			ShowTurnEndIcon(false);
		
		SetNationIcon();
		
		RefreshInfoText();
		
		animRenderer.depth = 200;
		

	}
	
	public override void ShowMovement()
	{
		path_points.Clear();
		// Other players' units show only their home base hex; local units search paths from the
		// base within the remaining movement.
		if (UnitGeneral.player != PlayerManager.GetIt().GetLocalPlayer() )
		{
			path_points.Add(UnitGeneral.BasePos.HexPos.Key(), UnitGeneral.BasePos);
		}
		else
		{
			AI.FindPath(UnitGeneral.BasePos , ref path_points , UnitGeneral.CurrentMove,  GetGeneralUnit().typeid);			
		}
		HexArea.GenHexGrid(path_points);
	}

	public override void ShowAttack()
	{
		
		// One attack per turn; a second request only logs.
		if(UnitGeneral.Attack == true)
		{
			Debug.LogError("General has attacked, can not ShowAttack!");
			return;
		}
		
		TargetList.Clear();
		
		HexArea cur = UnitGeneral.Position;
		TargetList = cur.EnemyAround(UnitGeneral.player , GetGeneralUnit().typeid, 0);
		for(int i = 0 ; i < TargetList.Count ; i ++)
		{
			TargetList[i].ShowAttackIcon(true);
			TargetList[i].RegisterSelectedDelegate(NotifySelect);
		}
		
		AirStrike = true;
	}
	
	public override void HideAttack()
	{
		base.HideAttack();
		AirStrike = false;
	}
		
	public override ActionType CheckAIAction()
	{										
		AIBehaviour();	
		
		int Remain_Move = UnitGeneral.CurrentMove;
		TitleMap.PolyXY pxy = AI.AIMove(UnitGeneral.player , UnitGeneral.Position.HexPos , UnitGeneral.Destiny.HexPos , ref Remain_Move , GetGeneralUnit().typeid);
		
		Debug.Log("Step to x = "+pxy.x+" y = "+pxy.y+" move = "+Remain_Move);

		TargetList.Clear();
		HexArea target = HexAreaManager.AreaDataList[pxy.Key()];	
		TargetList = target.EnemyAround(UnitGeneral.player , GetGeneralUnit().typeid, 0);
		UnitBase enemy = null;
		if(TargetList.Count != 0)
			enemy = AI.FindWeakEnemy(UnitGeneral , TargetList);
		
		
		// Moves only if it has not moved yet, the path used some movement (for example 5 dropping
		// to 3), it is not already at its destination and the target hex has no aircraft;
		// otherwise it tries an attack and then ends its turn.
		if(UnitGeneral.Move == false 
			&& Remain_Move != UnitGeneral.CurrentMove
			&& UnitGeneral.Destiny.HexPos.Key() != UnitGeneral.Position.HexPos.Key()
			&& CanMove(target)
			)
		{
				return ActionType.EM_MOVE;
		}
				
		if(UnitGeneral.Attack == false 
			&& TargetList.Count != 0
			&& enemy != null)
		{
			Debug.LogError(name+" Ai = EM_ATTACKMove = "+UnitGeneral.Move);
			return ActionType.EM_ATTACK;
		}
		
		ActionOver = true;
		ShowTurnEndIcon(true);
		return ActionType.EM_END;
	}
	
	public override void AiMove()
	{		
		
		// The attack range is used as the step budget from the home base; an unchanged budget
		// means no step was found.
		int Range = GetAttackRange();
		TitleMap.PolyXY pxy = AI.AIMove(UnitGeneral.player , UnitGeneral.BasePos.HexPos , UnitGeneral.Destiny.HexPos , ref Range , GetGeneralUnit().typeid);
		
		Debug.Log("Bomber Pos_x ="+pxy.x+" Pos_y="+pxy.y+"move step = "+(GetAttackRange()-Range));
		
		if(Range != GetAttackRange())
		{
			HexArea to = HexAreaManager.AreaDataList[pxy.Key()];
			Move(to);
		}
		else
		{
			Debug.Break();
			// With no step found the unit is marked as moved, so the AI does not ask again this
			// turn.
			UnitGeneral.Move = true;	
		}
		
	}

	public override void UpdateAreaInfo()
	{
		
		TitleMap.PolyXY poly = new TitleMap.PolyXY();
		
		Vector2 pos = Vector2.zero;
		pos.x = transform.position.x;
		// Takes off the 70 unit display offset so the lookup hits the hex the plane sits over.
		pos.y = transform.position.y - 70f;
		
		Boolean inside = false;
		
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
			
			if(area.Air == null)
			{
				area.Air = this;
			}
			else
			{
				Debug.LogError("Can not at area key = "+poly.Key()+"Because of Air = "+area.Air);
				return;
			}
			
			UnitGeneral.Position = area;
			
			// The home base changes only on an airport the player holds, or on a deploy point
			// whose base is such an airport.
			if(area.AreaType != StrongPointType.EM_AIRPORT && area.AreaType != StrongPointType.EM_DEPLOY)
				return;
			
			if(area.AreaType == StrongPointType.EM_DEPLOY)
			{
				HexDeployPoint bp = (HexDeployPoint)area;
				HexArea baseArea = HexAreaManager.AreaDataList[bp.BasePos.Key()];
				
				if(baseArea.AreaType != StrongPointType.EM_AIRPORT)
					return;
				
				HexAirPort port = (HexAirPort)baseArea;
				Debug.LogWarning("Plane deploy at "+bp.HexPos.Key()+" Base = " + port.HexPos.Key());
				
				if(port.CurrentPlayer != UnitGeneral.player)
					return;	
				
				UnitGeneral.BasePos = port;				
			}
			else if(area.AreaType == StrongPointType.EM_AIRPORT)
			{
				HexAirPort port = (HexAirPort)area;
				if(port.CurrentPlayer != UnitGeneral.player)
					return;	
				
				UnitGeneral.BasePos = area;
			}
		}		
	}
	
	public override void ResetAreaInfo()
	{
		UnitGeneral.Position.Air = null;
	}
	
	public override bool CanMove(HexArea area)
	{
		// One aircraft per hex: an occupied Air slot blocks the move.
		if(area.Air != null)
			return false;
		
		return true;
	}
			
	public void PlayBomberSfx()
	{
		if(BomberSfx == null)
		{
			// The source is created on first use and then reused; panLevel 0 plays it as 2D sound.
			BomberSfx = gameObject.AddComponent<AudioSource>();
			BomberSfx.playOnAwake = false;
			BomberSfx.minDistance = 500f;
			BomberSfx.panLevel = 0f;
		}
		
		BomberSfx.clip = GetGeneralUnit().GetUnitExplosionSfx();
		BomberSfx.Play();
	}

	public override void ImpTapSelect()
	{
		// Taps count only when InGameUI's mode is true; any other selected unit is undone first.
		if(InGameUI.GetIt().GetMode() == false)
			return;
		
		if(UnitBase.CurrentUnit != null)
			UnitBase.CurrentUnit.UndoSelect();
		
		ImpSelect();
	}
	
	public override Boolean EnableCountAttack(UnitBase target)
	{
		HexArea curArea = this.UnitGeneral.Position;
		List<UnitBase> enemy_list = curArea.EnemyAround(UnitGeneral.player , GetGeneralUnit().typeid, 0);
		
		// A counterattack is allowed only if the attacker appears in this unit's own enemy search.
		if(enemy_list.Contains(target) == true)
			return true;
		
		return false;
	}
	
	
	[RPC]
	public void AddAdapter(PhotonViewID id, PhotonMessageInfo info)
	{
		UnitBase target = PhotonView.Find(id.ID).GetComponent<UnitBase> ();
				
		// Builds the same adapter pair as NotifySelect for an attack started on another client,
		// without sending it again.
		AttackCombatAdapterNet adapter = gameObject.AddComponent<AttackCombatAdapterNet>();
		adapter.Initialize(target);
		adapter.RegisterFinishCB(this.ShowAttackFinishInfo);
		adapter.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
	}
}
