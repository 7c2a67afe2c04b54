/*
 * Cannon unit that finds its hex from its own transform and claims the hex's land slot. It
 * receives network moves, attacks and combat adapters through Photon RPCs. RemoteMove locks input
 * before calling TakeMove, and AddAdapter links finish callbacks so both units show their result.
 */
using UnityEngine;

public class UnitCannonObject : UnitBase
{
	public UnitCannonObject()
	{
	}
		
	/// <summary>
	/// Claims the hex under the unit's x and y position for its Land slot and sets the general's
	/// Position. Outside the map, on an unknown key or on an occupied slot, Position is left
	/// unchanged.
	/// </summary>
	public override void UpdateAreaInfo()
    {
		TitleMap.PolyXY poly = new TitleMap.PolyXY();
        Vector2 p = Vector2.zero;
        p.x = transform.position.x;
        p.y = transform.position.y;
        bool isInTitle = false;

        TitleMap.CenterPoint(p, ref poly, ref isInTitle);

        if (isInTitle==false)
        {
            return;
        }

      	// A key missing from AreaDataList returns without any log.
      	if (HexAreaManager.AreaDataList.ContainsKey(poly.Key()))
        {
            HexArea area = HexAreaManager.AreaDataList[poly.Key()];

            if (area == null)
            {
                Debug.LogError("Can not find area key = " + poly.Key());
                return;
            }

            if (area.Land == null)
            {
                area.Land = this;
            }
            else
            {
				// An occupied Land slot is not overwritten, so this path never puts two units in
				// the same slot.
				Debug.LogError("Can not at area key = " + poly.Key() + "Because of Land = "+area.Land);
                return;
            }
            UnitGeneral.Position = area;
        }

        return;
    }
	
    [RPC]
    public void RemoteMove(string key, PhotonMessageInfo info)
    {
        // Checked first so that a bad key from a peer only logs, instead of throwing on the
        // dictionary lookup.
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
        // Locks input under "UnitMove" before the move starts.
        UIInputManager.GetIt().Lock("UnitMove");
        TakeMove(area);
    }
	
	[RPC]
	public void RemoteAttack(PhotonViewID id, int AtkLost, int DefLost, int defExp, int defSkill, PhotonMessageInfo info)
	{
		// Declared here with [RPC] and forwards its arguments unchanged to UnitBase.RemoteAttack.
		base.RemoteAttack(id, AtkLost, DefLost, defExp, defSkill, info);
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
		// A new adapter is added on each call. Its pair's callback goes to the target, so each
		// side shows its own finish info.
		AttackCombatAdapterNet net = gameObject.AddComponent<AttackCombatAdapterNet>();
		net.Initialize(target);
	    net.RegisterFinishCB(ShowAttackFinishInfo);
		net.PairAdapter().RegisterFinishCB(target.ShowAttackFinishInfo);
	}
}
