/*
 * Models a commander in a hex-grid battle game: its attack, defence and HP, its skills, its level
 * and experience, and the troop it leads. The constructors and Clone build instances, and Init
 * fills the static catalogue of fixed commanders and the per-nation coin slots. Save/SaveUpgrade
 * and Load store and restore an instance in PlayerPrefs under keys of the form "General_" + InstId
 * + "_" + field. SerializeData and DeserializeData carry the same state in a Hashtable for a
 * remote copy. Skill effects from SkillAction adjust HP, movement and damage, and they need Troop
 * to resolve to a Unit through UnitMgr first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Util;

/// <summary>
/// 戦術や士官
/// </summary>

public delegate void DestroyEnemyDelegate(Unit target);
public delegate void StickDelegate(Unit target);

[Serializable]
public class General {

    /// <summary>
    /// HP bounds applied by UpdateEffect when it clamps the skill-adjusted Hp, so a stored Hp
    /// always ends up between 500 and 1000 after that call.
    /// </summary>
    public static int MinHp = 500;
    public static int MaxHp = 1000;
    public static int MaxLevel = 30;
    /// <summary>
    /// Indexed by the current Level and read by AddExp: entry n is the experience needed to leave
    /// level n. There are 31 entries (0..30), so every level up to MaxLevel has one; entry 0 is
    /// never read because Level starts at 1.
    /// </summary>
    public static int[] LevelExps = {0,100,100,100,150,200,250,300,400,500,600,
        700,800,900,1000,1200,1500,2000,2500,3000,4000,5500,6000,6500,7000,7500,8000,8500,9000,9500,10000};
    /// <summary>
    /// One entry per level index 0..30, in the same layout as LevelExps.
    /// </summary>
    public static int[] LevelCost = { 0, 1, 1, 1, 2,2,3,3,4,5,6,
        7,8,9,10,12,15,20,20,20,20,20,20,20,20,20,20,20,20,20,20};
    public static int[] RandomSkill = {101,104,106,111,115,117,119,123,124,127,129,131,133,136,137,139 };

    /// <summary>
    /// Catalogue of fixed commanders keyed by a name string; Init adds to it with Dictionary.Add,
    /// so a second Init call throws on the first duplicate key.
    /// </summary>
    public static Dictionary<string, General> GeneralByMoney = new Dictionary<string, General>();
    

    public int Level = 1;
    public DestroyEnemyDelegate destroyDelegate;
    /// <summary>
    /// Skill id to Skill object. Its enumeration order decides the numbered "Skill0", "Skill1"…
    /// keys that Save and SerializeData write.
    /// </summary>
    public Dictionary<int, Skill> SkillIDs = new Dictionary<int, Skill>();

    public List<Skill> NpcSkills = new List<Skill>();
    /// <summary>
    /// Cap checked by SetSkill; the constructor sets it to the number of non-zero skill ids it was
    /// given.
    /// </summary>
    public int MaxSkillNum;
    public int Exp;
    /// <summary>
    /// Experience from the most recent AddExp call. It is recorded even when the grant itself is
    /// refused.
    /// </summary>
    public int DeltaExp;
    public int DeltaSkill;
    public bool Deploy;
    public bool Remote;
    public AIAction aiAction;

    /// <summary>
    /// Id of the Unit this commander leads, resolved through UnitMgr.FindUnit by GetMaxMove and
    /// UpdateEffect.
    /// </summary>
    [SerializeField]
	private string m_TroopID = string.Empty;
    /// <summary>
    /// Set to true whenever HP, level or per-battle state changes.
    /// </summary>
    public bool isRefresh = true;
    public bool AIControl = true;
	public PlayerIDType player = PlayerIDType.EM_PLAYER_1;
    public PlayerControl PlayerType = PlayerControl.LOCAL_PLAYER;
    public HexArea AttackTarget = new HexArea();
	public HexArea DefTarget = new HexArea();
    public int price = 100;
	public int nameIndex = -1;
	public string name = string.Empty;
    public string desc = string.Empty;
    public string avatar_name = string.Empty;

    public ActionType aiState;



    

	[SerializeField]
	private int m_Atk = 0;
    [SerializeField]
    private int m_Def = 0;

    [SerializeField]
	private int m_CurrentHp = 0;
    /// <summary>
    /// Maximum HP, starting at MinHp; CurrentHp is the running value that damage lowers.
    /// </summary>
    [SerializeField]
    private int m_Hp = MinHp;

    private int m_CurrentMove = 0;
    private int m_MaxMove = 0;

	public string InstId = string.Empty;
	public HexArea Destiny = new HexArea();
	public HexArea Position = new HexArea();

    [SerializeField]
    private HexArea basePosition = new HexArea();

    public int DeltaLost;
    public bool popLevelup = false;
    public int cost;
    public NationID country;
    public bool isSpecial = false;

    public Unit.TypeID typeid;
    public PhotonViewID NetId;

    /// <summary>
    /// Zero entries in Skillid are skipped, so { x, 0, 0 } yields one skill and MaxSkillNum 1,
    /// which leaves SetSkill no free slot. A repeated non-zero id makes Dictionary.Add throw. Both
    /// constructors register LevelUpMessage as the level-up callback, so LevelUp can invoke it on
    /// any instance.
    /// </summary>
    public General(int nidx,string n, int skillnum, int []Skillid,int _cost, int _point, int atk, int def, NationID nation,Unit.TypeID tid,string _d,bool special,string avt)
	{
        cost = _cost;
        country = nation;
        isSpecial = special;
        price = _point;
        nameIndex = nidx;
        name = n;
        desc = _d;

        avatar_name = avt;

        Atk = atk;
	    Def = def;
		int skillCount = 0;
		for(int i = 0; i < Skillid.Length; i++)
		{
			if(Skillid[i] != 0)
			{
				skillCount++;
                SkillIDs.Add(Skillid[i], Skill.Find(Skillid[i]));
			}
		}
		MaxSkillNum = skillCount;
        typeid = tid;

        this.RegisterLevelUpCB(new MessageLevelUp(LevelUpMessage));

    }

	public General()
	{
        this.RegisterLevelUpCB(new MessageLevelUp(LevelUpMessage));
    }

    /// <summary>
    /// Per-turn tokens behind Move and Attack; Reset clears both.
    /// </summary>
    bool TokenMove = false;
    bool TokenAttack = false;

    public string Troop
    {
        set
        {
            m_TroopID = value;
        }
        get
        {
            return m_TroopID;
        }

    }

    public int Atk
    {
        get
        {
            return m_Atk;
        }
        set
        {
            m_Atk = value;
        }

    }

    public int Def
    {
        get
        {
            return m_Def;
        }
        set
        {
            m_Def = value;
        }

    }

    public int CurrentHp
    {
        set
        {
            m_CurrentHp = value;

        }
        get
        {
            return m_CurrentHp;
        }
    }

    public int Hp
    {
        set
        {
            m_Hp = value;
        }
        get
        {
            return m_Hp;
        }
    }

    public int CurrentMove
    {
        get
        {
            return m_CurrentMove;
        }
        set
        {
            m_CurrentMove = value;

        }
    }
    /// <summary>
    /// Recomputed on every read through GetMaxMove, so it follows the current troop and skills;
    /// CurrentMove is the value that is consumed.
    /// </summary>
    public int MaxMove
    {
        get
        {
            return GetMaxMove();
        }
    }

    public HexArea BasePos
    {
        set
        {
            basePosition = value;

        }
        get
        {
            return basePosition;
        }
    }

    /// <summary>
    /// Reads true only when both the move and attack tokens are set; writing sets both.
    /// </summary>
    public bool AllAction
    {
        set
        {
            Move = value;
            Attack = value;

        }
        get
        {
            return Move && Attack;
        }
    }

    public bool Move
    {
        set
        {
            TokenMove = value;
        }
        get
        {
            return TokenMove;
        }
    }

    public bool Attack
    {
        set
        {
            TokenAttack = value;
        }
        get
        {
            return TokenAttack;
        }
    }

    public bool isShield;
    public bool isAirBorne;
    
    /// <summary>
    /// Produces a new instance with a fresh InstId from GeneralMgr and registers it there.
    /// Position, BasePos and Destiny are assigned, not cloned, so the copy shares those HexArea
    /// objects with the source; AttackTarget and DefTarget are cloned when present. Troop,
    /// CurrentHp, cost and price are not copied and keep their defaults. The skill dictionary is
    /// new but holds the same Skill objects.
    /// </summary>
    public static General Clone(General g)
    {
        General newg = new General();
        newg.MaxSkillNum = g.MaxSkillNum;
        newg.Hp = g.Hp;
        newg.name = g.name;
        newg.nameIndex = g.nameIndex;

        newg.desc = g.desc;

        newg.Exp = g.Exp;
        newg.Level = g.Level;
        newg.country = g.country;
        newg.avatar_name = g.avatar_name;
        newg.isSpecial = g.isSpecial;

        newg.AIControl = g.AIControl;
        newg.aiAction = g.aiAction;
        newg.player = g.player;
        newg.Position = g.Position;
        newg.BasePos = g.BasePos;
        

        newg.Destiny = g.Destiny;
        newg.Atk = g.Atk;

        newg.Def = g.Def;

        newg.typeid = g.typeid;

        if (g.AttackTarget != null)
        {
            newg.AttackTarget = g.AttackTarget.Clone();
        }

        if (g.DefTarget != null)
        {
            newg.DefTarget = g.DefTarget.Clone();
        }

        int genid = GeneralMgr.GetIt().GetId();
        newg.InstId = genid.ToString();

        GeneralMgr.GetIt().AddGeneral(newg.InstId, newg);

        foreach (KeyValuePair<int, Skill> pair in g.SkillIDs)
        {
            newg.SkillIDs.Add(pair.Key, pair.Value);
        }

        return newg;
    }


    /// <summary>
    /// Builds every fixed commander per nation with HP 1000 and adds it to GeneralByMoney, then
    /// generates three random commanders per nation into GeneralMgr's coin slots 0, 1 and 2. It
    /// must run only once, because each Add throws on an existing key.
    /// </summary>
    public static void Init()
    {
        General newgen = new General(
            0,
            StringTable.GerSpecialGeneralName[0],
            15,
            new int[] { 901,0,0 },
            30,
            1000,
            96,
            88,
            NationID.EM_GER, Unit.TypeID.EM_TANK,string.Empty,true, "img_Rommel");
        GeneralByMoney.Add("Rommel", newgen);

        newgen = new General(
            1,
            StringTable.GerSpecialGeneralName[1],
            15,
            new int[] { 905, 0, 0},
            30,
            1000,
            92,
            90,
            NationID.EM_GER, Unit.TypeID.EM_TANK, string.Empty, true,"img_Guderian");
        GeneralByMoney.Add("Guderian", newgen);

        newgen = new General(2,
            StringTable.GerSpecialGeneralName[2],
            15,
            new int[] { 906, 0, 0},
            20,
            1000,
            83,
            98,
            NationID.EM_GER, Unit.TypeID.EM_INFANTRY, string.Empty, true, "img_Model");
        GeneralByMoney.Add("Model", newgen);

        newgen = new General(3, StringTable.GerSpecialGeneralName[3],
            15,
            new int[] { 902,0,0 },
            30,
            1000, 
            93,
            87,
            NationID.EM_GER, Unit.TypeID.EM_TANK, string.Empty, true, "img_Manstein");
        GeneralByMoney.Add("Manstein", newgen);

      


        newgen = new General(4, StringTable.GerSpecialGeneralName[4],
            15,
             new int[] { 907, 0, 0 },
            20,
             1000,
             88,
             85,
            NationID.EM_GER, Unit.TypeID.EM_BATTLESHIP, string.Empty, true,"img_German_NPC1");
        GeneralByMoney.Add("Donitz", newgen);

        newgen = new General(5, StringTable.GerSpecialGeneralName[5],
           15,
                 new int[] { 102,124,0 },
            20,
             1000,
             90,
             86,
            NationID.EM_GER, Unit.TypeID.EM_TANK, string.Empty, true, "img_ger_woman_small");
        GeneralByMoney.Add("Hirde", newgen);



        newgen = new General(0, StringTable.AliSpecialGeneralName[0],
            15,
            new int[] { 908,0,0 },
            25,
            1000,
            89,
            83,
            NationID.EM_ALI, Unit.TypeID.EM_TANK, string.Empty,true, "img_Montgomery");
        GeneralByMoney.Add("Montgomery", newgen);

        newgen = new General(1, StringTable.AliSpecialGeneralName[1],
            15,
            new int[] { 909,0,0 },
            30,
            1000,
            97,
            88,
            NationID.EM_ALI, Unit.TypeID.EM_TANK, string.Empty, true, "img_Mountbatten");
        GeneralByMoney.Add("Mountbatten", newgen);

        newgen = new General(2, StringTable.AliSpecialGeneralName[2],
            15,
            new int[] {910,0,0 },
            25,
            1000,
            87,
            90,
            NationID.EM_ALI, Unit.TypeID.EM_INFANTRY,string.Empty, true, "img_Eisenhower");
        GeneralByMoney.Add("Eisenhower", newgen);

        newgen = new General(3, StringTable.AliSpecialGeneralName[3],
           15,
            new int[] { 911,0,0 },
            20,
            1000,
            80,
            85,
            NationID.EM_ALI, Unit.TypeID.EM_INFANTRY, string.Empty, true, "img_DeGaulle");
        GeneralByMoney.Add("de Gaulle", newgen);

        newgen = new General(4, StringTable.AliSpecialGeneralName[4],
           15,
            new int[] { 912, 0, 0 },
            20,
            1000,
            82,
            87,
            NationID.EM_ALI, Unit.TypeID.EM_CARRIER, string.Empty, true, "img_ali_NPC1");
        GeneralByMoney.Add("Nimitz", newgen);

        newgen = new General(5, StringTable.AliSpecialGeneralName[5],
            15,
            new int[] { 913, 0, 0 },
            20,
            1000,
            80,
            84,
            NationID.EM_ALI, Unit.TypeID.EM_BOMBER, string.Empty, true, "img_ali_NPC2");
        GeneralByMoney.Add("Arnold",newgen);

        newgen = new General(6, StringTable.AliSpecialGeneralName[6],
           15,
                 new int[] { 102, 124, 0 },
            20,
             1000,
             90,
             86,
            NationID.EM_ALI, Unit.TypeID.EM_TANK, string.Empty, true, "img_ali_woman_small");
        GeneralByMoney.Add("Catherine", newgen);

        newgen = new General(0, StringTable.SovSpecialGeneralName[0],
            15,
            new int[] { 914,0,0},
            30,
            1000,
            95,
            90,
            NationID.EM_SUV, Unit.TypeID.EM_INFANTRY, string.Empty, true, "img_Zhukov");
        GeneralByMoney.Add("Zhukov", newgen);

        newgen = new General(1, StringTable.SovSpecialGeneralName[1],
            15,
            new int[] {915,0,0 },
            20,
            1000,
            92,
            89,
            NationID.EM_SUV, Unit.TypeID.EM_CANNON, string.Empty,true, "img_suv_3");
        GeneralByMoney.Add("Chuikov", newgen);

        newgen = new General(2, StringTable.SovSpecialGeneralName[2],
            15,
            new int[] {903,0,0 },
            25,
            1000,
            91,
            90,
            NationID.EM_SUV, Unit.TypeID.EM_INFANTRY, string.Empty, true, "img_Vasilevsky");
        GeneralByMoney.Add("Vasilevsky", newgen);

        newgen = new General(3, StringTable.SovSpecialGeneralName[3],
            15,
            new int[] {904,0,0 },
            25,
            1000,
            88,
            87,
            NationID.EM_SUV, Unit.TypeID.EM_INFANTRY, string.Empty, true, "img_Rokossovsky");
        GeneralByMoney.Add("Rokossovsky", newgen);

        newgen = new General(4, StringTable.SovSpecialGeneralName[4],
            15,
            new int[] { 916, 0, 0},
            20,
            1000,
            89,
            85,
            NationID.EM_SUV,Unit.TypeID.EM_TANK, string.Empty, true,"img_Malinovsky");
        GeneralByMoney.Add("Malinovsky", newgen);
        newgen = new General(5, StringTable.SovSpecialGeneralName[5],
            15,
                  new int[] { 102, 124, 0},
            20,
            1000,
            90,
             86,
            NationID.EM_SUV, Unit.TypeID.EM_TANK, string.Empty, true, "img_suv_woman_small");
        GeneralByMoney.Add("Katyusha", newgen);


        
       
        // Slot index i is the dictionary key, so the three nations each get keys 0..2 in step.
        for (int i = 0; i < 3; i++)
        {
            General ger = GeneralMgr.GetIt().GenerateGermanyGeneral();
            GeneralMgr.GetIt().GeneralByCoinGer.Add(i, ger);

            General suv = GeneralMgr.GetIt().GenerateSovietGeneral();
            GeneralMgr.GetIt().GeneralByCoinSuv.Add(i, suv);

            General ali = GeneralMgr.GetIt().GenerateAliGeneral();
            GeneralMgr.GetIt().GeneralByCoinAli.Add(i, ali);

            // Before the tutorial flag is set, the troop type is forced by slot (0 = tank, 1 =
            // cannon, 2 = bomber) in place of the generated type, for all three nations.
            if (!Profile.isTutorialOnce())
            {
                if (i == 0)
                {
                    ger.typeid = Unit.TypeID.EM_TANK;
                    suv.typeid = Unit.TypeID.EM_TANK;
                    ali.typeid = Unit.TypeID.EM_TANK;
                    
                }
                else if (i == 1)
                {
                    ger.typeid = Unit.TypeID.EM_CANNON;
                    suv.typeid = Unit.TypeID.EM_CANNON;
                    ali.typeid = Unit.TypeID.EM_CANNON;
                }
                else if (i == 2)
                {
                    ger.typeid = Unit.TypeID.EM_BOMBER;
                    suv.typeid = Unit.TypeID.EM_BOMBER;
                    ali.typeid = Unit.TypeID.EM_BOMBER;
                }
            }
        }




    }

    /// <summary>
    /// Refills CurrentHp to Hp. When save is true it writes both values, which is how LevelUp
    /// persists the raised HP.
    /// </summary>
    public void RestoreHp(bool save)
    {
        CurrentHp = Hp;

        if (save)
        {
           
            PlayerPrefs.SetInt("General_"+InstId+"_Hp", Hp);
            PlayerPrefs.SetInt("General_" + InstId + "_CurrentHp", CurrentHp);
        }
        isRefresh = true;
    }
	
    /// <summary>
    /// Writes the full persistent state that Load reads back. Skills go out as sequential keys
    /// Skill0..Skill(n-1) plus SkillNum, in dictionary order.
    /// </summary>
    public void Save()
	{
		// Nothing is written until the tutorial flag is set.
		if(!Profile.isTutorialOnce())
		{
			return;
		}

		PlayerPrefs.SetInt("General_"+InstId+"_MaxSkillNum",MaxSkillNum);
        PlayerPrefs.SetInt("General_"+InstId+"_Level",Level);
        PlayerPrefs.SetInt("General_"+InstId+"_Exp",Exp);
		PlayerPrefs.SetInt("General_"+InstId+"_Special",(isSpecial ? 1 : 0) );

        SaveUpgrade();

        PlayerPrefs.SetInt("General_" + InstId + "_Hp", Hp);
		PlayerPrefs.SetString("General_"+InstId+"_Avatar",avatar_name);
		PlayerPrefs.SetInt("General_"+InstId+"_Name",nameIndex);
		PlayerPrefs.SetInt("General_"+InstId+"_Nation",(int)country);
		PlayerPrefs.SetInt("General_"+InstId+"_UnitType",(int)typeid);
		int skillCount = 0;
		foreach(KeyValuePair<int,Skill> pair in SkillIDs)
		{
			PlayerPrefs.SetInt("General_"+InstId+"_Skill"+skillCount,pair.Key);
			skillCount++;
		}
		PlayerPrefs.SetInt("General_"+InstId+"_SkillNum",skillCount);
        PlayerPrefs.SetInt("General_" + InstId + "_Atk", Atk);
        PlayerPrefs.SetInt("General_" + InstId + "_Defence", Def);
        // AIAction is stored only for AI-controlled commanders; Load likewise reads it only when
        // the AIControl flag is 1.
        if (AIControl)
        {
            PlayerPrefs.SetInt("General_" + InstId + "_AIControl", 1);
            PlayerPrefs.SetInt("General_" + InstId + "_AIAction",(int) aiAction);
        }else
        {
            PlayerPrefs.SetInt("General_" + InstId + "_AIControl", 0);
        }
      
        PlayerPrefs.SetInt("General_" + InstId + "_PlayerID", (int)player);
       





    }
	

	/// <summary>
	/// Fills an existing instance from the keys Save writes. PlayerPrefs.GetInt returns 0 for a
	/// missing key, so an unknown id loads as level 0 with HP 0 and no skills, not as an error. The
	/// order matters: Troop is read before the UpdateEffect call at the end, which needs it to find
	/// the Unit.
	/// </summary>
	public static void Load(string id,ref General g)
	{
		g.MaxSkillNum = PlayerPrefs.GetInt("General_"+id+"_MaxSkillNum");
        g.Level = PlayerPrefs.GetInt("General_"+id+"_Level");
        g.Exp = PlayerPrefs.GetInt("General_"+id+"_Exp");

		// Read back exactly as SaveUpgrade wrote it, so a commander saved without a troop comes
		// back with the string "empty", not an empty string.
		g.Troop = PlayerPrefs.GetString("General_" + id + "_Troop");

		// CurrentHp copies the stored Hp before UpdateEffect runs, so it does not include the
		// skill adjustment and clamp applied to Hp afterwards.
		g.Hp = PlayerPrefs.GetInt("General_"+id+"_Hp");
        g.CurrentHp = g.Hp;


        g.isSpecial = (PlayerPrefs.GetInt("General_"+id+"_Special") == 1);
		g.nameIndex = PlayerPrefs.GetInt("General_"+id+"_Name");
		g.country = (NationID)PlayerPrefs.GetInt("General_"+id+"_Nation");

		// The display name is not stored; it is looked up again from nameIndex in the string table
		// chosen by nation and the special flag. A nation other than these three leaves name
		// unchanged.
		if(g.country == NationID.EM_GER)
        {
			if(g.isSpecial)
			{
				g.name = StringTable.GerSpecialGeneralName[g.nameIndex];
			}
			else
			{
				g.name = StringTable.GerGeneralName[g.nameIndex];
			}
		}
        else if (g.country == NationID.EM_ALI)
        {
			if(g.isSpecial)
			{
				g.name = StringTable.AliSpecialGeneralName[g.nameIndex];
			}
			else
			{
                Debug.Log("Load Ali general name index = " + g.nameIndex);
				g.name = StringTable.AliGeneralName[g.nameIndex];
			}
		}
        else if (g.country == NationID.EM_SUV)
        {
			if(g.isSpecial)
			{
				g.name = StringTable.SovSpecialGeneralName[g.nameIndex];
			}
			else
			{
				g.name = StringTable.SuvGeneralName[g.nameIndex];
			}
		}

		g.avatar_name = PlayerPrefs.GetString("General_"+id+"_Avatar");
		g.InstId = id;
		int skillnum = PlayerPrefs.GetInt("General_"+id+"_SkillNum");
		// Skills are added to the instance's existing dictionary, so loading into an instance that
		// already holds one of these ids throws on the duplicate.
		for(int i = 0;i < skillnum;i++)
        {
			int sid = PlayerPrefs.GetInt("General_"+id+"_Skill"+i);
			g.SkillIDs.Add(sid,Skill.Find(sid));
		}

        g.AIControl = (PlayerPrefs.GetInt("General_" + id + "_AIControl") == 1);

        if (g.AIControl)
        {
            g.aiAction = (AIAction)PlayerPrefs.GetInt("General_" + id + "_AIAction");
        } 
		g.player = (PlayerIDType)PlayerPrefs.GetInt("General_"+id+"_PlayerID");


        g.Atk = PlayerPrefs.GetInt("General_"+id+"_Atk");
        g.Def = PlayerPrefs.GetInt("General_" + id + "_Defence");
        g.typeid = (Unit.TypeID)PlayerPrefs.GetInt("General_"+id+"_UnitType");


        // Applies skill effects last, once Troop, skills and Hp are all in place. If Troop does
        // not resolve to a Unit it returns without changing anything.
        g.UpdateEffect();



    }

    /// <summary>
    /// Returns true only when this call caused a level-up. At most one level is gained per call,
    /// and leftover experience carries over. Example: Level 1, Exp 80, xp 50 gives Exp 130, which
    /// is at least LevelExps[1] = 100, so Exp becomes 30 and Level 2.
    /// </summary>
    public bool AddExp(int xp)
    {
        DeltaExp = xp;

        // AI-controlled and remote commanders never gain experience; only DeltaExp records the
        // grant.
        if (AIControl || Remote)
        {
            return false;
        }

        Exp += xp;
        // The MaxLevel check means a level-30 commander accumulates Exp without ever leveling.
        if (Level != MaxLevel && Exp >= LevelExps[Level] )
        {
            Exp -= LevelExps[Level];

            LevelUp(false);
            popLevelup = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raises level, Atk and Def by one and Hp by 50, then refills CurrentHp. Atk and Def still
    /// rise when Level is already at the clamp, and Hp is not clamped here. With save false, as
    /// AddExp calls it, nothing is written to PlayerPrefs.
    /// </summary>
    public void LevelUp(bool save)
    {
        Level++;

        Level = Mathf.Clamp(Level, 1, MaxLevel);

        Atk++;
        Def++;
        if (save)
        {
            PlayerPrefs.SetInt("General_" + InstId + "_Atk", Atk);
            PlayerPrefs.SetInt("General_" + InstId + "_Defence", Def);
            PlayerPrefs.SetInt("General_" + InstId + "_Level", Level);
        }
        Hp += 50;

        RestoreHp(save);

        // The level-up callback (by default the in-game popup) fires only for commanders owned by
        // the player whose turn it currently is.
        if (player == PlayerManager.GetIt().GetCurrentPlayer())
        {
            levelupCB(this);
        }
        
        isRefresh = true;

    }

    /// <summary>
    /// Writes only the troop key; Save calls it, and an empty Troop is stored as "empty".
    /// </summary>
    public void SaveUpgrade()
    {
        if (Troop != string.Empty)
        {
            PlayerPrefs.SetString("General_" + InstId + "_Troop", Troop);
        }
        else {
            PlayerPrefs.SetString("General_" + InstId + "_Troop", "empty");
        }
            
    }

    /// <summary>
    /// Set by RegisterLevelUpCB; a later registration replaces the earlier one.
    /// </summary>
    MessageLevelUp levelupCB;

    public void RegisterLevelUpCB(MessageLevelUp del)
    {
        levelupCB = del;
    }

    private void LevelUpMessage(General general)
    {
        GUIPopup.GetIt().PopLevelupInGame(general);
    }

    /// <summary>
    /// Return codes: 0 when all MaxSkillNum slots are used, -1 when the skill is already owned, -2
    /// when Skill.Find returns null, and 1 on success. Unlike Save, it writes to PlayerPrefs
    /// whether or not the tutorial flag is set.
    /// </summary>
    public int SetSkill(int id)
    {
        if (SkillIDs.Count >= MaxSkillNum)
        {
            return 0;
        }
        if (SkillIDs.ContainsKey(id))
        {
            return -1;
        }
        Skill s = Skill.Find(id);
        if (s == null)
        {
            Debug.LogError("SetSkill id = " + id);
            return -2;
        }
        // The key index is the count before the add, so a new skill takes the next number after
        // those Save or Load wrote.
        PlayerPrefs.SetInt("General_" + InstId + "_Skill" + SkillIDs.Count, id);
        SkillIDs.Add(id, s);
        UpdateEffect();
        PlayerPrefs.SetInt("General_"+InstId+"_SkillNum",SkillIDs.Count);
        return 1;
    }

    /// <summary>
    /// Loss is a random value between max(0, 1.5·ap − 1.5·dp) and 2·ap, rounded up. Example: ap 100
    /// and dp 80 give a range from 150 − 120 = 30 to 200. For non-negative ap the lower bound never
    /// exceeds the upper bound. A shield makes the loss 0, and LostUnit applies the result.
    /// </summary>
    public int RecvDamage(ref General Attacker, float ap, float dp)
    {
        DeltaLost = 0;
        // Reseeding from the frame count makes two damage rolls over the same range within one
        // frame return the same value.
        UnityEngine.Random.seed = Time.frameCount;

        Debug.Log("AP = " + ap + "AP1.5 = " + (ap * 1.5f) + "DP = " + dp);
        dp *= 1.5f;
        int Lost = Mathf.CeilToInt(UnityEngine.Random.RandomRange(Mathf.Max(0, ap * 1.5f - dp), ap * 2));

        if (isShield)
        {
            Lost = 0;
        }

        LostUnit(Lost);
        return Lost;
    }

    /// <summary>
    /// The same roll as the other overload, except that defence starts at 0 and is filled only by
    /// the defender's skill effects. Example: damage 40 with skill defence 10 becomes 15 after
    /// scaling, so the range is 45 to 80; with no defence skills it is 60 to 80.
    /// </summary>
    public void RecvDamage(int damage, General Attacker)
    {
        float baseDefence = 0;
        //被攻撃スキル
        SkillAction.SkillEffectDefence(this,Attacker,ref baseDefence);

        UnityEngine.Random.seed = Time.frameCount;
        baseDefence *= 1.5f;

        int Lost = Mathf.CeilToInt(UnityEngine.Random.RandomRange(Mathf.Max(0, damage * 1.5f - baseDefence), damage * 2));
        if (isShield)
        {
            Lost = 0;
        }
        LostUnit(Lost);
        isRefresh = true;

    }

    /// <summary>
    /// Base movement comes from the Troop's Unit, then skills adjust it. Unlike UpdateEffect, there
    /// is no early return when FindUnit yields nothing.
    /// </summary>
    public int GetMaxMove()
    {
        Unit nowUnit = UnitMgr.GetIt().FindUnit(Troop);
        int maxMove = nowUnit.max_movement;
        SkillAction.UnitMovementEffect(ref maxMove,this);
        return maxMove;
    }

    /// <summary>
    /// Re-applies skill effects to the stored stats. It returns early without changes when Troop
    /// resolves to no Unit, so Hp and CurrentMove stay as they were.
    /// </summary>
    public void UpdateEffect()
    {
        Unit nowUnit = UnitMgr.GetIt().FindUnit(Troop);
        if (nowUnit == null)
        {
            return;
        }
        int nowHp = Hp;
        SkillAction.UnitNumEffect(ref nowHp, this);
        // Skill bonuses are folded into Hp itself and then clamped. Calling this repeatedly
        // applies the HP effect to an already adjusted value each time.
        Hp = Mathf.Clamp(nowHp, General.MinHp, General.MaxHp);

        // Refills the movement allowance to the current maximum.
        CurrentMove = GetMaxMove();

        int attackrange = nowUnit.AttackRange;
        SkillAction.UnitAttackRangeEffect(ref attackrange,this);
    }


    /// <summary>
    /// Clears per-battle state between battles.
    /// </summary>
    public void Reset()
    {
        DeltaExp = 0;
        DeltaSkill = 0;
        isRefresh = true;
        popLevelup = false;
        AllAction = false;
        Move = false;
        Attack = false;
        // Position is left null, so any later use of Position.HexPos, as in SerializeData, needs a
        // new HexArea assigned first.
        Position = null;
    }


    /// <summary>
    /// Negative losses count as 0. Returns true when the commander is wiped out. Example: CurrentHp
    /// 120 and lost 150 give CurrentHp 0 and true; lost 50 gives 70 and false.
    /// </summary>
    public bool LostUnit(int lost)
    {
        lost = Mathf.Max(0, lost);
        DeltaLost = lost;
        CurrentHp -= lost;
        if (CurrentHp <= 0)
        {
            CurrentHp = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the troop type to a placement test: bombers use air deployment, carriers and
    /// battleships use sea deployment, and the five ground types use land deployment. Any other
    /// type can never deploy.
    /// </summary>
    public bool CanDeploy(HexBasePoint area)
    {
        if (typeid == Unit.TypeID.EM_BOMBER)
        {
            return area.AirDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_AAGUN)
        {
            return area.LandDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_APC)
        {
            return area.LandDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_CANNON)
        {
            return area.LandDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_INFANTRY)
        {
            return area.LandDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_TANK)
        {
            return area.LandDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_CARRIER)
        {
            return area.SeaDeploy(player);
        }
        else if (typeid == Unit.TypeID.EM_BATTLESHIP)
        {
            return area.SeaDeploy(player);
        }
        return false;
    }
    /// <summary>
    /// Only the five ground troop types can be air-dropped, and only onto an empty land hex.
    /// </summary>
    public bool CanAirBorne(HexArea area)
    {
        // A hex that is not land, or that already holds a land occupant, rejects every type.
        if (area.landType != LandType.EM_LAND || area.Land != null)
        {
            return false;
        }

        if (typeid == Unit.TypeID.EM_AAGUN)
        {
            return true;
        }
        else if (typeid == Unit.TypeID.EM_APC)
        {
            return true;
        }
        else if (typeid == Unit.TypeID.EM_CANNON)
        {
            return true;
        }
        else if (typeid == Unit.TypeID.EM_INFANTRY)
        {
            return true;
        }
        else if (typeid == Unit.TypeID.EM_TANK)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the keys SerializeData writes to build a remote copy. Position and BasePos are written
    /// in place on their existing HexArea objects, so both must be non-null. "Hp" carries the
    /// current HP and "MaxHp" the maximum.
    /// </summary>
    public void DeserializeData(Hashtable data)
    {
        MaxSkillNum = (int)data["MaxSkillNum"];
        name = (string)data["name"];
        nameIndex = (int)data["nameIndex"];
        Exp = (int)data["Exp"];
        Level = (int)data["Level"];
        avatar_name = (string)data["Avatar"];
        isSpecial = (bool)data["Special"];
        Position.HexPos.x = (int)data["PosX"];
        Position.HexPos.y = (int)data["PosY"];
        BasePos.HexPos.x = (int)data["BaseX"];
        BasePos.HexPos.y = (int)data["BaseY"];
        country = (NationID)(int)data["Country"];
        player = (PlayerIDType)(int)data["PlayerID"];
        PlayerType = (PlayerControl)(int)data["PlayerType"];
        Atk = (int)data["Attack"];
        Def = (int)data["Defence"];
        CurrentHp = (int)data["Hp"];
        Hp = (int)data["MaxHp"];
        AIControl = (bool)data["AI"];
        typeid = (Unit.TypeID)(int)data["TypeID"];
        int skillnum = (int)data["SkillNum"];
        for (int i = 0; i < skillnum; i++)
        {
            int sid = (int)data["Skill" + i.ToString()];
            // Looks skills up in Skill.SkillTable directly, rather than through Skill.Find as Load
            // and SetSkill do.
            SkillIDs.Add(sid, Skill.SkillTable[sid]);
        }
        
        NetId = (PhotonViewID)data["NetID"];
        
        Debug.LogError("DeserializeData Remote ViewID = " + NetId);
        Troop = (string)data["UnitID"];
        // Whatever the sender's AI flag was, the copy ends as a non-AI remote commander, so AddExp
        // grants it no experience.
        AIControl = false;
        Remote = true;
    }

    /// <summary>
    /// Builds the Hashtable that DeserializeData reads; CurrentHp goes out as "Hp" and the maximum
    /// as "MaxHp". Enum fields are stored as enum values, and the receiver casts them back through
    /// int.
    /// </summary>
    public Hashtable SerializeData()
    {
        Debug.LogError("SerializeData Remote ViewID = " + NetId);

        Hashtable data = new Hashtable { { "MaxSkillNum", MaxSkillNum }
        , {"name",name}
        , {"nameIndex",nameIndex}
        , { "Exp",Exp }
        ,{"Level",Level}
        ,{"Avatar",avatar_name}
        ,{"Special",isSpecial}
        ,{"AI",AIControl}
        ,{"PosX",Position.HexPos.x}
        ,{"PosY",Position.HexPos.y}
        ,{"BaseX",BasePos.HexPos.x}
        ,{"BaseY",BasePos.HexPos.y}
        ,{"Country",country}
        ,{ "PlayerID",player }
        ,{ "PlayerType",PlayerType }
        ,{ "Attack",Atk }
        , { "Defence", Def }
        ,{ "Hp",CurrentHp }
        , { "MaxHp", Hp }
        ,{"UnitID",Troop }
        ,{"NetID",NetId }
        ,{"TypeID",typeid }
        ,};

        // Skills go out as "Skill0".."Skill(n-1)" in dictionary order, followed by their count
        // under "SkillNum".
        int i = 0;
        foreach (KeyValuePair<int,Skill> pair in SkillIDs)
        {
            data.Add("Skill" + i.ToString(), pair.Key);
            i++;
        }
        data.Add("SkillNum", i);

        return data;
    }

}
