using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hex of the campaign map: its position, terrain and strongpoint type, and the units standing
/// in its air, land and sea slots. Bases, airports and deploy points derive from it.
/// </summary>
[System.Serializable]
public class HexArea
{
    public TitleMap.PolyXY HexPos = new TitleMap.PolyXY();
    /// <summary>
    /// EM_NONE for a plain hex; anything else is a HexBasePoint.
    /// </summary>
    public StrongPointType AreaType = StrongPointType.EM_NONE;
    public LandType landType = LandType.EM_LAND;

    //占据此格的单位, 不存档
    [NonSerialized]
    public UnitBase Air;
    [NonSerialized]
    public UnitBase Land;
    [NonSerialized]
    public UnitBase Sea;

    [NonSerialized]
    private Transform deployMark;
    [NonSerialized]
    private Transform moveMark;
    private static List<HexArea> moveAreas = new List<HexArea>();

    public virtual HexArea Clone()
    {
        HexArea area = new HexArea();
        area.AreaType = this.AreaType;
        area.landType = this.landType;
        area.HexPos.x = this.HexPos.x;
        area.HexPos.y = this.HexPos.y;
        return area;
    }

    /// <summary>
    /// A plain hex keeps nothing between sessions; bases save their current owner.
    /// </summary>
    public virtual void Save()
    {
    }
    public virtual void Load(string key)
    {
    }

    /// <summary>
    /// Units of players at war with player, on this hex or on the registered hexes within range,
    /// that a unit of the given type may attack. Range 0 is this hex only.
    /// </summary>
    public List<UnitBase> EnemyAround(PlayerIDType player, Unit.TypeID type, int range)
    {
        List<UnitBase> enemies = new List<UnitBase>();
        AddEnemies(player, type, enemies);

        Dictionary<string, TitleMap.PolyXY> around = new Dictionary<string, TitleMap.PolyXY>();
        TitleMap.AroundPoint(range, HexPos.x, HexPos.y, ref around);
        foreach (KeyValuePair<string, TitleMap.PolyXY> p in around)
        {
            // From range 2 on the ring around a neighbour includes this hex again.
            if (p.Key != HexPos.Key() && HexAreaManager.AreaDataList.ContainsKey(p.Key))
            {
                HexAreaManager.AreaDataList[p.Key].AddEnemies(player, type, enemies);
            }
        }
        return enemies;
    }

    void AddEnemies(PlayerIDType player, Unit.TypeID type, List<UnitBase> enemies)
    {
        UnitBase[] slots = { Air, Land, Sea };
        foreach (UnitBase unit in slots)
        {
            if (unit == null || unit.UnitGeneral == null || !GameData.isBattleEnable(player, unit.UnitGeneral.player))
            {
                continue;
            }
            Unit data = unit.GetGeneralUnit();
            if (data != null && GameData.isAttackEnable(type, data.typeid))
            {
                enemies.Add(unit);
            }
        }
    }

    /// <summary>
    /// Marks this hex as a place where the current unit may be deployed.
    /// </summary>
    public void ShowDeploy()
    {
        if (deployMark == null)
        {
            deployMark = SpawnMark("img_deploy_hex");
        }
    }
    public void HideDeploy()
    {
        DespawnMark(deployMark);
        deployMark = null;
    }

    /// <summary>
    /// Marks the hexes a unit can reach, replacing any range shown before.
    /// </summary>
    public static void GenHexGrid(Dictionary<string, HexArea> points)
    {
        HideMovement();
        foreach (KeyValuePair<string, HexArea> p in points)
        {
            if (p.Value.moveMark == null)
            {
                p.Value.moveMark = p.Value.SpawnMark("img_move_hex");
                moveAreas.Add(p.Value);
            }
        }
    }
    public static void HideMovement()
    {
        foreach (HexArea area in moveAreas)
        {
            area.DespawnMark(area.moveMark);
            area.moveMark = null;
        }
        moveAreas.Clear();
    }

    Transform SpawnMark(string spriteName)
    {
        var pool = PoolManager.Pools["Hexs"];
        Vector3 pos = HexPos.Pos();
        pos.z = 900;
        Transform mark = pool.Spawn(pool.prefabs["AreaSprite"], pos, Quaternion.identity);
        exSprite sprite = mark.GetComponent<exSprite>();
        sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName));
        return mark;
    }
    /// <summary>
    /// Campaign.ResetGame takes every marker back into the pool, which may hand it out again; so
    /// only a hex still on the map (or one never registered) gives its marker back.
    /// </summary>
    void DespawnMark(Transform mark)
    {
        HexArea area;
        if (mark != null && (!HexAreaManager.AreaDataList.TryGetValue(HexPos.Key(), out area) || area == this))
        {
            PoolManager.Pools["Hexs"].Despawn(mark);
        }
    }

    public static EasyMotion2D.SpriteAnimationClip GetHQAnim()
    {
        return Resources.Load("Building_HQ") as EasyMotion2D.SpriteAnimationClip;
    }
    public static EasyMotion2D.SpriteAnimationClip GetAirPortAnim()
    {
        return Resources.Load("Building_AirPort") as EasyMotion2D.SpriteAnimationClip;
    }
    public static EasyMotion2D.SpriteAnimationClip GetVillage()
    {
        return Resources.Load("Building_Village") as EasyMotion2D.SpriteAnimationClip;
    }
}
