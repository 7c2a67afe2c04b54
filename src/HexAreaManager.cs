/*
 * Builds static lookups of map areas keyed by hex key, and uses them to show or hide deploy
 * highlights and to save and load area state in PlayerPrefs. Init reads AreaDataList, which must
 * already be filled, and sorts its areas. Ordinary deploy points are attached to their base and go
 * into DeployAreas along with the other non-empty areas. Start-of-game deploy points are grouped
 * by player in InitDeployAreas. Save writes each base's hex key, and Load rebuilds SaveDataList
 * from those keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class HexAreaManager
{
    protected static HexAreaManager sm_mgr = new HexAreaManager();
    /// <summary>
    /// Keyed by HexPos.Key(). Holds bases and non-initial deploy points, and only Init fills it.
    /// </summary>
    public static Dictionary<string, HexBasePoint> DeployAreas = new Dictionary<string, HexBasePoint>();
    /// <summary>
    /// One dictionary per player, keyed by hex key, of the deploy points whose InitDeploy is set.
    /// </summary>
    public static Dictionary<PlayerIDType, Dictionary<string, HexDeployPoint>> InitDeployAreas = new Dictionary<PlayerIDType, Dictionary<string, HexDeployPoint>>();
    public static Dictionary<string, HexArea> AreaDataList = new Dictionary<string, HexArea>();
    /// <summary>
    /// Load fills this with fresh points keyed by saved hex key. Initialize and Release leave it as
    /// it is.
    /// </summary>
    public static Dictionary<string, HexBasePoint> SaveDataList = new Dictionary<string, HexBasePoint>();

    /// <summary>
    /// Must run before Init is called again, because Init adds the eight player keys with Add,
    /// which throws ArgumentException on a key already present.
    /// </summary>
    public static void Initialize()
    {
        DeployAreas.Clear();
        AreaDataList.Clear();
        InitDeployAreas.Clear();
    }
	public static void Init()
    { 
        Dictionary<string, HexDeployPoint> initP1 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP2 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP3 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP4 = new Dictionary<string, HexDeployPoint>();

        Dictionary<string, HexDeployPoint> initP5 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP6 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP7 = new Dictionary<string, HexDeployPoint>();
        Dictionary<string, HexDeployPoint> initP8 = new Dictionary<string, HexDeployPoint>();

        foreach (KeyValuePair<string, HexArea> p in AreaDataList)
        {
            if (p.Value.AreaType == StrongPointType.EM_NONE)
            {
                continue;
            }
            else if (p.Value.AreaType == StrongPointType.EM_DEPLOY)
            {

                HexDeployPoint a = p.Value as HexDeployPoint;
                
                if (!a.InitDeploy)
                {
                    Debug.Log("Deploy point x = " + a.BasePos.x + " y = " + a.BasePos.y);
                    // BasePos must be a key in AreaDataList, or the indexer throws
                    // KeyNotFoundException. The base then stamps its own Nation and Player on the
                    // point.
                    HexBasePoint b = AreaDataList[a.BasePos.Key()] as HexBasePoint;
                    b.AddBaseAttachArea(a);
                    DeployAreas.Add(a.HexPos.Key(), a);
                }
                else
                {
                    // A point whose Player is outside EM_PLAYER_1..8 goes into no group and is
                    // dropped.
                    if (a.Player == PlayerIDType.EM_PLAYER_1)
                    {
                        initP1.Add(a.HexPos.Key(), a);
                    } 
                    if (a.Player == PlayerIDType.EM_PLAYER_2)
                    {
                        initP2.Add(a.HexPos.Key(), a);
                    } 
                    if (a.Player == PlayerIDType.EM_PLAYER_3)
                    {
                        initP3.Add(a.HexPos.Key(), a);
                    }
                    if (a.Player == PlayerIDType.EM_PLAYER_4)
                    {
                        initP4.Add(a.HexPos.Key(), a);
                    }
                    if (a.Player == PlayerIDType.EM_PLAYER_5)
                    {
                        initP5.Add(a.HexPos.Key(), a);
                    }
                    if (a.Player == PlayerIDType.EM_PLAYER_6)
                    {
                        initP6.Add(a.HexPos.Key(), a);
                    }
                    if (a.Player == PlayerIDType.EM_PLAYER_7)
                    {
                        initP7.Add(a.HexPos.Key(), a);
                    }
                    if (a.Player == PlayerIDType.EM_PLAYER_8)
                    {
                        initP8.Add(a.HexPos.Key(), a);
                    }
                }
            }
            else
            {
                DeployAreas.Add(p.Value.HexPos.Key(), p.Value as HexBasePoint);
            }
        }
        // All eight players get an entry even when it is empty, so the indexer in ShowInitDeploy
        // finds each player after Init.
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_1, initP1);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_2, initP2);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_3, initP3);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_4, initP4);

        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_5, initP5);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_6, initP6);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_7, initP7);
        InitDeployAreas.Add(PlayerIDType.EM_PLAYER_8, initP8);
    }

    public static void Release()
    {
        DeployAreas.Clear();
        AreaDataList.Clear();
        InitDeployAreas.Clear();
    }

    public static HexAreaManager GetIt()
    {
        return sm_mgr;
    }

    public virtual void ShowDeploy(PlayerIDType player,LandType type)
    {
        foreach (KeyValuePair<string, HexBasePoint> p in DeployAreas)
        {
            // An area passes if the player is its owner or its current holder, and the type check
            // below then decides. Example: a plain base with Player 1 and CurrentPlayer 2 passes
            // for player 1, but LandDeploy(1) compares CurrentPlayer, so it is not shown. Plain
            // bases return false for air and sea, so only land requests can show them.
            if (p.Value.Player != player && p.Value.CurrentPlayer != player)
            {
                continue;
            }
            if (type == LandType.EM_AIR && p.Value.AirDeploy(player) && p.Value.Air == null)
	        {
                p.Value.ShowDeploy();
	        }
            if (type == LandType.EM_LAND && p.Value.LandDeploy(player) && p.Value.Land == null)
            {
                p.Value.ShowDeploy();
            }
            if (type == LandType.EM_SEA && p.Value.SeaDeploy(player) && p.Value.Sea == null)
            {
                p.Value.ShowDeploy();
            }
        }
    }

    /// <summary>
    /// Hides every area the player owns or holds, whatever type was shown.
    /// </summary>
    public virtual void HideDeploy(PlayerIDType player)
    {
        foreach (KeyValuePair<string, HexBasePoint> p in DeployAreas)
        {
            if (p.Value.Player != player && p.Value.CurrentPlayer != player)
            {
                continue;
            }
            p.Value.HideDeploy();
        }
    }

    public void Save()
    {
        int AreaIndex = 0;
        foreach (KeyValuePair<string, HexArea> p in AreaDataList)
        {
            if (p.Value.AreaType == StrongPointType.EM_NONE || p.Value.AreaType == StrongPointType.EM_DEPLOY)
            {
                continue;
            }
            // Indices run 1..AreaNum, as Load reads them, and skip EM_NONE and EM_DEPLOY areas, so
            // saved slots are contiguous among bases only.
            AreaIndex++;
            // Only the hex key is stored per slot, and each area's Save writes the nation and
            // player under that key. Example: three bases give _AreaIndex1 to _AreaIndex3 and
            // _AreaNum 3.
            PlayerPrefs.SetString("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_AreaIndex" + AreaIndex + "_Key", p.Value.HexPos.Key());

            p.Value.Save();
        }
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_AreaNum", AreaIndex);
    }
    public void Load()
    {
        SaveDataList.Clear();
        // GetInt returns 0 when nothing is saved, so the loop does not run and the division is
        // never reached.
        int AreaCount = PlayerPrefs.GetInt("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_AreaNum");
        for (int i = 1; i <= AreaCount;i++ )
        {
            // Each saved area becomes a new HexBasePoint that holds only CurrentNation and
            // CurrentPlayer. A repeated key makes Add throw.
            HexBasePoint point = new HexBasePoint();
            string key = PlayerPrefs.GetString("Profile_" + Profile.CurrentProfileIndex + "_Campaign_" + Profile.CampaignIndex + "_AreaIndex" + i + "_Key");
            point.Load(key);

            SaveDataList.Add(key, point);

            // Progress grows by an equal share per step, a total of 0.1.
            LoadingBar.process += 0.1f / AreaCount;
        }
    }


    public void ShowInitDeploy(PlayerIDType player, LandType type)
    {
        // Requires Init first, because the indexer throws KeyNotFoundException for a player with
        // no entry.
        Dictionary<string,HexDeployPoint> p = InitDeployAreas[player];
        foreach (KeyValuePair<string,HexDeployPoint> v in p)
        {
            // These three checks drop a point if any slot it allows is already filled, whatever
            // type was asked for. Example: a point that allows air and land with Air taken is also
            // skipped for a land request.
            if (v.Value.canAirDeploy && v.Value.Air != null)
            {
                continue;
            }
            if (v.Value.canLandDeploy && v.Value.Land != null)
            {

                continue;
            }
            if (v.Value.canSeaDeploy && v.Value.Sea != null)
            {
                continue;
            }
            // These three drop the point when it does not allow the requested type. The
            // DeployManager check used in HexDeployPoint's deploy methods is not applied here.
            if(v.Value.canAirDeploy== false && type == LandType.EM_AIR)
            {
                continue;
            }
            if (v.Value.canLandDeploy == false && type == LandType.EM_LAND)
            {
                continue;
            }
            if (v.Value.canSeaDeploy == false && type == LandType.EM_SEA)
            {
                continue;
            }
            if (v.Value.Player == player)
            {
                v.Value.ShowDeploy();
            }
        }
    }

    public void HideInitDeploy(PlayerIDType player)
    {
        // Returns quietly before Init, or after Initialize or Release has cleared the groups.
        if(!InitDeployAreas.ContainsKey(player))
        {
            return ;
        }
        Dictionary<string,HexDeployPoint> p = InitDeployAreas[player];
        foreach (KeyValuePair<string,HexDeployPoint> v in p)
        {
            if(v.Value.Player != player)
            {
                continue;
            }
            v.Value.HideDeploy();
        }
    }
}
