/*
 * Keeps a static registry of General objects keyed by their string instance id, saves and loads it
 * per profile through PlayerPrefs, and rolls random recruitable generals for three nations. Init
 * must run first: it creates the manager that GetIt returns and fills the RandomRatio table that
 * every roll reads. Load rebuilds the registry from the keys that Save and SaveNewGeneral write.
 * GeneratorGeneralObject then deploys units for the eligible generals. The generators share the
 * counters RefreshTimes and RefreshGeneral, which decide the chances of higher stats, more skills
 * and a special general.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GeneralMgr
{
	/// <summary>
	/// Keys of RandomRatio. Each value names one roll whose threshold and probability Init sets.
	/// </summary>
	enum RandomTimes
	{
		EM_SKILL_ONE = 0,
		EM_SKILL_TWO, 
		EM_SKILL_THREE,
		EM_ATTACK,
		EM_ATTACK_NORMAL,
		EM_DEFENCE,
		EM_DEFENCE_NORMAL,
		EM_SP_GENERAL_CONTINUE,
		EM_SP_GENERAL_DISCRETE,
	};

	/// <summary>
	/// times is a threshold that a counter must strictly exceed before the roll counts; ratio is
	/// compared with a uniform 0..1 roll using &lt;, so 0.3 gives about a 30% chance.
	/// </summary>
	struct RndRatio
	{
		public RndRatio(int t, float r)
		{
			times = t;
			ratio = r;
		}
		public int times;
		public float ratio;
	};

	public GeneralMgr()
	{
	}

	private static GeneralMgr sm_mgr;

	/// <summary>
	/// Maps each key of InstPool to the same id parsed as an int. AddGeneral checks it for
	/// duplicates and GetId probes it for a free id, so it must stay in step with InstPool.
	/// </summary>
	private static Dictionary<String, int> InstKeys = new Dictionary<string, int>();
	private static Dictionary<String, General> InstPool = new Dictionary<string, General>();
	private static Dictionary<string, General> NpcPool = new Dictionary<string, General>();

	/// <summary>
	/// Base of the id range; GetId adds the profile index times 10000, so profile 2 starts probing
	/// at 21000.
	/// </summary>
	private static int GeneralInitID = 1000;
	
	public static string[] GerNpcAvatarImg = new string[]{
		"img_German_NPC1",
		"img_German_NPC2",
		"img_German_NPC3",
		"img_Rommel",
		"img_Guderian",
		"img_Model",
		"img_Manstein"
	};
	public static string[] AliNpcAvatarImg = new string[]{
		"img_ali_NPC1",
		"img_ali_NPC2",
		"img_Eisenhower",
		"img_DeGaulle",
		"img_Montgomery",
		"img_Mountbatten"
	};
	public static string[] SovNpcAvatarImg = new string[]{
		"img_Zhukov",
		"img_suv_3",
		"img_Vasilevsky",
		"img_Rokossovsky",
		"img_Malinovsky",
		"img_suv_NPC1",
		"img_suv_NPC2"
	};

	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so a normal attack is 40..49 and a
	/// boosted one 50..59; defence is 25..39 normally and 40..54 when boosted.
	/// </summary>
	public int StdAttack	{	get{ return 50; }	}
	public int StdDefence	{	get{ return 40; }	}
	public int MinAttack	{	get{ return 40; }	}
	public int MinDefence	{	get{ return 25; }	}
	public int MaxAttack	{	get{ return 60; }	}
	public int MaxDefence	{	get{ return 55; }	}
	
	private General m_curSelGeneral = null;  // 召唤领主选中的领主
	public General CurSelectGeneral {
		get {
			return m_curSelGeneral;
		}
		set {
			m_curSelGeneral = value;
		}
	}
	
	/// <summary>
	/// Generals offered for coin, one dictionary per nation, keyed by slot. RemoveGeneral refills a
	/// slot, and each generator seeds the RNG with its nation's Count.
	/// </summary>
	public Dictionary<int,General> GeneralByCoinGer = new Dictionary<int, General>();
	public Dictionary<int,General> GeneralByCoinSuv = new Dictionary<int, General>();
	public Dictionary<int,General> GeneralByCoinAli = new Dictionary<int, General>();

	/// <summary>
	/// Empty until Init runs, so any roll before then throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<RandomTimes, RndRatio> RandomRatio = new Dictionary<RandomTimes, RndRatio>();

	public static void Init()
	{
		sm_mgr = new GeneralMgr();

		// Clearing first lets Init be called again without Add throwing on duplicate keys.
		RandomRatio.Clear();
		RandomRatio.Add(RandomTimes.EM_SKILL_ONE, new RndRatio(5, 1.0f));
		RandomRatio.Add(RandomTimes.EM_SKILL_TWO, new RndRatio(7, 0.3f));
		RandomRatio.Add(RandomTimes.EM_SKILL_THREE, new RndRatio(15, 0.5f));
		RandomRatio.Add(RandomTimes.EM_ATTACK, new RndRatio(15, 0.65f));
		RandomRatio.Add(RandomTimes.EM_ATTACK_NORMAL, new RndRatio(0, 0.3f));
		RandomRatio.Add(RandomTimes.EM_DEFENCE, new RndRatio(15, 0.65f));
		RandomRatio.Add(RandomTimes.EM_DEFENCE_NORMAL, new RndRatio(0, 0.3f));
		// A special general can come from the continuous counter once RefreshGeneral exceeds 70,
		// with a 50% chance; EngageProgress shows progress toward that same 70.
		RandomRatio.Add(RandomTimes.EM_SP_GENERAL_CONTINUE, new RndRatio(70, 0.5f));
		RandomRatio.Add(RandomTimes.EM_SP_GENERAL_DISCRETE, new RndRatio(10, 0.2f));
	}

	public static GeneralMgr GetIt()
	{
		return sm_mgr;
	}

	public static void Release()
	{
	}

	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public General FindGeneral(string inst)
	{
		if (InstPool.ContainsKey(inst))
			return InstPool[inst];

		return null;
	}

	public void AddGeneral(string inst, General general)
	{
		if (InstKeys.ContainsKey(inst))	// 有相同的InstId，不创建
		{
			return;
		}

		// inst must be decimal integer text, otherwise Convert.ToInt32 throws before either map
		// changes.
		InstKeys.Add(inst, Convert.ToInt32(inst));
		InstPool.Add(inst, general);
	}

	/// <summary>
	/// Removes the id from both maps; an id that is not registered is a no-op.
	/// </summary>
	public void DeleteGeneral(General general)
	{
		if (InstKeys.ContainsKey(general.InstId)) {
			InstKeys.Remove(general.InstId);
		}
		if (InstPool.ContainsKey(general.InstId)) {
			InstPool.Remove(general.InstId);
		}
	}

	/// <summary>
	/// Probes upward from the profile's base id until it finds a string not in InstKeys. The id is
	/// not reserved, so the caller must AddGeneral it before asking again, or the same id comes
	/// back.
	/// </summary>
	public int GetId()
	{
		int id = GeneralInitID + (Profile.CurrentProfileIndex)*10000;
		while (InstKeys.ContainsKey(id.ToString()))
		{
			id++;
		}
		return id;
	}

	/// <summary>
	/// Writes slots numbered 1..Count in dictionary enumeration order, then the count, and lets
	/// each General store its own data. Older slots above the new count stay in PlayerPrefs, but
	/// Load reads only up to GeneralNum.
	/// </summary>
	public void Save()
	{
		Debug.Log("Save General num = " + InstPool.Count+"Profile Index = " + Profile.CurrentProfileIndex);
		int count = 0;
		foreach (KeyValuePair<string, General> item in InstPool)
		{
			count++;
			PlayerPrefs.SetString("Profile_"+Profile.CurrentProfileIndex+"_General_"+count.ToString(), item.Key);
			Debug.LogWarning("Save general index = " + count + " id = " + item.Key);
			item.Value.Save();
		}

		PlayerPrefs.SetInt("Profile_"+Profile.CurrentProfileIndex+"_GeneralNum", InstPool.Count);
	}
	
	/// <summary>
	/// Appends one slot after the stored count without rewriting the others. For example, a stored
	/// count of 3 writes slot 4 and sets the count to 4. Nothing is written unless
	/// Profile.isTutorialOnce() returns true.
	/// </summary>
	public void SaveNewGeneral(General g)
	{
		if (!Profile.isTutorialOnce()) return;

		int count = PlayerPrefs.GetInt("Profile_"+Profile.CurrentProfileIndex+"_GeneralNum");
		count ++;
		Debug.LogWarning("Save new general index = " + count + " id = " + g.InstId);
		PlayerPrefs.SetString("Profile_"+Profile.CurrentProfileIndex+"_General_"+count.ToString(), g.InstId);
		PlayerPrefs.SetInt("Profile_"+Profile.CurrentProfileIndex+"_GeneralNum", count);
		g.Save();
	}

	public void Load()
	{
		// Clearing first keeps generals from a previously loaded profile out of the registry.
		InstPool.Clear();
		InstKeys.Clear();

		int generalNum = PlayerPrefs.GetInt("Profile_"+Profile.CurrentProfileIndex+"_GeneralNum");
		for (int i = 1; i <= generalNum; ++i)
		{
			string inst = PlayerPrefs.GetString("Profile_"+Profile.CurrentProfileIndex+"_General_" + i.ToString());
			Debug.Log("Load General index = " + i + " id = " + inst);

			General g = new General();
			General.Load(inst, ref g);
			// A slot repeating an earlier id is still loaded by General.Load, but AddGeneral drops
			// it.
			AddGeneral(inst, g);
			// Adds 0.1/generalNum for each slot, a total of 0.1.
			LoadingBar.process += 0.1f/generalNum;
		}
	}

	/// <summary>
	/// Coroutine that deploys a unit for each general that has a Troop, is deployed and is not
	/// airborne. It waits one fixed update after each unit. The dictionary enumerator is held
	/// across yields, so InstPool must not change until the coroutine finishes.
	/// </summary>
	public IEnumerator GeneratorGeneralObject()
	{
		foreach (KeyValuePair<string, General> iter in InstPool)
		{
			if (iter.Value.Troop == string.Empty)
				continue;
			
			// 不上场不生成对象
			if (!iter.Value.Deploy)
				continue;

			if (iter.Value.isAirBorne)
				continue;

			UnitBase punit = UnitManager.GetIt().Deploy(iter.Value);
			punit.UpdateAreaInfo();
			LoadingBar.process += 0.006f;
			yield return new WaitForFixedUpdate(); 
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so changes by callers change the registry.
	/// </summary>
	public Dictionary<String, General> GetGeneralList()
	{
		return InstPool;
	}
	public List<General> GetDeployGeneralList(PlayerIDType playerID)
	{
		List<General> ret = new List<General>();
		foreach (KeyValuePair<String, General> iter in InstPool)
		{
			if (iter.Value.player != playerID)
				continue;
			if (iter.Value.Deploy)
			{
				ret.Add(iter.Value);
			}
		}
		return ret;
	}

	/// <summary>
	/// Integer average Level of the local player's non-AI generals; levels 3, 4 and 6 give 13/3 =
	/// 4, and no such generals give 0.
	/// </summary>
	public int GetPlayerRankLevel()
	{
		int retlevel = 0;
		int nums = 0;
		PlayerIDType local = PlayerManager.GetIt().GetLocalPlayer();
		foreach (KeyValuePair<String, General> iter in InstPool)
		{
			if (iter.Value.player != local)
				continue;
			if (iter.Value.AIControl)
				continue;

			retlevel += iter.Value.Level;
			nums++;
		}
		if (nums != 0)
			return retlevel/nums;

		return 0;
	}

	/// <summary>
	/// Seeds Unity's global RNG from the offer count, the current minute and the frame count, so
	/// two calls in the same frame with the same count repeat their rolls. One roll decides a
	/// special general: if RefreshGeneral is over 70 the chance is 50%, otherwise it is 20% once
	/// the stored discrete count exceeds 10.
	/// </summary>
	public General GenerateGermanyGeneral()
	{
		Random.seed = GeneralByCoinGer.Count + System.DateTime.Now.Minute + Time.frameCount;
		int discreteTimes = Profile.GetDiscreteRefreshTimes();
		bool special = false;
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		Debug.Log("Discrete times = "+  discreteTimes + "Rnd = " + roll);
		if (RefreshGeneral > RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].ratio)
				special = true;
		}
		else
		{
			if (discreteTimes > RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].ratio)
				{
					special = true;
				}
			}
		}

		General g = null;
		if (special)
		{
			List<General> specialList = new List<General>();
			// The candidates are GeneralByMoney entries whose country equals Profile.GetNation().
			// Picking one resets RefreshGeneral and the stored discrete count to 0.
			foreach (General item in General.GeneralByMoney.Values)
			{
				if (item.country == Profile.GetNation())
				{
					specialList.Add(item);
					RefreshGeneral = 0;
				}
			}
			g = specialList[Random.Range(0,specialList.Count)];
			Profile.SaveDiscreteRefreshTime(0);
		}
		else
		{
			int name = Random.Range(0, StringTable.GerGeneralName.Length);
			// Each stat roll gets its own copy of RefreshTimes and may subtract its threshold; the
			// copies are then averaged. With RefreshTimes 20, a boosted attack gives 5, an
			// unboosted defence 20 and three skills 5, so the new value is 30/3 = 10.
			int atkTimes = RefreshTimes;
			int defTimes = RefreshTimes;
			int skillTimes = RefreshTimes;
			int atk = RandomAttack(ref atkTimes);
			int def = RandomDefence(ref defTimes);
			int[] skill = RandomSkill(ref skillTimes);
			RefreshTimes = (atkTimes + defTimes + skillTimes) / 3;
			// Draws one of the flags 1<<0..1<<7. A battleship or carrier is redrawn from
			// 1<<0..1<<3.
			Unit.TypeID tid = (Unit.TypeID)(1 << Random.RandomRange(0,8));
			if (tid == Unit.TypeID.EM_BATTLESHIP || tid == Unit.TypeID.EM_CARRIER)
			{
				tid = (Unit.TypeID)(1 << Random.RandomRange(0,4));
			}

			int img = Random.Range(0, GeneralMgr.GerNpcAvatarImg.Length);

			// Builds the general from the rolled name index and name, General.MinHp, the rolled
			// skills and stats, NationID.EM_GER, the unit type and a random German avatar.
			g = new General(name, StringTable.GerGeneralName[name], 
			                General.MinHp, skill, 0, 1000,
			                atk, def, NationID.EM_GER, tid, string.Empty, false,
			                GerNpcAvatarImg[img]);
		}
		return g;
	}

	/// <summary>
	/// Same algorithm as GenerateGermanyGeneral, but seeded from GeneralByCoinAli and using the
	/// Allied names, avatars and NationID.EM_ALI.
	/// </summary>
	public General GenerateAliGeneral()
	{
		Random.seed = GeneralByCoinAli.Count + System.DateTime.Now.Minute + Time.frameCount;
		int discreteTimes = Profile.GetDiscreteRefreshTimes();
		bool special = false;
		
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		if (RefreshGeneral > RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].ratio)
				special = true;
		}
		else
		{
			if (discreteTimes > RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].ratio)
				{
					special = true;
				}
			}
		}
		
		General g = null;
		if (special)
		{
			List<General> specialList = new List<General>();
			foreach (General item in General.GeneralByMoney.Values)
			{
				if (item.country == Profile.GetNation())
				{
					specialList.Add(item);
					RefreshGeneral = 0;
				}
			}
			g = specialList[Random.Range(0,specialList.Count)];
			Profile.SaveDiscreteRefreshTime(0);
		}
		else
		{
			int name = Random.Range(0, StringTable.AliGeneralName.Length);
			int atkTimes = RefreshTimes;
			int defTimes = RefreshTimes;
			int skillTimes = RefreshTimes;
			int atk = RandomAttack(ref atkTimes);
			int def = RandomDefence(ref defTimes);
			int[] skill = RandomSkill(ref skillTimes);
			RefreshTimes = (atkTimes + defTimes + skillTimes) / 3;
			Unit.TypeID tid = (Unit.TypeID)(1 << Random.RandomRange(0,8));
			if (tid == Unit.TypeID.EM_BATTLESHIP || tid == Unit.TypeID.EM_CARRIER)
			{
				tid = (Unit.TypeID)(1 << Random.RandomRange(0,4));
			}

			int img = Random.Range(0, GeneralMgr.AliNpcAvatarImg.Length);

			g = new General(name, StringTable.AliGeneralName[name], 
			                General.MinHp, skill, 0, 1000,
			                atk, def, NationID.EM_ALI, tid, string.Empty, false,
			                AliNpcAvatarImg[img]);
		}
		return g;
	}

	/// <summary>
	/// Same algorithm as GenerateGermanyGeneral, but seeded from GeneralByCoinSuv, using the Soviet
	/// names, avatars and NationID.EM_SUV, and logging the chosen unit type.
	/// </summary>
	public General GenerateSovietGeneral()
	{
		Random.seed = GeneralByCoinSuv.Count + System.DateTime.Now.Minute + Time.frameCount;
		int discreteTimes = Profile.GetDiscreteRefreshTimes();
		bool special = false;
		
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		if (RefreshGeneral > RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].ratio)
				special = true;
		}
		else
		{
			if (discreteTimes > RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_SP_GENERAL_DISCRETE].ratio)
				{
					special = true;
				}
			}
		}
		
		General g = null;
		if (special)
		{
			List<General> specialList = new List<General>();
			foreach (General item in General.GeneralByMoney.Values)
			{
				if (item.country == Profile.GetNation())
				{
					specialList.Add(item);
					RefreshGeneral = 0;
				}
			}
			g = specialList[Random.Range(0,specialList.Count)];
			Profile.SaveDiscreteRefreshTime(0);
		}
		else
		{
			int name = Random.Range(0, StringTable.SuvGeneralName.Length);
			int atkTimes = RefreshTimes;
			int defTimes = RefreshTimes;
			int skillTimes = RefreshTimes;
			int atk = RandomAttack(ref atkTimes);
			int def = RandomDefence(ref defTimes);
			int[] skill = RandomSkill(ref skillTimes);
			RefreshTimes = (atkTimes + defTimes + skillTimes) / 3;

			Unit.TypeID tid = (Unit.TypeID)(1 << Random.RandomRange(0,8));
			if (tid == Unit.TypeID.EM_BATTLESHIP || tid == Unit.TypeID.EM_CARRIER)
			{
				tid = (Unit.TypeID)(1 << Random.RandomRange(0,4));
			}
			Debug.Log(tid.ToString());
			int img = Random.Range(0, GeneralMgr.SovNpcAvatarImg.Length);

			g = new General(name, StringTable.SuvGeneralName[name], 
			                General.MinHp, skill, 0, 1000,
			                atk, def, NationID.EM_SUV, tid, string.Empty, false,
			                SovNpcAvatarImg[img]);
		}
		return g;
	}

	/// <summary>
	/// Draws the roll and a normal attack first. If times is over 15 the boost chance is 65% and
	/// the boost subtracts 15. Otherwise, if times is over 0, the chance is 30% and subtracts 0.
	/// For example, times 20 with roll 0.5 boosts and leaves 5, and times 0 never boosts.
	/// </summary>
	public int RandomAttack(ref int times)
	{
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		int attack = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().MinAttack,
		                                            GeneralMgr.GetIt().StdAttack);                          
		if (times > RandomRatio[RandomTimes.EM_ATTACK].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_ATTACK].ratio)
			{
				attack = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().StdAttack,
				                                        GeneralMgr.GetIt().MaxAttack);
				times = times -RandomRatio[RandomTimes.EM_ATTACK].times;
			}
		}
		else
		{
			if (times > RandomRatio[RandomTimes.EM_ATTACK_NORMAL].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_ATTACK_NORMAL].ratio)
				{
					attack = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().StdAttack,
					                                        GeneralMgr.GetIt().MaxAttack);
					times = times - RandomRatio[RandomTimes.EM_ATTACK_NORMAL].times;
				}
			}
		}
		return attack;
	}
	/// <summary>
	/// Mirrors RandomAttack with the defence bounds; the thresholds and chances are the same.
	/// </summary>
	public int RandomDefence(ref int times)
	{
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		int defence = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().MinDefence,
		                                             GeneralMgr.GetIt().StdDefence);
		if (times > RandomRatio[RandomTimes.EM_DEFENCE].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_DEFENCE].ratio)
			{
				defence = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().StdDefence,
				                                         GeneralMgr.GetIt().MaxDefence);
				times = times -RandomRatio[RandomTimes.EM_DEFENCE].times;
			}
		}
		else
		{
			if (times > RandomRatio[RandomTimes.EM_DEFENCE_NORMAL].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_DEFENCE_NORMAL].ratio)
				{
					defence = UnityEngine.Random.RandomRange(GeneralMgr.GetIt().StdDefence,
					                                         GeneralMgr.GetIt().MaxDefence);
					times = times -RandomRatio[RandomTimes.EM_DEFENCE_NORMAL].times;
				}
			}
		}
		return defence;
	}
	/// <summary>
	/// Starts with 0 or 1 skills. If times is over 15, a roll under 0.5 gives 3 skills and
	/// subtracts 15. Otherwise, if times is over 7, a roll under 0.3 gives 2 skills and leaves
	/// times unchanged.
	/// </summary>
	public int[] RandomSkill(ref int times)
	{
		int skillNum = UnityEngine.Random.RandomRange(0,2);                                      
		float roll = UnityEngine.Random.RandomRange(0.0f,1.0f);
		if (times > RandomRatio[RandomTimes.EM_SKILL_THREE].times)
		{
			if (roll < RandomRatio[RandomTimes.EM_SKILL_THREE].ratio)
			{
				skillNum = 3;
				times = times - RandomRatio[RandomTimes.EM_SKILL_THREE].times;
			}
		}
		else
		{
			if (times > RandomRatio[RandomTimes.EM_SKILL_TWO].times)
			{
				if (roll < RandomRatio[RandomTimes.EM_SKILL_TWO].ratio)
				{
					skillNum = 2;
				}
			}
		}
		// Always returns three slots; any slot not filled stays 0.
		int[] skill = new int[3];
		int j = 0;
		while (skillNum>0)
		{
			// Draws from General.RandomSkill and redraws any value already in a slot, so the
			// chosen skills are distinct.
			int id = Random.RandomRange(0,General.RandomSkill.Length);
			bool taken = false;
			for (int i = 0;i < skill.Length;i++)
			{
				if (General.RandomSkill[id] == skill[i])
				{
					taken = true;	
					break;
				}
			}
			if (!taken)
			{
				skill[j] = General.RandomSkill[id];
				skillNum--;
				j++;
			}
		}
		return skill;            
	}

	/// <summary>
	/// Walks the current nation's offers, counting positions until it finds g, removes the key at
	/// that position and puts a freshly generated general under the same key. For example, with
	/// keys 0, 1 and 2 and g second, key 1 is regenerated.
	/// </summary>
	public  void RemoveGeneral(General g)
	{
		int i = 0;

		if (Profile.GetNation() == NationID.EM_GER)
		{
			foreach(General item in GeneralByCoinGer.Values)
			{
				if (g.Equals(item))
				{
					GeneralByCoinGer.Remove(i);
					break;
				}
				i++;
			}
			GeneralByCoinGer.Add(i, GenerateGermanyGeneral());
		}
		else if (Profile.GetNation() == NationID.EM_ALI)
		{
			foreach(General item in GeneralByCoinAli.Values)
			{
				if (g.Equals(item))
				{
					GeneralByCoinAli.Remove(i);
					break;
				}
				i++;
			}
			GeneralByCoinAli.Add(i, GenerateAliGeneral());
		}
		else if (Profile.GetNation() == NationID.EM_SUV)
		{
			foreach(General item in GeneralByCoinSuv.Values)
			{
				if (g.Equals(item))
				{
					GeneralByCoinSuv.Remove(i);
					break;
				}
				i++;
			}
			GeneralByCoinSuv.Add(i, GenerateSovietGeneral());
		}
	}

	public void ReleaseCampaignGeneral()
	{
		List<string> list = new List<string>();

		// Ids are gathered first because removing entries from a Dictionary while enumerating it
		// throws.
		foreach (KeyValuePair<string, General> pair in InstPool)
		{
			if (pair.Value.player != PlayerManager.GetIt().GetLocalPlayer())
			{
				list.Add(pair.Key);
			}
		}

		for (int i = 0; i < list.Count; i++)
		{
			InstPool.Remove(list[i]);
			InstKeys.Remove(list[i]);
		}
	}

	/// <summary>
	/// Empties all three static registries.
	/// </summary>
	public void ReleaseGeneral()
	{
		InstKeys.Clear();
		InstPool.Clear();
		NpcPool.Clear();
	}

	public void ResetGeneralData()
	{
		// Only the local player's generals are reset: full HP, and the airborne, shield and deploy
		// flags cleared.
		foreach (KeyValuePair<string, General> pair in InstPool)
		{
			if (pair.Value.player == PlayerManager.GetIt().GetLocalPlayer())
			{
				General g = pair.Value;
				g.CurrentHp = g.Hp;
				g.isAirBorne= false;
				g.isShield  = false;
				g.Deploy    = false;
			}
		}
	}

	public List<General> RemoteGeneralList = new List<General>();
	/// <summary>
	/// Replaces RemoteGeneralList on each call. data must hold a Hashtable under each int key
	/// 0..Count-1.
	/// </summary>
	public void RecvGeneralData(Hashtable data)
	{
		RemoteGeneralList.Clear();
		for (int i = 0; i < data.Count; ++i)
		{
			Hashtable d = (Hashtable)data[i];
			General g = new General();
			g.DeserializeData(d);
			RemoteGeneralList.Add(g);
		}
	}

	public void RegisterGeneral(PlayerIDType id)
	{
		// Gives id as player to every general whose PlayerType is LOCAL_PLAYER.
		foreach (KeyValuePair<string, General> pair in InstPool)
		{
			if (pair.Value.PlayerType != PlayerControl.LOCAL_PLAYER)
				continue;
			
			pair.Value.player = id;
			Debug.Log("General Player id = " + pair.Value.player);
		}
	}
	
	/// <summary>
	/// This class only reads, reduces or resets these counters: the stat rolls take thresholds off
	/// RefreshTimes, and a special pick sets RefreshGeneral to 0.
	/// </summary>
	public int RefreshTimes = 0;
	public int RefreshGeneral = 0;
	
	public static float EngageProgress()
	{
		// RefreshGeneral / 70, capped at 1. For example, 35 gives 0.5 and 100 gives 1.
		return (Mathf.Min(1.0f, (GeneralMgr.GetIt().RefreshGeneral * 1.0f) / RandomRatio[RandomTimes.EM_SP_GENERAL_CONTINUE].times)); 
	}
}
