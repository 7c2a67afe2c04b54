/*
 * Holds one unit's combat stats, faction, price, tech data and per-turn action flags, and shares
 * two static caches of animation and audio clips across all units. Each animation getter builds a
 * key from UnitID plus a suffix, loads the asset from Resources on first request, and caches it in
 * AnimClipList. Every later call returns a duplicate made from that cached clip. Audio getters
 * pick a cache key from typeid and return the one cached AudioClip for that key.
 * InitUnitResourceInEditMode clears the animation cache and preloads four clips for every entry in
 * UnitMgr.Units.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;

[System.SerializableAttribute]
public class Unit
{
    /// <summary>
    /// Each member is a distinct power of two, from 1 to 128; the sound switches below compare
    /// against single values only.
    /// </summary>
    public enum TypeID
    {
        EM_INFANTRY		= 1 << 0, // 步兵 
		EM_TANK			= 1 << 1, // 戰車
		EM_CANNON		= 1 << 2, // 戰砲
		EM_BOMBER		= 1 << 3, // 轟炸機
		EM_APC			= 1 << 4, // 裝甲車
		EM_BATTLESHIP   = 1 << 5, // 戰艦
		EM_AAGUN		= 1 << 6, // 防空砲
		EM_CARRIER      = 1 << 7, // 航空母艦
    };

    public int max_movement = 0;//行走距離
    public int HAttack = 0;//硬攻，敵軍是戰車類攻擊
    public int SAttack = 0;//軟攻，敵軍是步兵類攻擊
    public int DefTank = 0;//硬防，受到戰車類攻擊時扣的防禦值
    public int DefAir = 0;//軟防，受到空軍類攻擊時扣的防禦值
	public int DefInf = 0;//軟防，受到步兵類攻擊時扣的防禦值
    public int AttackRange = 0;//攻擊範圍
    public Unit.TypeID typeid;//單位類型
    public NationID country;//陣營

    public string UnitID;//單位ID,唯一值
    public string name;// 單位中文名称
    public int price = 0;//購買價錢
    public int techLv;//單位等級
    public int techCost = 0;//科技升級花費
    public List<TitleMap.PolyXY> AttackHex = new List<TitleMap.PolyXY>();//攻擊範圍涵蓋列表

    public bool ActionOver = false;//本回合是否行動
    public bool TokenMove  = false;//本回合是否移動
    public bool TokenAttack = false;//本回合是否攻擊

    //給服務器端創建時使用
    public Unit(string uid, string n, TypeID type, NationID nation, int move, int range, int atk, int atksf, int def, int dair, int dinf, int p, int l, int t)
    {
        UnitID = uid;
        typeid = type;
        country = nation;
        max_movement = move;
        // Parameters do not follow field order: range comes before atk, atk fills HAttack, atksf
        // fills SAttack, and def fills DefTank.
        HAttack = atk;
        DefTank = def;
        SAttack = atksf;
        DefAir = dair;
        DefInf = dinf;
        AttackRange = range;
        price = p;
        name = n;
        techCost = t;
        techLv = l;
    }
    //給用戶端創建時使用
    public Unit()
    {
        
        
    }

	static int UnitInitID   = 2000;
	#region Unit Attack Sfx ，Move Sfx ，Explosion Sfx ，Rocket Attack Sfx
	/// <summary>
	/// Shared by every Unit. Keys are UnitID plus "_Attack", "_Idle", "_Move" or "_Explosion", or
	/// the fixed keys "UnitMask" and "UpgradeLight". A missing asset is stored as null, because the
	/// as-cast yields null.
	/// </summary>
	static Dictionary<string,EasyMotion2D.SpriteAnimationClip> AnimClipList = new Dictionary<string, EasyMotion2D.SpriteAnimationClip> ();
	/// <summary>
	/// Keyed by logical sound names, not by asset file names, so one file can sit under two keys.
	/// </summary>
	static Dictionary<string,AudioClip> AudioClipList	   = new Dictionary<string, AudioClip> ();

	//編輯模式從本地初始動畫資源
	public static void InitUnitResourceInEditMode ()
	{
		// Dictionary.Add throws on a duplicate key, so clearing first lets this run again after
		// earlier calls or lazy loads have filled the cache.
		AnimClipList.Clear ();
		
		// Keys in UnitMgr.Units are distinct, so the four suffixed keys per unit never collide
		// within one pass.
		foreach( KeyValuePair<string, Unit> item in UnitMgr.Units)
		{
			EasyMotion2D.SpriteAnimationClip clip = null;
			clip = Resources.Load(item.Key+"_Attack") as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(item.Key+"_Attack",clip);
			clip = Resources.Load(item.Key+"_Idle") as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(item.Key+"_Idle",clip);
			clip = Resources.Load(item.Key+"_Move") as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(item.Key+"_Move",clip);
			clip = Resources.Load(item.Key+"_Explosion") as EasyMotion2D.SpriteAnimationClip;
 			AnimClipList.Add(item.Key+"_Explosion",clip);

		}
	}

	public EasyMotion2D.SpriteAnimationClip GetAttackAnimClip ()
	{
		// For example, a UnitID of "U1" gives the key and resource path "U1_Attack".
		string tempName = UnitID + "_Attack";
		if( !AnimClipList.ContainsKey(tempName))
		{
			EasyMotion2D.SpriteAnimationClip	attackClip = Resources.Load(tempName) as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(tempName,attackClip);
		}
	
		// Returns what Duplicate makes from the cached clip, not the cached instance itself.
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList[tempName],true);	
	}


	public EasyMotion2D.SpriteAnimationClip GetIdleAnimClip ()
	{
		// Uses the same lookup pattern as GetAttackAnimClip; only the suffix differs.
		string tempName = UnitID + "_Idle";
		
		if( !AnimClipList.ContainsKey(tempName))
		{
			EasyMotion2D.SpriteAnimationClip	idleClip =  Resources.Load(tempName) as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(tempName,idleClip);
		}
		
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList[tempName],true);	
	}
	
	public EasyMotion2D.SpriteAnimationClip GetMoveAnimClip ()
	{
		string tempName = UnitID + "_Move";
		
		if( !AnimClipList.ContainsKey(tempName))
		{
			EasyMotion2D.SpriteAnimationClip	moveClip = Resources.Load(tempName) as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(tempName, moveClip);
		}
	
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList[tempName],true);	
	}
	
	public EasyMotion2D.SpriteAnimationClip GetExplosionAnimClip ()
	{
		string tempName = UnitID + "_Explosion";
		
		if( !AnimClipList.ContainsKey(tempName))
		{
			EasyMotion2D.SpriteAnimationClip	explosionClip = Resources.Load(tempName)as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add(tempName,explosionClip);
		}
		
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList[tempName],true);	
	}

	/// <summary>
	/// Static because it has no per-unit key. It is cached under "UnitMask" but loaded from the
	/// asset "QuestionMark".
	/// </summary>
	public static EasyMotion2D.SpriteAnimationClip GetUnitMask()
	{
		if( !AnimClipList.ContainsKey("UnitMask"))
		{
			EasyMotion2D.SpriteAnimationClip	maskClip = Resources.Load("QuestionMark") as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add("UnitMask",maskClip);
		}
		
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList["UnitMask"],true);	
	}

	/// <summary>
	/// Uses one fixed key shared by all units, even though this method is an instance method.
	/// </summary>
	public EasyMotion2D.SpriteAnimationClip GetUpgradeLight()
	{
		if( !AnimClipList.ContainsKey("UpgradeLight"))
		{
			EasyMotion2D.SpriteAnimationClip	Clip = Resources.Load("UpgradeLight") as EasyMotion2D.SpriteAnimationClip;
			AnimClipList.Add("UpgradeLight",Clip);
		}
		return EasyMotion2D.SpriteAnimationClip.Duplicate(AnimClipList["UpgradeLight"],true);	
	}

	//取得單位攻擊方產生的音效
	public AudioClip GetUnitAttackSfx()
	{
		// EM_BATTLESHIP and EM_CARRIER have no case here, so they fall through to return null.
		// Callers must allow a null sound.
		switch(typeid){
		case Unit.TypeID.EM_INFANTRY:
		case Unit.TypeID.EM_APC:
			if( !AudioClipList.ContainsKey("MachineGun"))
			{
				AudioClip clip = Resources.Load("shootingfromGun") as AudioClip;
				AudioClipList.Add("MachineGun",clip);
			}
			return AudioClipList["MachineGun"];
			
		case Unit.TypeID.EM_TANK:
		case Unit.TypeID.EM_CANNON:
		case Unit.TypeID.EM_AAGUN:
			if( !AudioClipList.ContainsKey("Cannon"))
			{
				AudioClip clip = Resources.Load("shoottingfromCannon") as AudioClip;
				AudioClipList.Add("Cannon",clip);
			}
			return AudioClipList["Cannon"];
			
		case Unit.TypeID.EM_BOMBER:
			if( !AudioClipList.ContainsKey("Bomber"))
			{
				AudioClip clip = Resources.Load("bomb_incoming1") as AudioClip;
				AudioClipList.Add("Bomber",clip);
			}
			return AudioClipList["Bomber"];
		}
		return null;
	}
	

	//取得單位是火箭射擊方產生的音效
	public AudioClip GetUnitRocketAttackSfx()
	{
		// Every unit type gets the same rocket clip, whatever its typeid.
		if( !AudioClipList.ContainsKey("Rocket"))
		{
			AudioClip clip = Resources.Load("rocket2") as AudioClip;
			AudioClipList.Add("Rocket",clip);
		}
		return AudioClipList["Rocket"];
	}
	

	//取得單位移動時產生的音效
	public AudioClip GetUnitMoveSfx()
	{
		// EM_BATTLESHIP and EM_CARRIER have no case here either, so they also reach the null
		// return.
		switch(typeid){
		case Unit.TypeID.EM_TANK:
			if( !AudioClipList.ContainsKey("PanzerMove"))
			{
				AudioClip clip = Resources.Load("tank_run") as AudioClip;
				AudioClipList.Add("PanzerMove",clip);
			}
			return AudioClipList["PanzerMove"];
			
		case Unit.TypeID.EM_INFANTRY:
			if( !AudioClipList.ContainsKey("InfMove"))
			{
				AudioClip clip = Resources.Load("merge_armies") as AudioClip;
				AudioClipList.Add("InfMove",clip);
			}
			return AudioClipList["InfMove"];
			
		case Unit.TypeID.EM_APC:
		case Unit.TypeID.EM_CANNON:
		case Unit.TypeID.EM_AAGUN:
			if( !AudioClipList.ContainsKey("TireMove"))
			{
				AudioClip clip = Resources.Load("Truck_move") as AudioClip;
				AudioClipList.Add("TireMove",clip);
			}
			return AudioClipList["TireMove"];
			
		case Unit.TypeID.EM_BOMBER:
			if( !AudioClipList.ContainsKey("PlaneMove"))
			{
				AudioClip clip = Resources.Load("plane_move") as AudioClip;
				AudioClipList.Add("PlaneMove",clip);
			}
			return AudioClipList["PlaneMove"];
		}
		return null;
	}
	

	//取得單位爆炸死亡時產生的音效
	public AudioClip GetUnitExplosionSfx()
	{
		// Infantry and ground vehicles load the same asset, "cannon_exp", but under the separate
		// keys "InfDead" and "PanzerExplosion", so it is cached twice.
		switch(typeid){
		case Unit.TypeID.EM_INFANTRY:
			if( !AudioClipList.ContainsKey("InfDead"))
			{
				AudioClip clip = Resources.Load("cannon_exp") as AudioClip;
				AudioClipList.Add("InfDead",clip);
			}
			return AudioClipList["InfDead"];
			
		case Unit.TypeID.EM_TANK:
		case Unit.TypeID.EM_APC:
		case Unit.TypeID.EM_CANNON:
		case Unit.TypeID.EM_AAGUN:
			if( !AudioClipList.ContainsKey("PanzerExplosion"))
			{
				AudioClip clip = Resources.Load("cannon_exp") as AudioClip;
				AudioClipList.Add("PanzerExplosion",clip);
			}
			return AudioClipList["PanzerExplosion"];
			
		// Only bombers get a distinct crash sound here; naval types return null.
		case Unit.TypeID.EM_BOMBER:
			if( !AudioClipList.ContainsKey("PlaneCrash"))
			{
				AudioClip clip = Resources.Load("plane_explore") as AudioClip;
				AudioClipList.Add("PlaneCrash",clip);
			}
			return AudioClipList["PlaneCrash"];
		}
		return null;
	}
	
	#endregion
	

}
