/*
 * Loads all of the game's user-facing text from one table resource and exposes it through static
 * fields, dictionaries and formatting methods. InitString clears the collections and has
 * UniCodeTxtReader.ReadFile pass rows to AnalyseText, which keeps the column chosen by LanguageIdx
 * in the shared strs list. InitString then runs InitText, InitTutorial, InitUnitDesc, InitCampDesc
 * and a series of setter methods, and each of these copies fixed positions of strs into fields or
 * dictionaries. The formatting methods read strs on every call and fill a row's placeholders with
 * their arguments. Every lookup is by position, so the row order in the table and the indices here
 * must stay in step. strs must be filled before any other member is used.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static, so the whole program shares one table that holds one language at a time.
/// Switching language means setting LanguageIdx and calling InitString again.
/// </summary>
public class StringTable
{
    /// <summary>
    /// Campaign descriptions keyed by fixed names such as "Rhine". InitCampDesc fills it from rows
    /// 893 to 905.
    /// </summary>
    public static Dictionary<string, string> CampaignDesc = new Dictionary<string, string>();
    /// <summary>
    /// Unit descriptions keyed by the same prefixes the *Name fields use, for example "GTank1".
    /// InitUnitDesc fills it.
    /// </summary>
    public static Dictionary<string, string> UnitDesc = new Dictionary<string, string>();
    /// <summary>
    /// Display names for eight unit types. InitText adds them from rows 691 to 698, in the order it
    /// adds them.
    /// </summary>
    public static Dictionary<Unit.TypeID, string> UnitType = new Dictionary<Unit.TypeID, string>();

    /// <summary>
    /// Rank display names for keys 1 to 33, from rows 700 to 732. Any other key has no entry.
    /// </summary>
    public static Dictionary<int, string> RankName = new Dictionary<int, string>();

    /// <summary>
    /// Tutorial messages keyed by step name, filled by InitTutorial.
    /// </summary>
    public static Dictionary<string, string> TutorialStepMsg = new Dictionary<string, string>();

    /// <summary>
    /// Rows kept from the table in read order, one string per row in the current language. It is
    /// null until the first InitString, so any member that indexes it before then throws
    /// NullReferenceException.
    /// </summary>
    private static List<string> strs;

    /// <summary>
    /// After InitText, GerGeneralName holds 48 names, AliGeneralName 46 and SuvGeneralName 43. The
    /// special arrays hold 6, 7 and 6 names, matching the row ranges copied there.
    /// </summary>
    public static string[] GerGeneralName;
	public static string[] SuvGeneralName;
	public static string[] AliGeneralName;
	public static string[] GerSpecialGeneralName;
	public static string[] SovSpecialGeneralName;
	public static string[] AliSpecialGeneralName;
	
	public static string Rommel;
	public static string Guderian;
	public static string Model;
	public static string Manstein;
	public static string Donitz;
	public static string Montgomery;
	public static string Mountbatten;
	public static string Eisenhower;
	public static string DeGaulle;
	public static string Nimitz;
	public static string Arnold;
	public static string Zhukov;
	public static string Chuikov;
	public static string Vasilevsky;
	public static string Rokossovsky;
	public static string Malinovsky;

	/// <summary>
	/// After InitText these hold seven, seven and six names. Each one mixes a contiguous block with
	/// rows from the 911 to 916 range.
	/// </summary>
	public static string[] GermanyCampaignName;
	public static string[] AliCampaignName;
	public static string[] SovCampaignName;

	/// <summary>
	/// Each pack and pack-intro array holds a single element.
	/// </summary>
	public static string[] GerCampaignPack;
	public static string[] AliCampaignPack;
	public static string[] SovCampaignPack;
	
	public static string[] GerCampaignPackIntro;
	public static string[] AliCampaignPackIntro;
	public static string[] SovCampaignPackIntro;
	
	/// <summary>
	/// Rows 188 to 203, assigned in field order.
	/// </summary>
	public static string SkillName901;
	public static string SkillName902;
	public static string SkillName903;
	public static string SkillName904;
	public static string SkillName905;
	public static string SkillName906;
	public static string SkillName907;
	public static string SkillName908;
	public static string SkillName909;
	public static string SkillName910;
	public static string SkillName911;
	public static string SkillName912;
	public static string SkillName913;
	public static string SkillName914;
	public static string SkillName915;
	public static string SkillName916;

	public static string SkillName101;
	public static string SkillName102;
	public static string SkillName103;
	public static string SkillName104;
	public static string SkillName105;
	public static string SkillName106;
	public static string SkillName107;
	public static string SkillName108;
	public static string SkillName109;
	public static string SkillName110;
	public static string SkillName111;
	public static string SkillName112;
	public static string SkillName113;
	public static string SkillName114;
	public static string SkillName115;
	public static string SkillName116;
	public static string SkillName117;
	public static string SkillName118;
	public static string SkillName119;
	public static string SkillName120;
	public static string SkillName121;
	public static string SkillName122;
	public static string SkillName123;
	public static string SkillName124;
	public static string SkillName125;
	public static string SkillName126;
	public static string SkillName127;
	public static string SkillName128;
	public static string SkillName129;
	public static string SkillName130;
	public static string SkillName131;
	public static string SkillName132;
	public static string SkillName133;
	public static string SkillName134;
	public static string SkillName135;
	public static string SkillName136;
	public static string SkillName137;
	public static string SkillName138;
	public static string SkillName139;

	public static string SkillName201;
	public static string SkillName202;
	public static string SkillName203;
	public static string SkillName204;
	public static string SkillName205;
    public static string SkillName206;

	/// <summary>
	/// Trait texts come in three numbered groups that start at rows 255, 266 and 296.
	/// </summary>
	public static string TraitsDesc1001;
	public static string TraitsDesc1002;
	public static string TraitsDesc1003;
	public static string TraitsDesc1004;
	public static string TraitsDesc1005;
	public static string TraitsDesc1006;
	public static string TraitsDesc1007;
	public static string TraitsDesc1008;
	public static string TraitsDesc1009;
	public static string TraitsDesc1010;

	public static string TraitsDesc2001;
	public static string TraitsDesc2002;
	public static string TraitsDesc2003;
	public static string TraitsDesc2004;
	public static string TraitsDesc2005;
	public static string TraitsDesc2006;
	public static string TraitsDesc2007;
	public static string TraitsDesc2008;
	public static string TraitsDesc2009;
	public static string TraitsDesc2010;
	public static string TraitsDesc2011;
	public static string TraitsDesc2012;
	public static string TraitsDesc2013;
	public static string TraitsDesc2014;
	public static string TraitsDesc2015;
	public static string TraitsDesc2016;
	public static string TraitsDesc2017;
	public static string TraitsDesc2018;
	public static string TraitsDesc2019;
	public static string TraitsDesc2020;
	public static string TraitsDesc2021;
	public static string TraitsDesc2022;
	public static string TraitsDesc2023;
	public static string TraitsDesc2024;
	public static string TraitsDesc2025;
	public static string TraitsDesc2026;
	public static string TraitsDesc2027;
	public static string TraitsDesc2028;
	public static string TraitsDesc2029;
	
	public static string TraitsDesc3001;
	public static string TraitsDesc3002;
	public static string TraitsDesc3003;
	public static string TraitsDesc3004;
	public static string TraitsDesc3005;
	public static string TraitsDesc3006;
	
	/// <summary>
	/// Unit names for the three sides come from three consecutive blocks: 303 to 326, 328 to 344
	/// and 346 to 366.
	/// </summary>
	public static string GTroop1Name;
	public static string GTroop2Name;
	public static string GTroop3Name;
	public static string GTank1Name;
	public static string GTank2Name;
	public static string GTank3Name;
	public static string GTank4Name;
	public static string GTank5Name;
	public static string GCannon1Name;
	public static string GCannon2Name;
	public static string GCannon3Name;
	public static string GPanzer1Name;
	public static string GPanzer2Name;
	public static string GBomber1Name;
	public static string GBomber2Name;
	public static string GBomber3Name;
	public static string GBomber4Name;
	public static string GAAGun1Name;
	public static string GAAGun2Name;
	public static string GBattleShip1Name;
	public static string GBattleShip2Name;
	public static string GBattleShip3Name;
	public static string GAirCarrier1Name;
	public static string GAirCarrier2Name;

	public static string STroop1Name;
	public static string STroop2Name;
	public static string STank1Name;
	public static string STank2Name;
	public static string STank3Name;
	public static string SCannon1Name;
	public static string SCannon2Name;
	public static string SPanzer1Name;
	public static string SBomber1Name;
	public static string SBomber2Name;
	public static string SBomber3Name;
	public static string SAAGun1Name;
	public static string SAAGun2Name;
	public static string SBattleShip1Name;
	public static string SBattleShip2Name;
	public static string SBattleShip3Name;
	public static string SAirCarrier1Name;
	

	public static string ATroop1Name;
	public static string ATroop2Name;
	public static string ATroop3Name;
	public static string ATank1Name;
	public static string ATank2Name;
	public static string ATank3Name;
	public static string ACannon1Name;
	public static string ACannon2Name;
	public static string APanzer1Name;
	public static string ABomber1Name;
	public static string ABomber2Name;
	public static string ABomber3Name;
	public static string ABomber4Name;
	public static string ABomber5Name;
	public static string AAAGun1Name;
	public static string AAAGun2Name;
	public static string ABattleShip1Name;
	public static string ABattleShip2Name;
	public static string ABattleShip3Name;
	public static string AAirCarrier1Name;
	public static string AAirCarrier2Name;
	
	/// <summary>
	/// Rows 682 to 686, in the order the fields are declared.
	/// </summary>
	public static string HAttack;      
	public static string SAttack;       
	public static string HDef;          
	public static string ADef;        
	public static string SDef;         
	public static string Attack;
	public static string Defence;
	public static string GeneralType;
    public static string Admiral;
    public static string MGeneral;
    public static string LGeneral;
    public static string Commander;
    public static string Unknown;

	public static string TitleGeneral;
	public static string TitleRecharge;
    public static string TitleTech;
    public static string TitleSkill;
    public static string TitleStoreMenu;
    

	public static string ProfileTitle;
	public static string NationTitle;
	public static string CampaignTitle;
	 
	/// <summary>
	/// Most lowercase fields here are set by the same-named setter methods that InitString calls.
	/// confirmExit, confirmSave, NoNeedSupply, Cantbuytroop, DeployLimit, shieldExist and
	/// netWaitMsg come from InitText instead.
	/// </summary>
	public static string confirmYes;
	public static string confirmNo; 
	public static string confirmExit; 
	public static string confirmSave;
	public static string supplySuccess;
	public static string supplyFail;
	public static string NoNeedSupply;
	public static string buttonbuy;
	public static string buttonclose;
	public static string buttonok;
	public static string buttonRecharge;
	public static string cantenlarge;
	public static string enlargeSuccess;
	public static string enlargeFail;
	public static string failbuytroop;
    public static string Cantbuytroop;
	public static string failbuySkill;
	public static string failMaxSkill;
	
	public static string activeskillslot;
	public static string failpromote;
	public static string failPromote2;
	public static string failbuygeneral;
	public static string failexchangeoil;
    public static string successexchange;
	public static string levelupmsg;
	public static string skillupmsg;
    public static string cantupgradeTech;
    public static string upgradeComplete;
    public static string notenoughgoldupTech;
    public static string notEnoughOil;
	public static string netWaitMsg;
    public static string DisconnectToServer;
    public static string InNetWork;

    public static string DeployLimit;
    public static string NetReadyFirst;
    public static string shieldExist;
    public static string NetDeployLeastOne;
	public static string StartButton; 
	public static string EmptyProfile; 
	public static string SelectGer; 
	public static string SelectSov; 
	public static string SelectAli; 
	                                  
	public static string ButtonBack; 
	public static string ButtonBattle; 
	public static string ButtonStore;
    public static string ButtonRemove;
    public static string Buttonok;
	public static string ButtonUpgrade;
	public static string ButtonGeneralStore;
	public static string ButtonArchiveRoom;
	public static string ButtonRechargeStore;
    public static string ButtonTechStore;
	public static string ButtonNuclear;
	public static string ButtonShield;
	public static string ButtonAgain;
	public static string ButtonAirBorne;
	public static string ButtonTurnOver;
	public static string ButtonNext;
	public static string ButtonDeploy;
	public static string ButtonViewGeneral;
	public static string ButtonBuyGeneral;
	public static string ButtonUpdateGeneral;
    public static string UpgradeTech;
	public static string RechargeGold;
	public static string RechargeOil;
	public static string ButtonSupply;
	public static string ButtonEnhance;
	public static string ButtonPrompt;
	public static string ButtonExit;
	public static string ButtonResume;
	public static string ButtonMusic;
	public static string ButtonSfx;
	public static string ButtonSave;
	public static string ButtonCancel;
	
	public static string SinglePlayerBtn;
	public static string MultiPlayerBtn;
	public static string MiniMapBtn;
	public static string AwardReportBtn;
	public static string FlyMode;
	public static string ArmyMode;
	public static string NetReady;

	public static string PlayerInfoBtn;
	public static string LeadBoardBtn;
	public static string LeadBoardDaysBtn;
	public static string MatchBtn;
	public static string ColumnName;
	public static string ColumnWin;
	public static string ColumnLost;
	public static string ColumnScore;
	public static string OnlineModeTitle;
	
	public static string PayPointUnit;
	public static string AwardMsg;
	public static string CampaignFailText;
	public static string PoorVictoryText;				
	public static string VictoryText;					
	public static string PerfectVictoryText;		    
	public static string SkillInfoTitle;
	public static string TroopInfoTitle;
	public static string VictoryPointName;
	public static string EngageText;
	public static string AwardTitle;

    public static string PlaneRetrieveMsg;
    public static string UnitBaseCutToMsg;

    public static string PlayerTurn;
    public static string EnemyTurn;

    public static string AwardTips;
    public static string GoOnGame;

    public static string ConfirmSkipTutorial;
    public static string DoTutorialFirst;
    public static string DoTutorialFirst2;

	#region init from text
    /// <summary>
    /// Becomes true only at the end of InitString. Nothing here sets it back to false, so during a
    /// reload it already reads true while the collections are being refilled.
    /// </summary>
    public static bool Inited = false;
    /// <summary>
    /// The table column to keep for each row, persisted in PlayerPrefs under "Language".
    /// PlayerPrefs.GetInt returns 0 when the key is absent, so the first column is used by default.
    /// Setting the property does not reload any text; InitString must run again.
    /// </summary>
    public static int LanguageIdx
    {
        get { return PlayerPrefs.GetInt("Language"); }
        set { PlayerPrefs.SetInt("Language", value); }
    }
	
	/// <summary>
	/// Runs the whole load in a fixed order. The reader must fill strs before any Init or setter
	/// method runs, because they all index into it. If the table has fewer rows than an index asks
	/// for, ArgumentOutOfRangeException stops the load and leaves the later fields as they were.
	/// </summary>
	public static void InitString()
	{
        // strs is replaced and the dictionaries are cleared, so a second call (after a language
        // change) fills them again.
        strs = new List<string>();
        // The Init methods use Dictionary.Add, which throws ArgumentException on a duplicate key,
        // so these clears are what let a reload succeed.
        CampaignDesc.Clear();
        UnitDesc.Clear();
        UnitType.Clear();
        RankName.Clear();
        TutorialStepMsg.Clear();
		// ReadFile hands rows to AnalyseText. That method appends at most one string per call, so
		// every index used below is a position among kept rows, not a raw line of the file.
		UniCodeTxtReader.ReadFile("StringTable",1,AnalyseText);
        // Calling these Init methods directly a second time, without the clears above, throws on
        // the first repeated dictionary key.
        InitText();
        InitTutorial();
        InitUnitDesc();
        InitCampDesc();
        // Each setter copies one fixed row into its field. None of them reads another's field, so
        // their order among themselves does not matter.
        ConfirmYes();
        ConfirmNo();
        SupplySuccess();
        SupplyFail();
        ButtonBuy();
        ButtonClose();
        ButtonOk();
        ButtonRecharge();
        CantEnlarge();
        EnlargeSuccess();
        EnlargeFail();
        FailBuyTroop();
        FailBuyGeneral();
        FailBuySkill();
        ConfirmActiveSkillSlot();
        PromoteFail();
        PromoteFail2();
        FailExchangeOil();
        FailRefreshGeneral();
        FailMaxSkill();

        // GoOnGame is set from a literal rather than from strs, so it does not change with
        // LanguageIdx.
        GoOnGame = "继续游戏需要激活正版游戏，需发送一条5元短信，是否继续？”";
        Inited = true;
	}

    public static void InitText()
    {
        // One scratch list is reused for every array. ToArray copies its contents, so Clear does
        // not empty the arrays already built.
        List<string> str = new List<string>();
        // Rows 0 to 47 give 48 names; row 48 is not read.
        for (int i = 0; i < 48; i++)
        {
            str.Add(strs[i]);
        }
        GerGeneralName = str.ToArray();
        str.Clear();
        // Rows 49 to 94 give 46 names; row 95 is not read.
        for (int i = 49; i < 95; i++)
        {
            str.Add(strs[i]);
        }
        AliGeneralName = str.ToArray();
        str.Clear();
        // Rows 96 to 138 give 43 names; row 139 is not read.
        for (int i = 96; i < 139; i++)
        {
            str.Add(strs[i]);
        }
        SuvGeneralName = str.ToArray();
        str.Clear();
        // Rows 140 to 145 give 6 names.
        for (int i = 140; i < 146; i++)
        {
            str.Add(strs[i]);
        }
        GerSpecialGeneralName = str.ToArray();
        str.Clear();
        // Rows 147 to 153 give 7 names; row 154 is skipped before the next block.
        for (int i = 147; i < 154; i++)
        {
            str.Add(strs[i]);
        }
        AliSpecialGeneralName = str.ToArray();
        str.Clear();
        // Rows 155 to 160 give 6 names.
        for (int i = 155; i < 161; i++)
        {
            str.Add(strs[i]);
        }
        SovSpecialGeneralName = str.ToArray();
        str.Clear();
        // Rows 162 to 167 plus row 911 give seven Germany campaign names; rows placed at
        // the end of the file extend a list without renumbering the earlier rows.
        for (int i = 162; i < 168; i++)
        {
            str.Add(strs[i]);

        }
        str.Add(strs[911]);
        GermanyCampaignName = str.ToArray();
        str.Clear();
        // Rows 169 to 172 and then rows 912 to 914 give seven names, in that order.
        for (int i = 169; i < 173; i++)
        {
            str.Add(strs[i]);
        }
        str.Add(strs[912]);
        str.Add(strs[913]);
        str.Add(strs[914]);
        AliCampaignName = str.ToArray();
        str.Clear();
        // Rows 174 to 177 and then rows 915 and 916 give six names.
        for (int i = 174; i < 178; i++)
        {
            str.Add(strs[i]);
        }
        str.Add(strs[915]);
        str.Add(strs[916]);
        SovCampaignName = str.ToArray();

        // The Ali pack reads row 182, while the other two packs read 675 and 676. Moving any of
        // these rows needs its own index changed here.
        GerCampaignPack = new string[] { strs[675] };
        AliCampaignPack = new string[] { strs[182] };
        SovCampaignPack = new string[] { strs[676] };

        // Intro texts come from rows 678, 679 and 680, one element each.
        GerCampaignPackIntro = new string[] { strs[678]  };
        AliCampaignPackIntro = new string[] { strs[679]  };
        SovCampaignPackIntro = new string[] { strs[680]  }; 

        // startIndex++ yields the old value before adding one. So the first name takes row 188,
        // the second 189, and the sixteenth 203.
        int startIndex = 188;
        SkillName901 = strs[startIndex++];
        SkillName902 = strs[startIndex++];
        SkillName903 = strs[startIndex++];
        SkillName904 = strs[startIndex++];
        SkillName905 = strs[startIndex++];
        SkillName906 = strs[startIndex++];
        SkillName907 = strs[startIndex++];
        SkillName908 = strs[startIndex++];
        SkillName909 = strs[startIndex++];
        SkillName910 = strs[startIndex++];
        SkillName911 = strs[startIndex++];
        SkillName912 = strs[startIndex++];
        SkillName913 = strs[startIndex++];
        SkillName914 = strs[startIndex++];
        SkillName915 = strs[startIndex++];
        SkillName916 = strs[startIndex++];

        // Skills 101 to 139 come in blocks that each restart at a fixed row. The starts 205, 216,
        // 227 and 238 give rows 205 to 214, 216 to 225, 227 to 236 and 238 to 246, leaving one row
        // unread between blocks. Because each block restarts, changing one block's length does not
        // move the next block.
        startIndex = 205;
        SkillName101 = strs[startIndex++];
        SkillName102 = strs[startIndex++];
        SkillName103 = strs[startIndex++];
        SkillName104 = strs[startIndex++];
        SkillName105 = strs[startIndex++];
        SkillName106 = strs[startIndex++];
        SkillName107 = strs[startIndex++];
        SkillName108 = strs[startIndex++];
        SkillName109 = strs[startIndex++];
        SkillName110 = strs[startIndex++];

        startIndex = 216;
        SkillName111 = strs[startIndex++];
        SkillName112 = strs[startIndex++];
        SkillName113 = strs[startIndex++];
        SkillName114 = strs[startIndex++];
        SkillName115 = strs[startIndex++];
        SkillName116 = strs[startIndex++];
        SkillName117 = strs[startIndex++];
        SkillName118 = strs[startIndex++];
        SkillName119 = strs[startIndex++];
        SkillName120 = strs[startIndex++];
        
        startIndex = 227;
        SkillName121 = strs[startIndex++];
        SkillName122 = strs[startIndex++];
        SkillName123 = strs[startIndex++];
        SkillName124 = strs[startIndex++];
        SkillName125 = strs[startIndex++];
        SkillName126 = strs[startIndex++];
        SkillName127 = strs[startIndex++];
        SkillName128 = strs[startIndex++];
        SkillName129 = strs[startIndex++];
        SkillName130 = strs[startIndex++];

        startIndex = 238;
        SkillName131 = strs[startIndex++];
        SkillName132 = strs[startIndex++];
        SkillName133 = strs[startIndex++];
        SkillName134 = strs[startIndex++];
        SkillName135 = strs[startIndex++];
        SkillName136 = strs[startIndex++];
        SkillName137 = strs[startIndex++];
        SkillName138 = strs[startIndex++];
        SkillName139 = strs[startIndex++];

        // Rows 248 to 253.
        startIndex = 248;
        SkillName201 = strs[startIndex++];
        SkillName202 = strs[startIndex++];
        SkillName203 = strs[startIndex++];
        SkillName204 = strs[startIndex++];
        SkillName205 = strs[startIndex++];
        SkillName206 = strs[startIndex++];

        // Rows 255 to 264; row 265 is not read.
        startIndex = 255;
        TraitsDesc1001 = strs[startIndex++];
        TraitsDesc1002 = strs[startIndex++];
        TraitsDesc1003 = strs[startIndex++];
        TraitsDesc1004 = strs[startIndex++];
        TraitsDesc1005 = strs[startIndex++];
        TraitsDesc1006 = strs[startIndex++];
        TraitsDesc1007 = strs[startIndex++];
        TraitsDesc1008 = strs[startIndex++];
        TraitsDesc1009 = strs[startIndex++];
        TraitsDesc1010 = strs[startIndex++];

        // 29 consecutive rows, 266 to 294.
        startIndex = 266;
        TraitsDesc2001 = strs[startIndex++];
        TraitsDesc2002 = strs[startIndex++];
        TraitsDesc2003 = strs[startIndex++];
        TraitsDesc2004 = strs[startIndex++];
        TraitsDesc2005 = strs[startIndex++];
        TraitsDesc2006 = strs[startIndex++];
        TraitsDesc2007 = strs[startIndex++];
        TraitsDesc2008 = strs[startIndex++];
        TraitsDesc2009 = strs[startIndex++];
        TraitsDesc2010 = strs[startIndex++];
        TraitsDesc2011 = strs[startIndex++];
        TraitsDesc2012 = strs[startIndex++];
        TraitsDesc2013 = strs[startIndex++];
        TraitsDesc2014 = strs[startIndex++];
        TraitsDesc2015 = strs[startIndex++];
        TraitsDesc2016 = strs[startIndex++];
        TraitsDesc2017 = strs[startIndex++];
        TraitsDesc2018 = strs[startIndex++];
        TraitsDesc2019 = strs[startIndex++];
        TraitsDesc2020 = strs[startIndex++];
        TraitsDesc2021 = strs[startIndex++];
        TraitsDesc2022 = strs[startIndex++];
        TraitsDesc2023 = strs[startIndex++];
        TraitsDesc2024 = strs[startIndex++];
        TraitsDesc2025 = strs[startIndex++];
        TraitsDesc2026 = strs[startIndex++];
        TraitsDesc2027 = strs[startIndex++];
        TraitsDesc2028 = strs[startIndex++];
        TraitsDesc2029 = strs[startIndex++];

        // Rows 296 to 301.
        startIndex = 296;
        TraitsDesc3001 = strs[startIndex++];
        TraitsDesc3002 = strs[startIndex++];
        TraitsDesc3003 = strs[startIndex++];
        TraitsDesc3004 = strs[startIndex++];
        TraitsDesc3005 = strs[startIndex++];
        TraitsDesc3006 = strs[startIndex++];

        // 24 names from rows 303 to 326, in field order.
        startIndex = 303;
        GTroop1Name = strs[startIndex++];
        GTroop2Name = strs[startIndex++];
        GTroop3Name = strs[startIndex++];
        GTank1Name = strs[startIndex++];
        GTank2Name = strs[startIndex++];
        GTank3Name = strs[startIndex++];
        GTank4Name = strs[startIndex++];
        GTank5Name = strs[startIndex++];
        GCannon1Name = strs[startIndex++];
        GCannon2Name = strs[startIndex++];
        GCannon3Name = strs[startIndex++];
        GPanzer1Name = strs[startIndex++];
        GPanzer2Name = strs[startIndex++];
        GBomber1Name = strs[startIndex++];
        GBomber2Name = strs[startIndex++];
        GBomber3Name = strs[startIndex++];
        GBomber4Name = strs[startIndex++];
        GAAGun1Name = strs[startIndex++];
        GAAGun2Name = strs[startIndex++];
        GBattleShip1Name = strs[startIndex++];
        GBattleShip2Name = strs[startIndex++];
        GBattleShip3Name = strs[startIndex++];
        GAirCarrier1Name = strs[startIndex++];
        GAirCarrier2Name = strs[startIndex++];

        // 17 names from rows 328 to 344.
        startIndex = 328;
        STroop1Name = strs[startIndex++];
        STroop2Name = strs[startIndex++];
        STank1Name = strs[startIndex++];
        STank2Name = strs[startIndex++];
        STank3Name = strs[startIndex++];
        SCannon1Name = strs[startIndex++];
        SCannon2Name = strs[startIndex++];
        SPanzer1Name = strs[startIndex++];
        SBomber1Name = strs[startIndex++];
        SBomber2Name = strs[startIndex++];
        SBomber3Name = strs[startIndex++];
        SAAGun1Name = strs[startIndex++];
        SAAGun2Name = strs[startIndex++];
        SBattleShip1Name = strs[startIndex++];
        SBattleShip2Name = strs[startIndex++];
        SBattleShip3Name = strs[startIndex++];
        SAirCarrier1Name = strs[startIndex++];

        // 21 names from rows 346 to 366.
        startIndex = 346;
        ATroop1Name = strs[startIndex++];
        ATroop2Name = strs[startIndex++];
        ATroop3Name = strs[startIndex++];
        ATank1Name = strs[startIndex++];
        ATank2Name = strs[startIndex++];
        ATank3Name = strs[startIndex++];
        ACannon1Name = strs[startIndex++];
        ACannon2Name = strs[startIndex++];
        APanzer1Name = strs[startIndex++];
        ABomber1Name = strs[startIndex++];
        ABomber2Name = strs[startIndex++];
        ABomber3Name = strs[startIndex++];
        ABomber4Name = strs[startIndex++];
        ABomber5Name = strs[startIndex++];
        AAAGun1Name = strs[startIndex++];
        AAAGun2Name = strs[startIndex++];
        ABattleShip1Name = strs[startIndex++];
        ABattleShip2Name = strs[startIndex++];
        ABattleShip3Name = strs[startIndex++];
        AAirCarrier1Name = strs[startIndex++];
        AAirCarrier2Name = strs[startIndex++];

        // The blocks from here on are not in row order; this one jumps to 682 and a later one
        // returns to 368. Each startIndex therefore has to be checked against the table on its
        // own.
        startIndex = 682;
        HAttack = strs[startIndex++];
        SAttack = strs[startIndex++];
        HDef = strs[startIndex++];
        ADef = strs[startIndex++];
        SDef = strs[startIndex++];

        // Attack, Defence and GeneralType take rows 688 to 690, and startIndex carries on without
        // a reset. The eight UnitType entries therefore take rows 691 to 698 in the order they are
        // added.
        startIndex = 688;
        Attack = strs[startIndex++];
        Defence = strs[startIndex++];	
        GeneralType = strs[startIndex++];

        // Dictionary.Add throws when the key is already present, which is why InitString clears
        // UnitType before this runs.
        UnitType.Add(Unit.TypeID.EM_INFANTRY, strs[startIndex++]);

        UnitType.Add(Unit.TypeID.EM_BOMBER, strs[startIndex++]);

        UnitType.Add(Unit.TypeID.EM_TANK, strs[startIndex++]);
        UnitType.Add(Unit.TypeID.EM_CANNON, strs[startIndex++]);
        UnitType.Add(Unit.TypeID.EM_AAGUN, strs[startIndex++]);
        UnitType.Add(Unit.TypeID.EM_APC, strs[startIndex++]);

        UnitType.Add(Unit.TypeID.EM_BATTLESHIP, strs[startIndex++]);
        UnitType.Add(Unit.TypeID.EM_CARRIER, strs[startIndex++]);

        // Rows 368 to 372.
        startIndex = 368;
        Admiral = strs[startIndex++];
        MGeneral = strs[startIndex++];
        LGeneral = strs[startIndex++];	
		Commander = strs[startIndex++];		
		Unknown = strs[startIndex++];

        // startIndex goes up once per Add, so rank 1 maps to row 700 and rank 33 to row 732.
        startIndex = 700;
        RankName.Add(1, strs[startIndex++]);
        RankName.Add(2, strs[startIndex++]);
        RankName.Add(3, strs[startIndex++]);
        RankName.Add(4, strs[startIndex++]);
        RankName.Add(5, strs[startIndex++]);
        RankName.Add(6, strs[startIndex++]);
        RankName.Add(7, strs[startIndex++]);
        RankName.Add(8, strs[startIndex++]);
        RankName.Add(9, strs[startIndex++]);
        RankName.Add(10, strs[startIndex++]);
        RankName.Add(11, strs[startIndex++]);
        RankName.Add(12, strs[startIndex++]);
        RankName.Add(13, strs[startIndex++]);
        RankName.Add(14, strs[startIndex++]);
        RankName.Add(15, strs[startIndex++]);
        RankName.Add(16, strs[startIndex++]);
        RankName.Add(17, strs[startIndex++]);
        RankName.Add(18, strs[startIndex++]);
        RankName.Add(19, strs[startIndex++]);
        RankName.Add(20, strs[startIndex++]);
        RankName.Add(21, strs[startIndex++]);
        RankName.Add(22, strs[startIndex++]);
        RankName.Add(23, strs[startIndex++]);
        RankName.Add(24, strs[startIndex++]);
        RankName.Add(25, strs[startIndex++]);
        RankName.Add(26, strs[startIndex++]);
        RankName.Add(27, strs[startIndex++]);
        RankName.Add(28, strs[startIndex++]);
        RankName.Add(29, strs[startIndex++]);
        RankName.Add(30, strs[startIndex++]);
        RankName.Add(31, strs[startIndex++]);
        RankName.Add(32, strs[startIndex++]);
        RankName.Add(33, strs[startIndex++]);

        // Rows 374 to 378.
        startIndex = 374;
        TitleGeneral = strs[startIndex++];
        TitleRecharge = strs[startIndex++];
        TitleTech = strs[startIndex++];
        TitleSkill = strs[startIndex++];
        TitleStoreMenu = strs[startIndex++];

        startIndex = 380;
        ProfileTitle = strs[startIndex++];
        NationTitle = strs[startIndex++];
        CampaignTitle = strs[startIndex++];

        // Rows 384 to 386 fill the award fields. NoNeedSupply is read from row 734, outside this
        // block.
        startIndex = 384;
        PayPointUnit = strs[startIndex++];
        AwardMsg = strs[startIndex++];
        AwardTitle = strs[startIndex++];
        NoNeedSupply = strs[734];

        // Rows 388 and 389.
        startIndex = 388;
        PlaneRetrieveMsg = strs[startIndex++];
        UnitBaseCutToMsg = strs[startIndex++];

        // Rows 391 and 392; DisconnectToServer comes from row 736.
        startIndex = 391;
        netWaitMsg = strs[startIndex++];
        InNetWork = strs[startIndex++];

        DisconnectToServer = strs[736];

        // Rows 394 to 396, followed by single rows 738, 739 and 741.
        startIndex = 394;
        cantupgradeTech = strs[startIndex++];
        upgradeComplete = strs[startIndex++];
        notenoughgoldupTech = strs[startIndex++];

        Cantbuytroop = strs[738];
        DeployLimit = strs[739];
        shieldExist = strs[741];

        // Rows 398 and 399.
        startIndex = 398;
        confirmExit = strs[startIndex++];
        confirmSave = strs[startIndex++];

        // Rows 401 to 404. AwardTips below depends on the last three of these.
        startIndex = 401;
        CampaignFailText = strs[startIndex++];
        PoorVictoryText = strs[startIndex++];
        VictoryText = strs[startIndex++];
        PerfectVictoryText = strs[startIndex++];

        // Rows 406 to 407, then 409 to 411 and 413 to 415 for the next groups.
        startIndex = 406;
        StartButton = strs[startIndex++];
        EmptyProfile = strs[startIndex++];

        startIndex = 409;
        SelectGer = strs[startIndex++];
        SelectSov = strs[startIndex++];
        SelectAli = strs[startIndex++];

        startIndex = 413;
        ButtonBack = strs[startIndex++];
        ButtonBattle = strs[startIndex++];
        ButtonStore = strs[startIndex++];

        // Rows 417 to 419, then 421 to 424 for the store buttons.
        startIndex = 417;
        ButtonRemove = strs[startIndex++];
        Buttonok = strs[startIndex++];
        ButtonUpgrade = strs[startIndex++];

        startIndex = 421;
        ButtonGeneralStore = strs[startIndex++];
        ButtonArchiveRoom = strs[startIndex++];
        ButtonRechargeStore = strs[startIndex++];
        ButtonTechStore = strs[startIndex++];

        // Rows 426 to 429, then 431 to 433. ButtonCancel is read separately from row 743.
        startIndex = 426;
        ButtonNuclear = strs[startIndex++];
        ButtonShield = strs[startIndex++];
        ButtonAgain = strs[startIndex++];
        ButtonAirBorne = strs[startIndex++];

        startIndex = 431;
        ButtonTurnOver = strs[startIndex++];
        ButtonNext = strs[startIndex++];
        ButtonDeploy = strs[startIndex++];
        ButtonCancel = strs[743];

        // Rows 435 to 438, then 440 to 444, 446 to 447 and 449 to 451.
        startIndex = 435;
        ButtonViewGeneral = strs[startIndex++];
        ButtonBuyGeneral = strs[startIndex++];
        ButtonUpdateGeneral = strs[startIndex++];
        UpgradeTech = strs[startIndex++];

        startIndex = 440;
        ButtonExit = strs[startIndex++];
        ButtonResume = strs[startIndex++];
        ButtonMusic = strs[startIndex++];
        ButtonSfx = strs[startIndex++];
        ButtonSave = strs[startIndex++];

        startIndex = 446;
        RechargeGold = strs[startIndex++];
        RechargeOil = strs[startIndex++];

        startIndex = 449;
        ButtonSupply = strs[startIndex++];
        ButtonEnhance = strs[startIndex++];
        ButtonPrompt = strs[startIndex++];

        startIndex = 453;
        // NetReady comes from row 453. NetReadyFirst and NetDeployLeastOne come from rows 745 and
        // 746.
        NetReady = strs[startIndex++];
        NetReadyFirst = strs[745];
        NetDeployLeastOne = strs[746];

        // Eight consecutive rows, 748 to 755, with no reset in between: four buttons followed by
        // four column headers. OnlineModeTitle then reads row 757.
        startIndex = 748;
        PlayerInfoBtn = strs[startIndex++];
        LeadBoardBtn = strs[startIndex++];
        LeadBoardDaysBtn = strs[startIndex++];
        MatchBtn = strs[startIndex++];

        ColumnName = strs[startIndex++];
        ColumnWin = strs[startIndex++];
        ColumnLost = strs[startIndex++];
        ColumnScore = strs[startIndex++];

        OnlineModeTitle = strs[757];

        // Rows 455 and 456, then 458 and 459. FlyMode and ArmyMode come from rows 759 and 760.
        startIndex = 455;
        SinglePlayerBtn = strs[startIndex++];
        MultiPlayerBtn = strs[startIndex++];

        startIndex = 458;
        MiniMapBtn = strs[startIndex++];
        AwardReportBtn = strs[startIndex++];
        FlyMode = strs[759];
        ArmyMode = strs[760];

        // Rows 461 and 462; VictoryPointName reads row 464.
        startIndex = 461;
        SkillInfoTitle = strs[startIndex++];
        TroopInfoTitle = strs[startIndex++];
        VictoryPointName = strs[464];

        EngageText = strs[762];

        // Rows 764 and 765.
        PlayerTurn = strs[764];
        EnemyTurn = strs[765];

        // Interleaves rows 766 to 769 with PerfectVictoryText, VictoryText and PoorVictoryText, so
        // those three must already be assigned earlier in this method. If this line moved above
        // them, it would join in the previous language's text on a reload, or nothing on the first
        // load, because C# concatenation treats null as empty.
        AwardTips = strs[766] + PerfectVictoryText + strs[767]
            + VictoryText + strs[768] + PoorVictoryText + strs[769];

        // Rows 770 and 771.
        DoTutorialFirst = strs[770];
        DoTutorialFirst2 = strs[771];
    }

	/// <summary>
	/// Formats row 472 with points as {0} on every call. If the row's text refers to a placeholder
	/// beyond {0}, string.Format throws FormatException.
	/// </summary>
	public static string ConfirmSupply(int points)
	{
		return string.Format(strs[472],points);
	}
	
	/// <summary>
	/// The setters below copy a single row each into their field. They must run after strs is
	/// filled, which InitString ensures.
	/// </summary>
	public static void ConfirmYes()
	{
		confirmYes = strs[474];
	}

	public static void ConfirmNo()
	{
		confirmNo = strs[475];
	}
	
	/// <summary>
	/// Rows 477 and 479 are used here, so the rows in between are not read by these setters. Nearby
	/// setters leave gaps of their own in the same way.
	/// </summary>
	public static void SupplySuccess()
	{
		supplySuccess = strs[477];
	}

	public static void SupplyFail()
	{
		supplyFail = strs[479];
	}
	
	public static void ButtonBuy()
	{
		buttonbuy = strs[480];
	}	
	
	public static void ButtonClose()
	{
		buttonclose = strs[481];
	}
	
	public static void ButtonOk()
    {
        buttonok = strs[482];
    }

    public static void ButtonRecharge()
    {
        buttonRecharge = strs[483];
    }
	
	/// <summary>
	/// Row 485 with cost as {0}.
	/// </summary>
	public static string ConfirmEnlarge(int cost)
	{
		return string.Format(strs[485],cost);
	}
	
	public static void CantEnlarge()
    {
        cantenlarge = strs[487];
    }

    public static void EnlargeSuccess()
    {
        enlargeSuccess = strs[489];
    }

    public static void EnlargeFail()
    {
        enlargeFail = strs[491];
    }	
	
	/// <summary>
	/// points fills {0} and name fills {1}. The row's own text decides where each appears in the
	/// sentence.
	/// </summary>
	public static string ConfirmBuyTroop(int points,string name)
	{
		return string.Format(strs[493],points,name);
	}

	/// <summary>
	/// Plain concatenation, not Format: name is appended after the row's text, and any braces in
	/// either are kept as typed.
	/// </summary>
	public static string SuccessBuyTroop(string name)
	{
		return strs[495] + name;
	}

	public static void FailBuyTroop()
	{
		failbuytroop = strs[497];
	}	
	
	/// <summary>
	/// price is {0} and name is {1} in row 499. The Success and Fail variants below append the name
	/// to rows 501 and 503.
	/// </summary>
	public static string ConfirmUpgradeUnit(int price,string name)
	{
		return string.Format(strs[499],price,name);
	}
	
	public static string SuccessUpgradeUnit(string name)
	{
		return strs[501] + name;
	}
	
	public static string FailUpgradeUnit(string name)
	{
		return strs[503] + name;
	}	
	
	public static string ConfirmAssignUnit(string name)
	{
		return string.Format(strs[505],name);
	}
	
	public static string ConfirmBuySkill(string name)
	{
		return string.Format(strs[507],name);
	}

	/// <summary>
	/// gname fills {0} and sname fills {1} in row 509.
	/// </summary>
	public static string SuccessBuySkill(string gname,string sname)
	{
		return string.Format(strs[509],gname,sname);
	}	

	public static void FailBuySkill()
	{
		failbuySkill = strs[511];
	}	

	public static void FailMaxSkill()
	{
		failMaxSkill = strs[513];
	}		

	/// <summary>
	/// Row 515 receives the general's name as {0} and the skill's name as {1}.
	/// </summary>
	public static string FailHasSkill(string gname,string sname)
	{
		return string.Format(strs[515],gname,sname);
	}
	
	public static string ConfirmRemoveSkill(string name)
	{
		return string.Format(strs[517],name);
	}
	
	/// <summary>
	/// price is passed as a string here, unlike ConfirmPurchaseOil, which takes an int. Either way
	/// it fills {0}.
	/// </summary>
	public static string ConfirmPurchaseGold(string price,string name)
	{
		return string.Format(strs[519],price,name);
	}
	
	public static void ConfirmActiveSkillSlot()
	{
		activeskillslot = strs[521];
	}
	
	/// <summary>
	/// cost is {0}, name is {1} and the numeric rank is {2}. Rank is formatted as a plain number.
	/// </summary>
	public static string ConfirmPromote(int cost,string name,int rank)
	{
		return string.Format(strs[523],cost,name,rank);
	}

	public static string CantPromote(string name)
	{
		return string.Format(strs[525],name);
	}
	
	public static string PromoteSuccess(string name,int rank)
	{
		return string.Format(strs[527],name,rank);
	}	

	public static void PromoteFail()
	{
		failpromote = strs[529];
	}	
	
	/// <summary>
	/// Reads row 784, well past the other promotion rows.
	/// </summary>
	public static void PromoteFail2()
	{
		failPromote2 = strs[784];
	}	
	
	/// <summary>
	/// cost, rank and name fill {0}, {1} and {2}. Here rank is text rather than a number.
	/// </summary>
	public static string ConfirmBuyGeneral(int cost,string rank,string name)
	{
		return string.Format(strs[531],cost,rank,name);
	}
	
	public static string ConfirmBuyGeneralWithOil(int cost,string rank,string name)
	{
		return string.Format(strs[533],cost,rank,name);
	}	
	
	public static string SuccessBuyGeneral(string rank,string name)
	{
		return string.Format(strs[535],rank,name);
	}	
	
	public static void FailBuyGeneral()
	{
		failbuygeneral = strs[537];
	}	
	
	public static string ConfirmPurchaseOil(int price,string name)
	{
		return string.Format(strs[539],price,name);
	}
	
	public static void FailExchangeOil()
	{
		failexchangeoil = strs[575];
	}

    /// <summary>
    /// Stores the formatted text in successexchange as well as returning it. The field therefore
    /// holds the message from the latest call and stays null before the first one.
    /// </summary>
    public static string SuccessExchangeOil(int num)
    {
        successexchange = string.Format(strs[790], num);
        return successexchange;
    }

	public static string LevelUpMessage(string name)
	{
		return string.Format(strs[545],name);
	}	
	
	/// <summary>
	/// Picks a type-name row with an if chain over eight types, using odd rows 547 to 561, and
	/// formats row 563 with it. For example, EM_TANK puts row 561's text into {0}.
	/// </summary>
	public static string SkillUpMessage(Unit.TypeID typeid)
	{
		// A type the chain does not list leaves this as string.Empty, and the message is formatted
		// with nothing in the type slot.
		string sTypeName = string.Empty;
		if(typeid == Unit.TypeID.EM_AAGUN)
		{
            sTypeName = strs[547];
        }
        else if (typeid == Unit.TypeID.EM_APC)
        {
            sTypeName = strs[549];
        }
        else if (typeid == Unit.TypeID.EM_BATTLESHIP)
        {
            sTypeName = strs[551];
		}
		else if(typeid == Unit.TypeID.EM_BOMBER)
		{
            sTypeName = strs[553];
		}
		else if(typeid == Unit.TypeID.EM_CANNON)
		{
            sTypeName = strs[555];
		}
		else if(typeid == Unit.TypeID.EM_CARRIER)
		{
            sTypeName = strs[557];
		}
		else if(typeid == Unit.TypeID.EM_INFANTRY)
		{
            sTypeName = strs[559];
        }
        else if (typeid == Unit.TypeID.EM_TANK)
        {
            sTypeName = strs[561];
		}		
		
		return string.Format(strs[563],sTypeName);
	}

    /// <summary>
    /// num is passed first, so in row 793 {0} is the number and {1} is the name, the reverse of the
    /// parameter order.
    /// </summary>
    public static string ConfirmUpgradeTech(string name,int num)
    {
        return string.Format(strs[793], num, name); 
    }

    public static string SuccessUpgradeTech(string name)
    {
        return string.Format(strs[794], name);
    }

    public static string FailUpgradeTech(string name)
    {
        return string.Format(strs[795], name);
    }

	/// <summary>
	/// Rows 569, 571 and 573, each taking the price as {0} and the name as {1} where one is given.
	/// </summary>
	public static string ConfirmRefreshGeneral(int price)
	{
		return string.Format(strs[569],price);
	}

	public static string ConfirmCoolDown(int price,string name)
	{
		return string.Format(strs[571],price,name);
	}

	public static string CoolDownSuccess(string name)
	{
		return string.Format(strs[573],name);
	}	
	
	/// <summary>
	/// Sets notEnoughOil from row 575, the same row FailExchangeOil copies into failexchangeoil.
	/// </summary>
	public static void FailRefreshGeneral()
	{
		notEnoughOil = strs[575];
	}
	               
	#endregion

	#region tutorial
	/// <summary>
	/// The four side-start and deploy messages come from rows 577 to 580. The remaining steps start
	/// at row 800.
	/// </summary>
	public static void InitTutorial()
	{
		TutorialStepMsg.Add("InitAli",strs[577]);
		
		TutorialStepMsg.Add("InitGer",strs[578]);
		
		TutorialStepMsg.Add("InitSov",strs[579]);
		
		TutorialStepMsg.Add("InitCloseDeploy",strs[580]);

        // index goes up once per Add, so the 33 steps from Recruit to EndMessage take rows 800 to
        // 832 in this order. Inserting a step in the middle moves every later step to the next
        // row.
        int index = 800;
        TutorialStepMsg.Add("Recruit",strs[index++]);
		
		TutorialStepMsg.Add("PurchaseGeneral",strs[index++]);
		
		TutorialStepMsg.Add("PurchaseTank",strs[index++]);
		
		TutorialStepMsg.Add("PurGeneralDone",strs[index++]);

        TutorialStepMsg.Add("DeployTank", strs[index++]);

        TutorialStepMsg.Add("DeploySelectTank", strs[index++]);

        TutorialStepMsg.Add("TankDeployed", strs[index++]);

        TutorialStepMsg.Add("CloseDeployTank", strs[index++]);

        TutorialStepMsg.Add("MoveTank", strs[index++]);
		
		TutorialStepMsg.Add("TankAttack",strs[index++]);
		
		TutorialStepMsg.Add("AttackFinish",strs[index++]);
		
		TutorialStepMsg.Add("SelectCannon",strs[index++]);
		
		TutorialStepMsg.Add("CannonAttack",strs[index++]);
		
		TutorialStepMsg.Add("RecruitAirForce",strs[index++]);
		
		TutorialStepMsg.Add("PurAirGeneralDone",strs[index++]);

        TutorialStepMsg.Add("DeployBomber", strs[index++]);

        TutorialStepMsg.Add("DeploySelectBomber", strs[index++]);

        TutorialStepMsg.Add("CloseDeployBomber", strs[index++]);
		
		TutorialStepMsg.Add("Award",strs[index++]);

        TutorialStepMsg.Add("SelectPanzer", strs[index++]);

        TutorialStepMsg.Add("PopInfoStep1", strs[index++]);

        TutorialStepMsg.Add("PopInfoStep2", strs[index++]);

		TutorialStepMsg.Add("RemoveSkill",strs[index++]);
		
		TutorialStepMsg.Add("PurchaseSkill",strs[index++]);
		
		TutorialStepMsg.Add("LastAward",strs[index++]);
		
		TutorialStepMsg.Add("UseSkillAgain",strs[index++]);
		
		TutorialStepMsg.Add("UseSkillNuclear",strs[index++]);
		
		TutorialStepMsg.Add("UseSkillAirBorne",strs[index++]);
		
		TutorialStepMsg.Add("AirBorne",strs[index++]);
		
		TutorialStepMsg.Add("Shield",strs[index++]);
		
		TutorialStepMsg.Add("HowToWin",strs[index++]);
		
		TutorialStepMsg.Add("ShowWarReport",strs[index++]);
		
		TutorialStepMsg.Add("EndMessage",strs[index++]);
		
		// Row 611, read separately from the step rows.
		ConfirmSkipTutorial = strs[611];


	}	
	#endregion
	
	#region unit desc
	/// <summary>
	/// Keys match the prefixes of the *Name fields. Battleship and carrier units, and the second
	/// anti-air unit of each side, get no entry.
	/// </summary>
	public static void InitUnitDesc()
	{
        // Each group restarts index at its own first row, leaving one unread row between groups.
        // For example, the troops use rows 834 to 836 and the tanks restart at 838.
        int index = 834;
        UnitDesc.Add("GTroop1", strs[index++]);
        UnitDesc.Add("GTroop2", strs[index++]);
        UnitDesc.Add("GTroop3", strs[index++]);

        index = 838;
        UnitDesc.Add("GTank1", strs[index++]);
        UnitDesc.Add("GTank2", strs[index++]);
        UnitDesc.Add("GTank3", strs[index++]);
        UnitDesc.Add("GTank4", strs[index++]);
        UnitDesc.Add("GTank5", strs[index++]);

        index = 844;
        UnitDesc.Add("GCannon1", strs[index++]);
		UnitDesc.Add("GCannon2",strs[index++]);
		UnitDesc.Add("GCannon3",strs[index++]);
		
		index = 848;
        UnitDesc.Add("GPanzer1", strs[index++]);
        UnitDesc.Add("GPanzer2", strs[index++]);
		
		// GAAGun1 and the four GBomber keys share one block, rows 851 to 855.
		index = 851;
		UnitDesc.Add("GAAGun1",strs[index++]);
		UnitDesc.Add("GBomber1",strs[index++]);
		UnitDesc.Add("GBomber2",strs[index++]);
		UnitDesc.Add("GBomber3",strs[index++]);
		UnitDesc.Add("GBomber4",strs[index++]);
		
		index = 857;
		UnitDesc.Add("ATroop1",strs[index++]);
		UnitDesc.Add("ATroop2",strs[index++]);
		UnitDesc.Add("ATroop3",strs[index++]);
		
		index = 861;
		UnitDesc.Add("ATank1",strs[index++]);
		UnitDesc.Add("ATank2",strs[index++]);
		UnitDesc.Add("ATank3",strs[index++]);
		UnitDesc.Add("ACannon1",strs[index++]);
		UnitDesc.Add("ACannon2",strs[index++]);
		
		// Rows 867 and 868, then 870 to 874 for the five Allied bombers.
		index = 867;
		UnitDesc.Add("APanzer1",strs[index++]);
		UnitDesc.Add("AAAGun1",strs[index++]);

		index = 870;
		UnitDesc.Add("ABomber1",strs[index++]);
		UnitDesc.Add("ABomber2",strs[index++]);
		UnitDesc.Add("ABomber3",strs[index++]);
		UnitDesc.Add("ABomber4",strs[index++]);
		UnitDesc.Add("ABomber5",strs[index++]);		
		
		index = 876;
		UnitDesc.Add("STroop1",strs[index++]);
		UnitDesc.Add("STroop2",strs[index++]);
		
		index = 879;
		UnitDesc.Add("STank1",strs[index++]);
		UnitDesc.Add("STank2",strs[index++]);
		UnitDesc.Add("STank3",strs[index++]);
		
		index = 883;
		UnitDesc.Add("SCannon1",strs[index++]);
		UnitDesc.Add("SCannon2",strs[index++]);	
		
		index = 886;
		UnitDesc.Add("SPanzer1",strs[index++]);
		UnitDesc.Add("SAAGun1",strs[index++]);

		// The last block, rows 889 to 891.
		index = 889;
		UnitDesc.Add("SBomber1",strs[index++]);
		UnitDesc.Add("SBomber2",strs[index++]);
		UnitDesc.Add("SBomber3",strs[index++]);
	}
	#endregion

	#region camp desc
	/// <summary>
	/// Thirteen keys taken in order from rows 893 to 905, one per Add.
	/// </summary>
	public static void InitCampDesc()
	{
        int index = 893;
        CampaignDesc.Add("Tutorial", strs[index++]);
		
		CampaignDesc.Add("Vulture",strs[index++]);
		
		CampaignDesc.Add("Rhine",strs[index++]);
		
		CampaignDesc.Add("Maginot",strs[index++]);
		
		CampaignDesc.Add("Danzig",strs[index++]);
		
		CampaignDesc.Add("GermanInvasion",strs[index++]);
		
		CampaignDesc.Add("Ardennes",strs[index++]);
		
		CampaignDesc.Add("Sedan",strs[index++]);
		
		CampaignDesc.Add("Finland",strs[index++]);
		
		CampaignDesc.Add("Munich",strs[index++]);
		
		CampaignDesc.Add("Expansion",strs[index++]);
		
		CampaignDesc.Add("TutorialAli",strs[index++]);
		
		CampaignDesc.Add("TutorialSov",strs[index++]);
	}
	#endregion
	
	/// <summary>
	/// Keeps only the column at LanguageIdx from each row it receives. A row with too few columns
	/// is dropped rather than stored, so every fixed index after it in the Init methods refers to
	/// the following row instead.
	/// </summary>
	static private void AnalyseText(int nLine,string[] content)
	{
        // PlayerPrefs is read once per row, so the language must not change while a load is in
        // progress.
        int nLanguage = LanguageIdx;
		if(nLanguage >= content.Length)
		{
			return;
		}
		// Every leading and trailing quote or comma is stripped, including any that belong to the
		// text. The two characters backslash and n then become a real newline, so "Hi\nAll", is
		// stored as Hi, a line break, then All.
		string str = content[nLanguage].Trim(new char[]{'"',','}).Replace("\\n","\n");
        strs.Add(str);
	}		
}
