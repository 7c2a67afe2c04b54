/*
 * Replaces pooled spawning with plain GameObjects carrying MockUnit, so units can be deployed,
 * air-dropped and removed without prefabs or tweens. All three operations keep UnitManager's
 * per-player lists in step.
 */
using UnityEngine;
using System.Collections.Generic;

 #region UnitManager
public class MockUnitManager : UnitManager
{
	public MockUnitManager()
	{
	}
	
    void Awake()
    {
	}
		
	#region Deploy
	public override UnitBase Deploy(General general)
    {
		GameObject g = new GameObject();
		MockUnit m = g.AddComponent<MockUnit>();
		
		m.UnitGeneral = general;
		m.Initialize();
		
		// Throws if UnitManager.Initialize has not created this player's list.
		List<UnitBase> list = UnitManager.UnitList[m.UnitGeneral.player];
			
        list.Add(m);
		
        return m;
    }
	
	public override UnitBase AirBorne(General general, HexArea area)
	{
        Vector3 orig = area.HexPos.Pos();
		
        UnitBase unit = Deploy(general);
        unit.transform.position = orig;

		GameObject g = new GameObject();
		MockDeployObject deployobj = g.AddComponent<MockDeployObject>();
		// Registers the deploy object so DeployManager code sees it as the current one.
		DeployManager.CurDeployObj = deployobj;
		deployobj.general = general;
		deployobj.UnitObj = unit;
		if(deployobj.general.isAirBorne)
		{
			deployobj.general.isAirBorne = false;
		}
		deployobj.UnitObj.UpdateAreaInfo();

		return unit;
	}

    public override void UnDeploy(UnitBase obj)
	{
		List<UnitBase> list = UnitManager.UnitList[obj.UnitGeneral.player];
		
		// Only removes the unit from the list, and its GameObject stays in the scene.
		list.Remove(obj);
	}
	#endregion
}
#endregion
