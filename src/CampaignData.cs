using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A campaign map asset: map size, victory turns, the players at war, the hexes, bases, airports
/// and deploy points, and the generals placed at the start.
/// </summary>
public class CampaignData : ScriptableObject
{
    public string mapName = string.Empty;
    public string describle = string.Empty;
    public int mapWidth;
    public int mapHeight;

    // Turn limits for the victory ranks
    public int PerfectVictory;
    public int Victory;
    public int PoorVictory;
    public int AddFailTurn;

    public List<TerrianAnim.AnimTerrianInfo> TerrianAnimAssets = new List<TerrianAnim.AnimTerrianInfo>();
    /// <summary>
    /// Pairs of players at war, as GameData.EnableBattlePlayerList holds them.
    /// </summary>
    public List<PlayerIDType> EnableBattlePlayerList = new List<PlayerIDType>();
    public List<HexArea> Areas = new List<HexArea>();
    public List<HexBasePoint> BasePoint = new List<HexBasePoint>();
    public List<HexAirPort> Airport = new List<HexAirPort>();
    public List<HexDeployPoint> DeployArea = new List<HexDeployPoint>();
    public General[] Generals = new General[0];
}
