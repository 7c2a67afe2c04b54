/*
 * Builds the Photon room properties for an online match. A joining player advertises its own
 * nation, while a room creator picks a random map from its nation's list and records the nation it
 * needs as opponent. GetJoinRoomProps names the two keys, "map" and "Nation".
 */
using System;
using System.Collections;
using UnityEngine;

public class PanzerRoomPropBuilder : RoomPropBuilder
{
	public PanzerRoomPropBuilder()
	{
	}
	
	public override Hashtable BuildJoinRoomProperties()
    {
        Debug.Log("Room Nation host = " + Profile.GetNation());
        return new Hashtable(){{"Nation", Profile.GetNation()}};
    }

    public override Hashtable BuildCreateRoomProperties()
    {
        Hashtable hsTemp = null;
        
		// Seeds Unity's random generator with the current frame count before the map is picked.
		UnityEngine.Random.seed = Time.frameCount;
		if(Profile.GetNation() == NationID.EM_GER)
		{
			// The int overload of RandomRange excludes its upper bound, so index always falls
			// inside the map list. Map 0 pairs with one enemy nation, map 1 with the other, and
			// any later map leaves EM_NONE.
			int index = UnityEngine.Random.RandomRange(0, CampaignInfo.GerNetBattleMap.Length);
			NationID enemy = NationID.EM_NONE;
			if(index == 0)
			{
				enemy = NationID.EM_ALI;
			}
			else if(index == 1)
			{
				enemy = NationID.EM_SUV;
			}
			
            hsTemp= new Hashtable(){{"map", CampaignInfo.GerNetBattleMap[index]}, {"Nation", enemy}};
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			int index = UnityEngine.Random.RandomRange(0, CampaignInfo.AliNetBattleMap.Length);
			NationID enemy = NationID.EM_NONE;
			if(index == 0)
			{
				enemy = NationID.EM_GER;
			}
			else if(index == 1)
			{
				enemy = NationID.EM_SUV;
			}
			Debug.Log("Create Room Nation need = " + enemy);
            hsTemp = new Hashtable(){{"map", CampaignInfo.AliNetBattleMap[index]}, {"Nation", enemy}};
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			int index = UnityEngine.Random.RandomRange(0, CampaignInfo.SovNetBattleMap.Length);
			NationID enemy = NationID.EM_NONE;
			if(index == 0)
			{
				enemy = NationID.EM_GER;
			}
			else if(index == 1)
			{
				enemy = NationID.EM_ALI;
			}
            hsTemp = new Hashtable(){{"map", CampaignInfo.SovNetBattleMap[index]}, {"Nation", enemy}};
		}
        // Null for a nation outside the three branches.
        return hsTemp;
    }

    public override string[] GetJoinRoomProps()
    {
		return new string[]{"map", "Nation"};
    }
}
