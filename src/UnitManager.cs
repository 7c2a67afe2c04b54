/*
 * Keeps every unit in a static list per player and drives the current player's AI one unit at a
 * time. Deploy spawns a pooled prefab chosen by troop type and adds it to its owner's list, while
 * UnDeploy and RetrieveAirPlane remove and despawn units. UpdateUnit is polled repeatedly: it
 * waits on the input lock and on the active Move or Attack unit before it picks the next action or
 * ends the turn. Initialize must run before any list lookup, and Awake must run before Deploy so
 * that the prefabs are loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

 #region UnitManager
public class UnitManager : MonoBehaviour
{
    /// <summary>
    /// One list per player id. Initialize fills eight keys, and indexing with any other key throws.
    /// </summary>
    protected static Dictionary<PlayerIDType, List<UnitBase>> UnitList = new Dictionary<PlayerIDType, List<UnitBase>>();

    /// <summary>
    /// Set in Awake, so GetIt returns null until then.
    /// </summary>
    protected static UnitManager sm_mgr;

    UnitBase MoveAndAttack;
    UnitBase Move;
    UnitBase Attack;
    UnitBase Idle;

	/// <summary>
	/// Counts the AI units marked ActionOver because they had nothing left to do.
	/// </summary>
	int EndCount;

	public int CurrentAiProcessed
	{
		get { return EndCount; }
		set { EndCount = value; }
	}
		
    //Object Pool
    private static Transform prefab_plane;
    private static Transform prefab_panzer;
    private static Transform prefab_unit;
	private static Transform prefab_AA; 
	private static Transform prefab_Cannon; 

	/// <summary>
	/// Registers this object as the instance GetIt returns and caches the pooled prefabs that
	/// Deploy spawns.
	/// </summary>
	void Awake()
	{
		sm_mgr = this;
		prefab_plane = PoolManager.Pools["Objects"].prefabs["UnitAir"];
		prefab_panzer = PoolManager.Pools["Objects"].prefabs["UnitPanzer"];
		prefab_unit = PoolManager.Pools["Objects"].prefabs["UnitBase"];
		prefab_AA = PoolManager.Pools["Objects"].prefabs["UnitAAGun"];
		prefab_Cannon = PoolManager.Pools["Objects"].prefabs["UnitCannon"];
    }


    public static void Initialize()
    {
        // Clearing first lets Initialize be called again without duplicate-key errors from Add.
        UnitList.Clear();

		UnitList.Add(PlayerIDType.EM_PLAYER_1, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_2, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_3, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_4, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_5, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_6, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_7, new List<UnitBase>());
        UnitList.Add(PlayerIDType.EM_PLAYER_8, new List<UnitBase>());
    }

	/// <summary>
	/// Called repeatedly, and each call advances the AI by at most one decision. It returns early
	/// while input is locked, while the chosen Move unit has not finished moving, or while the
	/// Attack unit's combat is not over.
	/// </summary>
	public void UpdateUnit()
	{
        if(UIInputManager.GetIt().GetLock())
        {
            return;
        }

		List<UnitBase> list = UnitList[PlayerManager.GetIt().GetCurrentPlayer()];
		
		// An empty list counts as all actions over, so the turn ends at once.
		bool allActionOver = true;
		for(int i=0;i<list.Count;i++)
		{
			if(list[i].ActionOver == false)
			{
				allActionOver = false;
				break;
			}
		}

		if(allActionOver)
		{
			Move = null;
			Attack = null;

            // Hands the turn over only for non-local players. In network mode this needs Droid to
            // be true and goes through PanzerClient; offline it goes through Campaign.
            if(PanzerClient.GetIt().NetWorkMode()==true && PanzerClient.GetIt().Droid()==true
               && PlayerManager.GetIt().GetCurrentPlayerControl() != PlayerControl.LOCAL_PLAYER)
            {
                PanzerClient.GetIt().TurnOver();
            }
			else
            if(PanzerClient.GetIt().NetWorkMode()==false && PlayerManager.GetIt().GetCurrentPlayerControl() != PlayerControl.LOCAL_PLAYER)
            {
                Campaign.GetIt().TurnOver();
            }


			return;
		}

        if((Move!=null) && (Move.UnitGeneral.Move == false))
        {
            Debug.Log("Move Unit name = "+Move.name);
            return;
        }

		if((Attack!=null) && (Attack.CombatOver == false))
        {
            return;
        }

		Move = null;
		Attack = null;
        // Only AI-controlled units are asked. The first one that reports a move or an attack is
        // picked, and the scan stops there.
        for(int i=0;i<list.Count;i++)
        {
			if(!list[i].UnitGeneral.AIControl)
				continue;

			ActionType type = list[i].CheckAIAction();
			
			if(Move==null && type==ActionType.EM_MOVE)
			{
				Move = list[i];
				break;
			}
			if(Attack==null && type==ActionType.EM_ATTACK)
			{
				Attack = list[i];
				break;
			}
		}

		// No AI unit has anything left to do, so each one is marked over. The next call then sees
		// all actions over and ends the turn, unless a non-AI unit is still pending.
		if(Move==null && Attack==null)
		{
			for(int i=0;i<list.Count;i++)
			{
				if(list[i].UnitGeneral.AIControl)
				{
					list[i].ActionOver = true;
                    EndCount++;
				}
			}
		}
		else
		{
			if(Move!=null)
			{
				// The camera runs the unit's AiMove callback and follows the unit. The Move field
				// keeps later calls waiting until UnitGeneral.Move becomes true.
				Campaign.GetIt().CampaignCamera.RegisterAIAction(Move.AiMove);
				Campaign.GetIt().CampaignCamera.CameraFollow(Move.transform);
				return;
			}
			else
			if(Attack!=null)
			{
				Debug.LogError("Found next unit action = Attack");
				Campaign.GetIt().CampaignCamera.RegisterAIAction(Attack.AiAttack);
				Campaign.GetIt().CampaignCamera.CameraFollow(Attack.transform);
				return;
			}
		}
    }
	
    public static UnitManager GetIt()
    {
        return sm_mgr;
    }

    #region Deploy
    /// <summary>
    /// Picks the prefab from the troop type: APC uses the panzer prefab, bomber the plane, AA gun
    /// and cannon their own prefabs, and anything else the generic unit.
    /// </summary>
    public virtual UnitBase Deploy(General general)
    {
        Transform trans = null;
        Unit troop =  UnitMgr.GetIt().FindUnit(general.Troop);
        if (troop.typeid == Unit.TypeID.EM_APC)
            trans = PoolManager.Pools["Objects"].Spawn(prefab_panzer);
        else
        if (troop.typeid == Unit.TypeID.EM_BOMBER)
            trans = PoolManager.Pools["Objects"].Spawn(prefab_plane);
        else
		if(troop.typeid == Unit.TypeID.EM_AAGUN)
			trans = PoolManager.Pools["Objects"].Spawn(prefab_AA);
		else
		if(troop.typeid == Unit.TypeID.EM_CANNON)
			trans = PoolManager.Pools["Objects"].Spawn(prefab_Cannon);
        else 
            trans = PoolManager.Pools["Objects"].Spawn(prefab_unit);

        UnitBase unit = trans.GetComponent<UnitBase>();
        unit.UnitGeneral = general;
        unit.Initialize();

		// Pooled units start with input turned off.
		UIInputKey input = trans.GetComponent<UIInputKey>();
		input.EnableInput(false);

        UnitList[unit.UnitGeneral.player].Add(unit);
		
        return unit;
    }

    /// <summary>
    /// Drops the unit from 500 units above the hex. At speed 300 on a linear ease, the 500-unit
    /// fall takes about 1.67 seconds. On arrival, the unit's tween calls UnitAirBorne, and the
    /// spawned AirBorne effect object calls Landing on itself.
    /// </summary>
    public virtual UnitBase AirBorne(General general, HexArea area)
    {
        // Input is locked here, and this method does not release it.
        UIInputManager.GetIt().Lock("AirBorne");

        Vector3 orig = area.HexPos.Pos();
        orig.y += 500.0f;
        // Set before Deploy so the general already points at the target hex.
        general.Position = area;

        UnitBase unit = Deploy(general);
        unit.transform.position = orig;

        Transform airborne = PoolManager.Pools["Objects"].prefabs["AirBorne"];

        Transform air = PoolManager.Pools["Objects"].Spawn(airborne, orig, Quaternion.identity);

        Hashtable hash = new Hashtable();
        hash.Add("position", general.Position.HexPos.Pos());
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("speed", 300.0f);
        hash.Add("delay", 0.0f);
        hash.Add("oncomplete", "UnitAirBorne");
        iTween.MoveTo(unit.gameObject, hash);

        // Hashtable.Add throws on an existing key, so the unit's oncomplete entry is removed
        // before the effect's entry is added. The same position, speed and delay are reused.
        hash.Remove("oncomplete");
        hash.Add("oncomplete", "Landing");
        hash.Add("oncompletetarget", air.gameObject);
        iTween.MoveTo(air.gameObject, hash);

        return unit;
    }

    public virtual void UnDeploy(UnitBase obj)
	{
		// Null units and units without a general are ignored.
		if(obj==null)
		{
			return;
		}

		if(obj.UnitGeneral == null)
		{
			return;
		}

        UnitList[obj.UnitGeneral.player].Remove(obj);

        PoolManager.Pools["Objects"].Despawn(obj.transform);
    }

    public void UnDeployAll()
    {
        List<UnitBase> list = null;

		// The keys remain afterwards, so the lists can be reused without calling Initialize again.
		foreach (var pair in UnitList) 
		{
			list = pair.Value;
			for(int i=0;i<list.Count;i++)
			{
				if(list[i]==null)
					continue;
				
				PoolManager.Pools["Objects"].Despawn(list[i].transform);
			}
			
			list.Clear();
		}
    }
    #endregion

    public void PostPlayerTurn()
    {
		List<UnitBase> list = UnitList[PlayerManager.GetIt().GetCurrentPlayer()];
		
		for(int i=0;i<list.Count;i++)
		{
			list[i].PostPlayerTurn();
		}
    }

	/// <summary>
	/// Each of the current player's units hides its turn-end icon and resets its turn data, and
	/// then any current selection is undone.
	/// </summary>
	public void ResetPlayerTurn()
	{
		List<UnitBase> list = UnitList[PlayerManager.GetIt().GetCurrentPlayer()];
		
		for(int i=0;i<list.Count;i++)
		{
			list[i].ShowTurnEndIcon(false);
			list[i].ResetTurnData();
		}

		if(UnitBase.CurrentUnit!=null)
		{
			UnitBase.CurrentUnit.UndoSelect();
		}

	}
	
    /// <summary>
    /// Returns the first unit whose general has not used all its actions, or null when every unit
    /// has.
    /// </summary>
    public Transform GetIdleUnit()
    {
		List<UnitBase> list = UnitList[PlayerManager.GetIt().GetCurrentPlayer()];

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].UnitGeneral.AllAction)
                continue;

            return list[i].transform;
        }

        return null;
    }
	
	//Network
	public void RetrieveAirPlane(PlayerIDType Player, string posKey)
	{
		Debug.LogError("RetrieveAirPlane Player = "+Player+"Pos = "+posKey);

		if(Player==PlayerIDType.EM_PLAYER_NONE)
		{
			return;
		}

		List<UnitBase> list = UnitList[Player];
		List<UnitBase> retrieveList = new List<UnitBase>();

        // Bombers whose base hex key matches posKey are gathered first. UnDeploy removes units
        // from this same list, and removing them inside the index loop would skip entries.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GetGeneralUnit().typeid != Unit.TypeID.EM_BOMBER)
                continue;

            if (list[i].UnitGeneral.BasePos.HexPos.Key() != posKey)
                continue;

            retrieveList.Add(list[i]);
        }
		
		for(int i=0;i<retrieveList.Count;i++)
		{
            UnDeploy(retrieveList[i]);
		}

		// Lowers the survivor count by the number removed; for example, two bombers at that base
		// lower it by two.
		DeployManager.SurviveUnitCount -= retrieveList.Count;
	}

    public UnitBase GetFirstCurPlayerUnit(Unit.TypeID id)
    {
		List<UnitBase> list = UnitList[PlayerManager.GetIt().GetCurrentPlayer()];

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GetGeneralUnit().typeid == id)
            {
                return list[i];
            }
        }

        return null;
    }
	
    public UnitBase GetFirstPlayerUnit(PlayerIDType Player, Unit.TypeID id)
    {
		List<UnitBase> list = UnitList[Player];

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GetGeneralUnit().typeid == id)
            {
                return list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the other lookups, an unknown player returns null instead of throwing.
    /// </summary>
    public List<UnitBase> GetPlayerUnitList(PlayerIDType Player)
    {
        if (UnitList.ContainsKey(Player) == false)
        {
            return null;
        }
        return UnitList[Player];
    }
	
	#region Select	
	/// <summary>
	/// Every unit in every player's list gets tap selection back and has its target-selected
	/// delegate cleared.
	/// </summary>
	public void EnableUnitSelect()
	{
        foreach (var pair in UnitList) 
		{
			List<UnitBase> list = pair.Value;
			for(int i=0;i<list.Count;i++)
			{
				list[i].RegisterSelectDelegate(list[i].ImpTapSelect);
				list[i].RegisterSelectedDelegate(null);
			}
		}
	}
	
	public void DisableUnitSelect()
	{
		// Deselects the current unit first, then clears both delegates on every unit.
		if(UnitBase.CurrentUnit!=null)
		{
			UnitBase.CurrentUnit.UndoSelect();
		}

        foreach (var pair in UnitList) 
		{
			List<UnitBase> list = pair.Value;
			for(int i=0;i<list.Count;i++)
			{
				list[i].RegisterSelectDelegate(null);
				list[i].RegisterSelectedDelegate(null);
			}
		}
	}
	#endregion
}
#endregion
