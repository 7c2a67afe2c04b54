/*
 * Keeps per-slot save data in Unity PlayerPrefs, mostly under keys built from "Profile_", the slot
 * number and a field name, and mirrors the working slot's values in static fields. InitProfile
 * writes defaults for a fresh slot and NewProfile marks it used. LoadProfile, run as a coroutine,
 * reads a used slot back into the statics and then fires the delegate set by SetLoadedDelegate.
 * Most getters and setters build keys from CurrentProfileIndex, so NewProfile or LoadProfile must
 * set it first. Pay points, nation activation, the full-version flag, the ad flag and the player
 * name use keys with no slot number, so every slot shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Profile
{
	/// <summary>
	/// Callback fired at the end of LoadProfile, set through SetLoadedDelegate.
	/// </summary>
	protected static LoadCompleteDelegate loadCompleteDelegate;

	/// <summary>
	/// Slot number used to build the per-slot keys in the current-profile methods; within this
	/// class only NewProfile and LoadProfile change it.
	/// </summary>
	public static int CurrentProfileIndex;				//存档索引
	/// <summary>
	/// In-memory pay points that mirror the shared "PayPoints" key. SetPlayerPayPoints writes the
	/// key only after the slot's tutorial is done, so the field and the key can differ.
	/// </summary>
	public static int PlayerPayPoints;				//充值点
	public static int ProfileGamePoints;				//当前存档战斗点

	//战役
	public static bool InCampaign = false;
	//战役索引号
	public static int CampaignIndex;
	//当前存档阵营
	public static NationID ProfileNation;

	//科技加成等级列表
	public static Dictionary<string, int> TechGradeList;
	public static Dictionary<string, HexArea> AreaList = new Dictionary<string, HexArea>();

	//金钱 倒计时刷新时间间隔
	public static int m_nRefreshTimeByMoney;

	//合成碎片 倒计时刷新时间间隔
	public static int m_nRefreshTimeByFill;

	//教程是否完成
	public static bool TutorialEnd;

	/// <summary>
	/// Saves the generals through GeneralMgr, then writes both point values without the tutorial
	/// check that the setters below apply.
	/// </summary>
	public static void SaveProfile ()
	{
		GeneralMgr.GetIt().Save();
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_GamePoint", ProfileGamePoints);
		PlayerPrefs.SetInt("PayPoints", PlayerPayPoints);
	}

	//存储地图上敌机离开时间
	public static void SaveDiscreteRefreshTime (int times)
	{
		string refreshkey = "Profile_" + CurrentProfileIndex + "_DiscreteRefreshTimes";
		PlayerPrefs.SetInt(refreshkey, times);
	}

	//获取敌机离开地图的时间记录
	public static int GetDiscreteRefreshTimes ()
	{
		string refreshkey = "Profile_" + CurrentProfileIndex + "_DiscreteRefreshTimes";
		return PlayerPrefs.GetInt(refreshkey);
	}

	/// <summary>
	/// The field always changes, but the shared key changes only once isTutorialOnce is true. An
	/// earlier change is overwritten by the stored value at the next NewProfile or LoadProfile,
	/// unless SaveProfile or ForceSavePayPoint writes it first.
	/// </summary>
	public static void SetPlayerPayPoints (int num)
	{
		PlayerPayPoints = num;
		if (isTutorialOnce())
		{
			PlayerPrefs.SetInt("PayPoints", num);
		}
	}

	/// <summary>
	/// Writes under the given slot, but the tutorial check still reads the flag of
	/// CurrentProfileIndex.
	/// </summary>
	public static void SetPlayerGamePoints (int index, int num)
	{
		ProfileGamePoints = num;
		if (isTutorialOnce())
		{
			PlayerPrefs.SetInt("Profile_" + index + "_GamePoint", num);
		}
	}

	public static void SetPlayerGamePoints (int num)
	{
		ProfileGamePoints = num;
		if (isTutorialOnce())
			PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_GamePoint", num);
	}

	/// <summary>
	/// PlayerPrefs returns 0 for a missing key, so a slot that never went through NewProfile reads
	/// as unused.
	/// </summary>
	public static bool IsProfileUsed (int profileNO)
	{
		return PlayerPrefs.GetInt("Profile_" + profileNO + "_Used") == 1;
	}

	/// <summary>
	/// Writes -1 so that IsNationSelected reports no choice yet, and sets the slot index before
	/// ReleaseGeneral. Pay points are reloaded from the shared key, not reset.
	/// </summary>
	public static void NewProfile (int profileNO)
	{
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Used", 1);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_SelectNation", -1);
		CurrentProfileIndex = profileNO;
		GeneralMgr.GetIt().ReleaseGeneral();
		ProfileGamePoints = 0;
		PlayerPayPoints = PlayerPrefs.GetInt("PayPoints");
	}

	/// <summary>
	/// Only -1 counts as unselected. A missing key reads as 0 and counts as selected, which is why
	/// callers check IsProfileUsed first.
	/// </summary>
	public static bool IsNationSelected (int profileNO)
	{
		return PlayerPrefs.GetInt("Profile_" + profileNO + "_SelectNation") != -1;
	}

	/// <summary>
	/// Casts the stored int with no range check.
	/// </summary>
	public static NationID GetNation (int profileNO)
	{
		return (NationID)PlayerPrefs.GetInt("Profile_" + profileNO + "_SelectNation");
	}

	public static NationID GetNation ()
	{
		Debug.Log("Get Nation = " + PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_SelectNation"));
		return (NationID)PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_SelectNation");
	}

	public static void NationSelect (NationID nation)
	{
		Debug.Log("NationSelect = " + nation);
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_SelectNation", (int)nation);
	}

	/// <summary>
	/// The key holds only the nation name, e.g. Profile_EM_GER, so activation is shared by all
	/// slots.
	/// </summary>
	public static void NationActive (NationID nation, bool flag)
	{
		if (flag)
		{
			PlayerPrefs.SetInt("Profile_" + nation.ToString(), 1);
		}
		else
		{
			PlayerPrefs.SetInt("Profile_" + nation.ToString(), 0);
		}
	}

	//阵营是IsActive？
	public static bool isNationActive (NationID nation)
	{
		return PlayerPrefs.GetInt("Profile_" + nation.ToString()) == 1;
	}

	public static bool IsCampaignSelected ()
	{
		return PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_InCampaign") == 1;
	}

	/// <summary>
	/// Keeps the InCampaign field and the stored flag in step; IsCampaignSelected reads only the
	/// stored flag.
	/// </summary>
	public static void CampaignSelected (bool flag)
	{
		InCampaign = flag;
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_InCampaign", flag ? 1 : 0);
	}

	public static int GetCampaign (int profileNO)
	{
		return PlayerPrefs.GetInt("Profile_" + profileNO + "_CampaignIndex");
	}

	/// <summary>
	/// Updates both the stored index and the CampaignIndex field, which SetCampaignRank reads.
	/// </summary>
	public static void SetCampaign (int index)
	{
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_CampaignIndex", index);
		CampaignIndex = index;
	}

	public static int GetCampaign ()
	{
		return GetCampaign(CurrentProfileIndex);
	}

	/// <summary>
	/// A campaign that was never ranked reads as 0 because its key is missing.
	/// </summary>
	public static int GetCampaignRank (int index)
	{
		return PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_Campaign_" + index + "_Rank");
	}

	public static bool IsCampaignLock (int index)
	{
		return PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_Campaign_" + index + "_Lock") == 1;
	}

	public static void SetCampaignLock (int index, bool flag)
	{
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_Campaign_" + index + "_Lock", flag ? 1 : 0);
	}

	/// <summary>
	/// Joins "_Tech" and uid with no separator, e.g. uid "7" in slot 2 gives
	/// Profile_2_Tech7_Enable.
	/// </summary>
	public static void SetTechEnable (string uid)
	{
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_Tech" + uid + "_Enable", 1);
	}

	public static bool GetTechEnable (string uid)
	{
		return PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_Tech" + uid + "_Enable") == 1;
	}

	/// <summary>
	/// Must run through StartCoroutine. Outside a campaign it finishes in its first step. In a
	/// campaign it loads the hex areas and then waits one fixed update before it continues.
	/// general_num is only logged, and every load replaces TechGradeList with a new empty
	/// dictionary.
	/// </summary>
	public static IEnumerator LoadProfile (int profileNO)
	{
		CurrentProfileIndex = profileNO;

		GeneralMgr.GetIt().Load();
		int general_num = PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_GeneralNum");
		Debug.LogWarning("Profile General num = " + general_num);

		ProfileGamePoints = PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_GamePoint");
		PlayerPayPoints = PlayerPrefs.GetInt("PayPoints");

		int incampaign = PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_InCampaign");

		InCampaign = incampaign == 1;

		if (InCampaign)
		{
			CampaignIndex = PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_CampaignIndex");
			//加载最后一次记录的area信息
			HexAreaManager.GetIt().Load();
			// The rest of the load, the completion delegate included, runs after this pause.
			yield return new WaitForFixedUpdate();
		}
		ProfileNation = (NationID)PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "_Nation");
		TechGradeList = new Dictionary<string, int>();

		// The delegate is kept after it fires; each caller sets its own (or null) before loading.
		if (loadCompleteDelegate != null)
			loadCompleteDelegate();
	}

	public static void SetLoadedDelegate (LoadCompleteDelegate del)
	{
		loadCompleteDelegate = del;
	}

	//存档信息加载完成
	public static void InitProfile (int profileNO)
	{
		////判讀當前存檔是否已初始化完成, 否予以初始化
		bool isInited = PlayerPrefs.GetInt("Profile_" + profileNO + "Initialed") == 1;

		// A slot whose Initialed flag is 1 keeps all its data, and nothing below runs.
		if (isInited == true)
		{
			return;
		}

		//----------------- 所有的存档必须执行 ---------------

		//↓↓↓↓--------刷新存档信息 Used SelectNation--------↓↓↓------------
		NewProfile(profileNO);
		// This writes only if the current slot's tutorial flag is already 1. The flag is reset
		// further down, so the unconditional write below makes the zero stick in either case.
		SetPlayerGamePoints(profileNO, 0);

		//↓↓↓↓--------刷新--------↓↓↓------------

		PlayerPrefs.SetInt("Profile_" + profileNO + "_GamePoint", 0);


		//↓↓↓↓--------刷新关卡信息--------↓↓↓------------

		//德国

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTroop1", 0);
		// Every German tech key starts at 0; the number of levels differs by unit type and by
		// nation.
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTroop2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTroop3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTank1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTank2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTank3", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTank4", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGTank5", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGCannon1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGCannon2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGCannon3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGPanzer1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGPanzer2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBomber1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBomber2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBomber3", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBomber4", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGAAGun1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGAAGun2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBattleShip1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBattleShip2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGBattleShip3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGAirCarrier1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechGAirCarrier2", 0);

		//苏韩

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSTroop1", 0);
		// Soviet tech keys, reset the same way with fewer levels per type.
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSTroop2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSTank1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSTank2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSTank3", 0);


		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSCannon1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSCannon2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSPanzer1", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBomber1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBomber2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBomber3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSAAGun1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSAAGun2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBattleShip1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBattleShip2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSBattleShip3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechSAirCarrier1", 0);


		//盟军

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATroop1", 0);
		// Allied tech keys, reset the same way.
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATroop2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATroop3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATank1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATank2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechATank3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechACannon1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechACannon2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechAPanzer1", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABomber1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABomber2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABomber3", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABomber4", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABomber5", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechAAAGun1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechAAAGun2", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABattleShip1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABattleShip2", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechABattleShip3", 0);

		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechAAirCarrier1", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_TechAAirCarrier2", 0);

		//兵种科技
		UnitMgr.InitUnitData();


		//↓↓↓↓--------刷新--------↓↓↓------------

		PlayerPrefs.SetInt("Profile_" + profileNO + "TutorialOnce", 0);


		//↓↓↓↓--------刷新--------↓↓↓------------

		PlayerPrefs.SetInt("Profile_" + profileNO + "_CampaignIndex", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_0_AreaNum", 0);

		// Walks the enum from EM_GER to EM_ALI inclusive. Any other value in that range gets num 0
		// and so no lock writes.
		for (NationID nation = NationID.EM_GER; nation <= NationID.EM_ALI; nation++)
		{
			int num = 0;
			switch (nation)
			{
			case NationID.EM_GER:
				num = CampaignSelect.GermanyCampaignName.Length;
				break;
			case NationID.EM_SUV:
				num = CampaignSelect.SovCampaignName.Length;
				break;
			case NationID.EM_ALI:
				num = CampaignSelect.AliCampaignName.Length;
				break;
			default:
				break;
			}
			for (int m = 0; m < num; m++)
			{
				// Only each nation's first campaign stays open. With three names, m=0 is unlocked
				// and m=1 and m=2 are locked.
				bool locked = m != 0;
				// Germany's first campaign, 1001, stays unlocked; 1002 onward are locked.
				int campaignId = CampaignInfo.GetCampaignId(nation, m);
				// SetCampaignLock writes under CurrentProfileIndex, which NewProfile set to
				// profileNO above. Running this loop before NewProfile would write the locks into
				// another slot.
				SetCampaignLock(campaignId, locked);
			}
		}

		// Only the ranks for campaign indexes 0 to 5 are reset.
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_0_Rank", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_1_Rank", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_2_Rank", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_3_Rank", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_4_Rank", 0);
		PlayerPrefs.SetInt("Profile_" + profileNO + "_Campaign_5_Rank", 0);

		// PlayerName has no slot number, so starting any new slot clears the shared name.
		PlayerPrefs.SetString("PlayerName", string.Empty);

		//设置判断无特殊情况离开地图的刷新逻辑为假
		PlayerPrefs.SetInt("Profile_" + profileNO + "_DiscreteRefreshTimes", 11);
	}

	/// <summary>
	/// Keeps the best rank only. With 2 stored, a rank of 3 is written, while 1 or 2 leaves the 2.
	/// The key uses the CampaignIndex field, so SetCampaign or LoadProfile must have set it first.
	/// </summary>
	public static void SetCampaignRank (int rank)
	{
		int lastRank = GetCampaignRank(CampaignIndex);
		if (rank > lastRank)
		{
			Debug.LogWarning("Save Campaign Rank = " + rank);
			PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "_Campaign_" + CampaignIndex + "_Rank", rank);
		}
	}

	/// <summary>
	/// 新手教程只做一次标记 标记为1
	/// </summary>
	public static void TutorialOnce ()
	{
		TutorialEnd = true;
		// No underscore before TutorialOnce, the same key that InitProfile resets and
		// isTutorialOnce reads.
		PlayerPrefs.SetInt("Profile_" + CurrentProfileIndex + "TutorialOnce", 1);
	}

	/// <summary>
	/// Gates the writes made by SetPlayerPayPoints and both SetPlayerGamePoints overloads.
	/// </summary>
	public static bool isTutorialOnce ()
	{
		return PlayerPrefs.GetInt("Profile_" + CurrentProfileIndex + "TutorialOnce") == 1;
	}

	public static bool GermanTutorialFinish ()
	{
		// Reads slot 1's flag whatever the current slot is.
		return PlayerPrefs.GetInt("Profile_1TutorialOnce") == 1;
	}

	public static void SaveSkillAgainCD (int num)
	{
		// Cooldown keys use "Profile" with no underscore, e.g. Profile2SkillAgainCD. They are
		// separate from the "Profile_" keys, and InitProfile does not reset them.
		PlayerPrefs.SetInt("Profile" + CurrentProfileIndex + "SkillAgainCD", num);
	}

	public static void SaveSkillNuClearCD (int num)
	{
		PlayerPrefs.SetInt("Profile" + CurrentProfileIndex + "SkillNuClearCD", num);
	}

	public static void SaveSkillOnBoardCD (int num)
	{
		PlayerPrefs.SetInt("Profile" + CurrentProfileIndex + "SkillOnBoardCD", num);
	}

	public static void SaveSkillShieldCD (int num)
	{
		PlayerPrefs.SetInt("Profile" + CurrentProfileIndex + "SkillShieldCD", num);
	}

	public static int LoadSkillAgainCD ()
	{
		return PlayerPrefs.GetInt("Profile" + CurrentProfileIndex + "SkillAgainCD");
	}

	public static int LoadSkillNuClearCD ()
	{
		return PlayerPrefs.GetInt("Profile" + CurrentProfileIndex + "SkillNuClearCD");
	}

	public static int LoadSkillOnBoardCD ()
	{
		return PlayerPrefs.GetInt("Profile" + CurrentProfileIndex + "SkillOnBoardCD");
	}

	public static int LoadSkillShieldCD ()
	{
		return PlayerPrefs.GetInt("Profile" + CurrentProfileIndex + "SkillShieldCD");
	}

	public static bool FullVersionActived ()
	{
		return PlayerPrefs.GetInt("RegisterGame", 0) == 1;
	}

	public static void MarkFullVersion ()
	{
		PlayerPrefs.SetInt("RegisterGame", 1);
	}

	//属性 充值点
	public static int PayPoint
	{
		// Reads the stored value, which can differ from PlayerPayPoints until the tutorial is
		// done.
		get 
		{
			return PlayerPrefs.GetInt("PayPoints");
		}
	}

	/// <summary>
	/// Writes the key and leaves PlayerPayPoints unchanged.
	/// </summary>
	public static void ForceSavePayPoint (int nValue)
	{
		PlayerPrefs.SetInt("PayPoints", nValue);
	}

	/// <summary>
	/// Shared by all slots, like the RegisterGame flag.
	/// </summary>
	public static bool BoughtAD
	{
		get 
		{
			return PlayerPrefs.GetInt("BoughtAD", 0) == 1;
		}
		set 
		{
			PlayerPrefs.SetInt("BoughtAD", value ? 1 : 0);
		}
	}
}
