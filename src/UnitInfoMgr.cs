/*
 * Lays out roster cards. GenUnitInfoList despawns everything in the UI pool, then spawns a
 * UnitInfo card for each human-controlled general of the local player. The cards are placed left
 * to right, 250 units apart, starting at (-299,-45,40), and the method returns how many it made.
 * Init must run before GetIt returns an instance.
 */
using UnityEngine;
using System.Collections.Generic;
public class UnitInfoMgr {
	public static UnitInfoMgr sm_mgr;
	public static void Init()
	{
		sm_mgr = new UnitInfoMgr();
	}

	public static UnitInfoMgr GetIt()
	{
		return sm_mgr;
	}

	public static void Release()
	{
	}

	public int GenUnitInfoList()
	{
		PoolManager.Pools["UI"].DespawnAll();
		Transform prefab = PoolManager.Pools["UI"].prefabs["UnitInfo"];
		Vector3 pos = new Vector3(-299,-45,40);
		int count = 0;
		Dictionary<string,General> generalDic = GeneralMgr.GetIt().GetGeneralList();
		PlayerIDType player = PlayerManager.GetIt().GetLocalPlayer();
		foreach(KeyValuePair<string, General> entry in generalDic)
		{
			if(entry.Value.player!=player)
				continue;
			if(entry.Value.AIControl)
				continue;
			Transform transform = PoolManager.Pools["UI"].Spawn(prefab);
			transform.localPosition = pos;
			UnitInfo info =transform.GetComponent<UnitInfo>();
			info.InStore = false;
			info.Initialize(entry.Value);
			pos.x += 250;
			count++;
		}
		return count;
	}
}
