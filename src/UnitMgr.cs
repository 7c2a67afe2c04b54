/*
 * Builds the game's unit catalogue and the per-profile upgrade chains that link those units. Init
 * fills the static Units dictionary with stat records for three nations, registers type-to-type
 * attack pairs with GameData, then rebuilds UnitTechList through InitUnitTech, which reads each
 * unit's enabled flag from PlayerPrefs under a key built from Profile.CurrentProfileIndex.
 * InitUnitData writes the starting flags for the current profile, so it must run before Init for
 * those flags to reach the cached UnitTech.enable values. GetIt returns the instance the last Init
 * created, while FindUnit, GetPreNeedTech and GetEnabledUpgradeTech query the shared static
 * tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitMgr
{
    /// <summary>
    /// Holds the instance created by Init; GetIt returns null until Init has run at least once.
    /// </summary>
    private static UnitMgr sm_mgr = null;
    private static bool ResourceLoaded = false;
    /// <summary>
    /// Static catalogue keyed by unit ID, shared by every caller; Init clears and refills it, so
    /// references to the dictionary stay valid across calls, but its contents are replaced.
    /// </summary>
    public static Dictionary<string,Unit> Units = new Dictionary<string, Unit>();
    /// <summary>
    /// One link in an upgrade chain: preuid names the previous unit, next the following one, and
    /// either is null at the chain's ends. enable is a snapshot of the PlayerPrefs flag taken when
    /// InitUnitTech ran.
    /// </summary>
    public struct UnitTech
    {
        public string preuid;
        public string next;
        public string uid;
        public bool enable;
        private UnitTech(string pre,string _uid,string _next,bool _enable)
        {
            this.preuid = pre;
            this.uid = _uid;
            this.enable = _enable;
            this.next = _next;
        }    
    };
    /// <summary>
    /// Upgrade links keyed by uid; the indexer used by GetPreNeedTech and GetEnabledUpgradeTech
    /// throws KeyNotFoundException for any uid not registered by InitUnitTech.
    /// </summary>
    private static Dictionary<string, UnitTech> UnitTechList = new Dictionary<string, UnitTech>();
    /// <summary>
    /// Order matters: units first, then attack pairs, then the tech table, whose enabled flags come
    /// from whatever PlayerPrefs holds for the current profile at this moment. Calling Init again
    /// after switching profiles reloads the flags.
    /// </summary>
    public static void Init()
    {
        // Each call replaces the previous instance, so a UnitMgr obtained from an earlier GetIt is
        // no longer the one GetIt returns.
        sm_mgr = new UnitMgr();
        // Needed because Units is static and Dictionary.Add throws ArgumentException on a key
        // already present, so a second Init without this would fail on the first Add.
        Units.Clear();
        // The ID string passed first is repeated as the dictionary key below and in InitUnitTech;
        // FindUnit and the tech lookups find a unit only when those strings match exactly.
        Unit gertroop1 = new Unit("GTroop1", StringTable.GTroop1Name, Unit.TypeID.EM_INFANTRY, NationID.EM_GER, 2, 1, 2, 4, 1, 6, 1, 200,1,1);
        Unit gertroop2 = new Unit("GTroop2", StringTable.GTroop2Name, Unit.TypeID.EM_INFANTRY, NationID.EM_GER, 2, 1, 3, 6, 1, 6, 1, 250, 2, 3);
        Unit gertroop3 = new Unit("GTroop3", StringTable.GTroop3Name, Unit.TypeID.EM_INFANTRY, NationID.EM_GER, 2, 1, 5, 8, 2, 7, 1, 300, 4, 5);
        Unit gertank1 = new Unit("GTank1", StringTable.GTank1Name, Unit.TypeID.EM_TANK, NationID.EM_GER, 2, 1, 3, 3, 2, 7, 1, 280, 1, 1);
        Unit gertank2 = new Unit("GTank2", StringTable.GTank2Name, Unit.TypeID.EM_TANK, NationID.EM_GER, 2, 1, 3, 4, 2, 8, 2, 330, 3, 5);
        Unit gertank3 = new Unit("GTank3", StringTable.GTank3Name, Unit.TypeID.EM_TANK, NationID.EM_GER, 3, 1, 4, 8, 4, 8, 3, 400, 6, 10);
        Unit gertank4 = new Unit("GTank4", StringTable.GTank4Name, Unit.TypeID.EM_TANK, NationID.EM_GER, 3, 1, 5, 8, 5, 9, 3, 450, 10, 15);
        Unit gertank5 = new Unit("GTank5", StringTable.GTank5Name, Unit.TypeID.EM_TANK, NationID.EM_GER, 4, 1, 6, 9, 5, 9, 5, 500, 16, 20);
        Unit gercannon1 = new Unit("GCannon1", StringTable.GCannon1Name, Unit.TypeID.EM_CANNON, NationID.EM_GER, 1, 4, 4, 4, 0, 4, 0, 300, 1, 1);
        Unit gercannon2 = new Unit("GCannon2", StringTable.GCannon2Name, Unit.TypeID.EM_CANNON, NationID.EM_GER, 1, 4, 6, 6, 0, 4, 0, 350, 4, 4);
        Unit gercannon3 = new Unit("GCannon3", StringTable.GCannon3Name, Unit.TypeID.EM_CANNON, NationID.EM_GER, 1, 6, 10, 10, 2, 8, 2, 500, 16, 8);
        Unit gerpanzer1 = new Unit("GPanzer1", StringTable.GPanzer1Name, Unit.TypeID.EM_APC, NationID.EM_GER, 4, 1, 1, 2, 1, 6, 5, 250, 1, 1);
        Unit gerbomber1 = new Unit("GBomber1", StringTable.GBomber1Name, Unit.TypeID.EM_BOMBER, NationID.EM_GER, 7, 7, 10, 12, 4, 4, 20, 500, 1, 1);
        Unit gerbomber2 = new Unit("GBomber2", StringTable.GBomber2Name, Unit.TypeID.EM_BOMBER, NationID.EM_GER, 8, 7, 12, 14, 4, 5, 25, 600, 2, 5);
        Unit gerbomber3 = new Unit("GBomber3", StringTable.GBomber3Name, Unit.TypeID.EM_BOMBER, NationID.EM_GER, 9, 9, 13, 15, 6, 6, 25, 700, 3, 10);
        Unit gerbomber4 = new Unit("GBomber4", StringTable.GBomber4Name, Unit.TypeID.EM_BOMBER, NationID.EM_GER, 10, 10, 15, 17, 6, 6, 30, 800, 4, 15);
        Unit gerAAGun = new Unit("GAAGun1", StringTable.GAAGun1Name, Unit.TypeID.EM_AAGUN, NationID.EM_GER, 2, 2, 6, 2, 2, 8, 2, 400, 1, 1);
        // Each key may appear once; a duplicate Add would throw and abort Init before the attack
        // pairs and tech chains are built.
        Units.Add("GTroop1", gertroop1);
        Units.Add("GTroop2", gertroop2);
        Units.Add("GTroop3", gertroop3);
        Units.Add("GTank1", gertank1);
        Units.Add("GTank2", gertank2);
        Units.Add("GTank3", gertank3);
        Units.Add("GTank4", gertank4);
        Units.Add("GTank5", gertank5);
        Units.Add("GAAGun1", gerAAGun);
        Units.Add("GCannon1", gercannon1);
        Units.Add("GCannon2", gercannon2);
        Units.Add("GCannon3", gercannon3);
        Units.Add("GPanzer1", gerpanzer1);
        Units.Add("GBomber1", gerbomber1);
        Units.Add("GBomber2", gerbomber2);
        Units.Add("GBomber3", gerbomber3);
        Units.Add("GBomber4", gerbomber4);
        // The second nation's roster is shorter: two troop levels, three tanks, two cannons and
        // three bombers, which matches the shorter chains registered for it below.
        Unit suvtroop1 = new Unit("STroop1", StringTable.STroop1Name, Unit.TypeID.EM_INFANTRY, NationID.EM_SUV, 2, 1, 2, 3, 1, 6, 1, 200, 1, 1);
        Unit suvtroop2 = new Unit("STroop2", StringTable.STroop2Name, Unit.TypeID.EM_INFANTRY, NationID.EM_SUV, 2, 1, 3, 4, 1, 7, 1, 270, 3, 4);
        Unit suvtank1 = new Unit("STank1", StringTable.STank1Name, Unit.TypeID.EM_TANK, NationID.EM_SUV, 3, 1, 3, 2, 1, 5, 1, 250, 1, 1);
        Unit suvtank2 = new Unit("STank2", StringTable.STank2Name, Unit.TypeID.EM_TANK, NationID.EM_SUV, 4, 1, 4, 5, 3, 6, 2, 350, 3, 5);
        Unit suvtank3 = new Unit("STank3", StringTable.STank3Name, Unit.TypeID.EM_TANK, NationID.EM_SUV, 5, 1, 6, 7, 4, 7, 2, 450, 5, 10);  
        Unit suvcannon1 = new Unit("SCannon1", StringTable.SCannon1Name, Unit.TypeID.EM_CANNON, NationID.EM_SUV, 1, 3, 3, 3, 0, 4, 0, 250, 1, 1);
        Unit suvcannon2 = new Unit("SCannon2", StringTable.SCannon2Name, Unit.TypeID.EM_CANNON, NationID.EM_SUV, 1, 5, 8, 10, 0, 4, 0, 400, 3, 5);
        Unit suvpanzer1 = new Unit("SPanzer1", StringTable.SPanzer1Name, Unit.TypeID.EM_APC, NationID.EM_SUV, 3, 1, 1, 2, 1, 6, 5, 250, 1, 1);
        Unit suvbomber1 = new Unit("SBomber1", StringTable.SBomber1Name, Unit.TypeID.EM_BOMBER, NationID.EM_SUV, 7, 7, 9, 10, 4, 4, 20, 500, 1, 1);
        Unit suvbomber2 = new Unit("SBomber2", StringTable.SBomber2Name, Unit.TypeID.EM_BOMBER, NationID.EM_SUV, 8, 8, 11, 12, 4, 4, 30, 600, 3, 5);
        Unit suvbomber3 = new Unit("SBomber3", StringTable.SBomber3Name, Unit.TypeID.EM_BOMBER, NationID.EM_SUV, 9, 9, 13, 15, 4, 4, 30, 700, 5, 10);
        Unit suvAAGun = new Unit("SAAGun1", StringTable.SAAGun1Name, Unit.TypeID.EM_AAGUN, NationID.EM_SUV, 2, 2, 5, 2, 1, 8, 2,300,1,1);
        Units.Add("STroop1",suvtroop1);
        Units.Add("STroop2", suvtroop2);
        Units.Add("STank1", suvtank1);
        Units.Add("STank2", suvtank2);
        Units.Add("STank3", suvtank3);
        Units.Add("SAAGun1", suvAAGun);
        Units.Add("SCannon1", suvcannon1);
        Units.Add("SCannon2", suvcannon2);
        Units.Add("SPanzer1", suvpanzer1);
        Units.Add("SBomber1", suvbomber1);
        Units.Add("SBomber2", suvbomber2);
        Units.Add("SBomber3", suvbomber3);

        // The third nation has five bomber levels, the longest bomber chain of the three rosters.
        Unit alitroop1 = new Unit("ATroop1", StringTable.ATroop1Name, Unit.TypeID.EM_INFANTRY, NationID.EM_ALI, 2, 1, 2, 4, 1, 6, 1, 200,1,1);
        Unit alitroop2 = new Unit("ATroop2", StringTable.ATroop2Name, Unit.TypeID.EM_INFANTRY, NationID.EM_ALI, 2, 1, 2, 5, 1, 6, 1, 250, 2, 3);
        Unit alitroop3 = new Unit("ATroop3", StringTable.ATroop3Name, Unit.TypeID.EM_INFANTRY, NationID.EM_ALI, 2, 1, 4, 7, 2, 7, 1, 300, 4, 5);
        Unit alitank1 = new Unit("ATank1", StringTable.ATank1Name, Unit.TypeID.EM_TANK, NationID.EM_ALI, 3, 1, 2, 3, 1, 7, 1, 320, 1, 1);
        Unit alitank2 = new Unit("ATank2", StringTable.ATank2Name, Unit.TypeID.EM_TANK, NationID.EM_ALI, 3, 1, 4, 7, 3, 7, 2, 400, 4, 5);
        Unit alitank3 = new Unit("ATank3", StringTable.ATank3Name, Unit.TypeID.EM_TANK, NationID.EM_ALI, 4, 1, 6, 7, 4, 7, 3, 450, 10, 10);
        Unit alicannon1 = new Unit("ACannon1", StringTable.ACannon1Name, Unit.TypeID.EM_CANNON, NationID.EM_ALI, 1, 4, 5, 4, 0, 4, 0, 300, 1, 1);
        Unit alicannon2 = new Unit("ACannon2", StringTable.ACannon2Name, Unit.TypeID.EM_CANNON, NationID.EM_ALI, 1, 4, 6, 6, 0, 4, 0, 350, 4, 5);
        Unit alipanzer1 = new Unit("APanzer1", StringTable.APanzer1Name, Unit.TypeID.EM_APC, NationID.EM_ALI, 4, 1, 1, 2, 1, 6, 5, 250, 1, 1);
        Unit alibomber1 = new Unit("ABomber1", StringTable.ABomber1Name, Unit.TypeID.EM_BOMBER, NationID.EM_ALI, 7, 7, 12, 14, 5, 6, 25, 550, 1, 1);
        Unit alibomber2 = new Unit("ABomber2", StringTable.ABomber2Name, Unit.TypeID.EM_BOMBER, NationID.EM_ALI, 9, 9, 13, 17, 6, 6, 30, 650, 2, 5);
        Unit alibomber3 = new Unit("ABomber3", StringTable.ABomber3Name, Unit.TypeID.EM_BOMBER, NationID.EM_ALI, 10, 10, 14, 17, 7, 6, 30, 750, 3, 10);
        Unit alibomber4 = new Unit("ABomber4", StringTable.ABomber4Name, Unit.TypeID.EM_BOMBER, NationID.EM_ALI, 10, 10, 14, 18, 7, 7, 30, 800, 4, 15);
        Unit alibomber5 = new Unit("ABomber5", StringTable.ABomber5Name, Unit.TypeID.EM_BOMBER, NationID.EM_ALI, 10, 12, 17, 19, 8, 8, 35, 900, 5, 20);
        Unit aliAAGun = new Unit("AAAGun1", StringTable.AAAGun1Name, Unit.TypeID.EM_AAGUN, NationID.EM_ALI, 2, 2, 8, 2, 2, 9, 2,350,1,1);
        Units.Add("ATroop1", alitroop1);
        Units.Add("ATroop2", alitroop2);
        Units.Add("ATroop3", alitroop3);
        Units.Add("ATank1", alitank1);
        Units.Add("ATank2", alitank2);
        Units.Add("ATank3", alitank3);
        Units.Add("AAAGun1", aliAAGun);
        Units.Add("ACannon1", alicannon1);
        Units.Add("ACannon2", alicannon2);
        Units.Add("APanzer1", alipanzer1);        
        Units.Add("ABomber1", alibomber1);
        Units.Add("ABomber2", alibomber2);
        Units.Add("ABomber3", alibomber3);
        Units.Add("ABomber4", alibomber4);
        Units.Add("ABomber5", alibomber5);
        // Attack rules are set per pair of unit types, not per unit, so every unit of a type
        // shares them. The pairs are directional as written: INFANTRY with TANK and TANK with
        // INFANTRY are separate calls, and a pair not listed here is left as GameData already
        // holds it.
        GameData.EnableAttack(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_BOMBER, true);
        GameData.EnableAttack(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_AAGUN, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_APC, Unit.TypeID.EM_AAGUN, true);
        // Battleship and carrier pairs are registered even though no unit of those types is added
        // to Units above.
        GameData.EnableAttack(Unit.TypeID.EM_BATTLESHIP, Unit.TypeID.EM_BATTLESHIP, true);
        GameData.EnableAttack(Unit.TypeID.EM_BATTLESHIP, Unit.TypeID.EM_CARRIER, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_BATTLESHIP, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_CARRIER, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_BOMBER, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_CANNON, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_CARRIER, Unit.TypeID.EM_BOMBER, true);
        GameData.EnableAttack(Unit.TypeID.EM_CARRIER, Unit.TypeID.EM_CARRIER, true);
        GameData.EnableAttack(Unit.TypeID.EM_CARRIER, Unit.TypeID.EM_BATTLESHIP, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_INFANTRY, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_AAGUN, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_APC, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_CANNON, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_INFANTRY, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_TANK, true);
        GameData.EnableAttack(Unit.TypeID.EM_TANK, Unit.TypeID.EM_AAGUN, true);

        // Cleared for the same reason as Units: InitUnitTech uses Add, which throws on a uid
        // already present from an earlier Init.
        UnitTechList.Clear();        
        // Each call gives a unit, its predecessor and its successor, with null marking a chain
        // end. The links must agree in both directions: GTroop1 names GTroop2 as next and GTroop2
        // names GTroop1 as pre. GetEnabledUpgradeTech walks next links and GetPreNeedTech returns
        // pre links.
        InitUnitTech("GTroop1", null,"GTroop2");
        InitUnitTech("GTroop2", "GTroop1", "GTroop3");
        InitUnitTech("GTroop3", "GTroop2", null);
        InitUnitTech("GTank1", null, "GTank2");
        InitUnitTech("GTank2", "GTank1", "GTank3");
        InitUnitTech("GTank3", "GTank2", "GTank4");
        InitUnitTech("GTank4", "GTank3", "GTank5");
        InitUnitTech("GTank5", "GTank4", null);

        InitUnitTech("GCannon1", null, "GCannon2");
        InitUnitTech("GCannon2", "GCannon1", "GCannon3");
        InitUnitTech("GCannon3", "GCannon2", null);

        // A single-link chain: with both neighbours null, GetEnabledUpgradeTech returns this unit
        // itself when it is enabled.
        InitUnitTech("GPanzer1", null, null);
        InitUnitTech("GBomber1", null, "GBomber2");
        InitUnitTech("GBomber2", "GBomber1", "GBomber3");
        InitUnitTech("GBomber3", "GBomber2", "GBomber4");
        InitUnitTech("GBomber4", "GBomber3",null);
        InitUnitTech("GAAGun1", null, null);

        InitUnitTech("ATroop1", null, "ATroop2");
        InitUnitTech("ATroop2","ATroop1", "ATroop3");
        InitUnitTech("ATroop3","ATroop2", null);
        InitUnitTech("ATank1", null, "ATank2");
        InitUnitTech("ATank2", "ATank1", "ATank3");
        InitUnitTech("ATank3","ATank2", null);
        InitUnitTech("ACannon1", null, "ACannon2");
        InitUnitTech("ACannon2","ACannon1", null);
        InitUnitTech("APanzer1", null, null);
        InitUnitTech("ABomber1", null, "ABomber2");
        InitUnitTech("ABomber2", "ABomber1", "ABomber3");
        InitUnitTech("ABomber3", "ABomber2", "ABomber4");
        InitUnitTech("ABomber4", "ABomber3", "ABomber5");
        InitUnitTech("ABomber5","ABomber4",null);
        InitUnitTech("AAAGun1", null, null);

        InitUnitTech("STroop1", null, "STroop2");
        InitUnitTech("STroop2", "STroop1", null);
        InitUnitTech("STank1", null, "STank2");
        InitUnitTech("STank2", "STank1", "STank3");
        InitUnitTech("STank3","STank2", null);

        InitUnitTech("SCannon1", null, "SCannon2");
        InitUnitTech("SCannon2", "SCannon1", null);
        InitUnitTech("SPanzer1", null, null);
        InitUnitTech("SBomber1", null, "SBomber2");
        InitUnitTech("SBomber2", "SBomber1", "SBomber3");
        InitUnitTech("SBomber3", "SBomber2",null);
        InitUnitTech("SAAGun1",null,null);
    }

    /// <summary>
    /// Registers one chain link and snapshots its enabled flag. The key has the form
    /// Profile_&lt;index&gt;_Tech&lt;uid&gt;_Enable; for profile 0 and GTank2 that is
    /// Profile_0_TechGTank2_Enable. PlayerPrefs.GetInt returns 0 for a missing key, so a profile
    /// never given flags by InitUnitData reads every link as disabled.
    /// </summary>
    public static void InitUnitTech(string uid,string pre,string next)
    {
        UnitTech ut = new UnitTech();
        ut.uid = uid;
        ut.preuid = pre;
        ut.next = next;
        // Only a stored value of exactly 1 counts as enabled; 0 or any other number gives false.
        ut.enable = PlayerPrefs.GetInt("Profile_" + Profile.CurrentProfileIndex + "_Tech" + uid + "_Enable")==1;
        // Throws ArgumentException if the same uid is registered twice within one Init.
        UnitTechList.Add(uid, ut); 
    }

    /// <summary>
    /// Writes a fresh set of tech flags for the current profile, overwriting any earlier progress
    /// stored under the same keys. The keys must follow the format InitUnitTech reads for a flag to
    /// reach UnitTechList on the next Init.
    /// </summary>
    public static void InitUnitData()
    {
        // The starting state sets the first unit of each chain, plus the single-link units, to 1
        // and every later link to 0, so each chain begins unlocked only at its root.
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTroop1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTroop2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTroop3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTank1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTank2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTank3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTank4_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGTank5_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGCannon1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGCannon2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGCannon3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGPanzer1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGPanzer2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBomber1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBomber2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBomber3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBomber4_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGAAGun1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBattleShip1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBattleShip2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGBattleShip3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGAirCarrier1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechGAirCarrier2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip1", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip2", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip3", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSAirCarrier1", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSTroop1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSTroop2_Enable", 0);    
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSTank1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSTank2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSTank3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSCannon1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSCannon2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSPanzer1_Enable", 1);    
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBomber1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBomber2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBomber3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSAAGun1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSBattleShip3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechSAirCarrier1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATroop1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATroop2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATroop3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATank1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATank2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechATank3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechACannon1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechACannon2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechAPanzer1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABomber1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABomber2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABomber3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABomber4_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABomber5_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechAAAGun1_Enable", 1);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABattleShip1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABattleShip2_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechABattleShip3_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechAAirCarrier1_Enable", 0);
        PlayerPrefs.SetInt("Profile_" + Profile.CurrentProfileIndex + "_TechAAirCarrier2_Enable", 0);
    }

    public static void Release()
    {
    }

    /// <summary>
    /// Returns null before the first Init, and the newest instance after each later Init.
    /// </summary>
    public static UnitMgr GetIt()
    {
        return sm_mgr;
    }

    /// <summary>
    /// An instance method that reads only the static Units table, so every UnitMgr instance sees
    /// the same result. An unknown id gives null; a null id makes ContainsKey throw
    /// ArgumentNullException.
    /// </summary>
    public Unit FindUnit(string id)
    {
        if (Units.ContainsKey(id))
            return Units[id];
        return null;
    }  
    /// <summary>
    /// Returns the unit that a given unit upgrades from, for example GTank2 for GTank3, or null for
    /// a chain root such as GTank1. An unregistered uid throws KeyNotFoundException instead of
    /// returning null.
    /// </summary>
    public static string GetPreNeedTech(string uid)
    {
        UnitTech ut = UnitTechList[uid];

        return ut.preuid;
    }
    /// <summary>
    /// Returns the highest enabled link reachable from the given unit, reading live flags through
    /// Profile.GetTechEnable, not the cached enable field. Trace with GTank1 and GTank2 enabled and
    /// GTank3 disabled: GTank1 passes and moves to GTank2, which passes and moves to GTank3; GTank3
    /// fails the check, so the loop exits and GTank3's preuid, GTank2, is returned.
    /// </summary>
    public static string GetEnabledUpgradeTech(Unit unit)
    {
        // A null unit throws NullReferenceException here, and a unit whose ID was never registered
        // throws KeyNotFoundException on the next line.
        string uid = unit.UnitID;
        UnitTech ut = UnitTechList[uid];
        Debug.Log("start unit id = " + uid);
        // The null-or-empty test only matters for the starting id. Inside the loop uid is replaced
        // only after ut.next has been checked as non-empty, so it cannot become empty there.
        while (!string.IsNullOrEmpty(uid) && Profile.GetTechEnable(uid))
        {
            // Logs on every step through the chain, so long chains write one log line per enabled
            // link.
            Debug.Log("next unit id = " + uid);
            // Reaching a link with no successor while every link so far was enabled means the
            // whole rest of the chain is unlocked. With GTank1 through GTank5 all enabled, this
            // returns GTank5.
            if (string.IsNullOrEmpty(ut.next))
            {
                return ut.uid;
            }
            // Advance uid and ut together, so that after the loop ut always describes the first
            // link that failed the enabled check.
            uid = ut.next;
            ut = UnitTechList[uid];
        }
        // The predecessor of the first disabled link, which is the last enabled one. If the
        // starting unit is itself disabled, this is its own predecessor, and null when it is a
        // chain root.
        return ut.preuid;
    }
}
