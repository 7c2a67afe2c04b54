/*
 * Works out the combat numbers for generals. Each general's unit base stats are looked up through
 * UnitMgr by its Troop, raised by the general's skill traits, and turned into damage, defence,
 * experience and property bonuses. The trait scanners copy every skill's traits into a 25-slot
 * array, five slots per skill. Each trait whose trigger matches the scanner is sent by its string
 * id to a small Action method that changes the ref values in place. SkillEffect runs a full
 * exchange: both sides' stats, the counter strike when in range, the hit on the defender through
 * RecvDamage, then experience for the attacker. The 3000-range methods check skill ids directly
 * rather than traits.
 */
using UnityEngine;

/// <summary>
/// Has no fields and every member is static, so each result depends only on the arguments and on
/// unit data looked up during the call.
/// </summary>
public class SkillAction
{
	/// <summary>
	/// Builds the attacker's attack value from the unit's base attacks plus the attacker's ATKDEF
	/// traits, picks one by the defender's unit type, then adds the general's Atk. The incoming
	/// damage value is overwritten, never read.
	/// </summary>
	public static void SkillEffectAttack(General attacker, General defender, ref int damage)
	{
		Unit attUnit = UnitMgr.GetIt().FindUnit(attacker.Troop);
		Unit defUnit = UnitMgr.GetIt().FindUnit(defender.Troop);
		

		int HAttack = attUnit.HAttack;
		int SAttack = attUnit.SAttack;
		int GDef = attUnit.DefTank;
		int ADef = attUnit.DefAir;
		int IDef = attUnit.DefInf;
		AttackDefencePower(ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, attacker);

		// APC, tank, bomber and anti-air targets take hard attack, and other types such as cannon
		// and infantry take soft attack. Example: an attacking tank with HAttack 5 and trait 2001
		// has 6; against a bomber that value is used, and Atk 3 makes damage 9.
		if(defUnit.typeid == Unit.TypeID.EM_APC || defUnit.typeid == Unit.TypeID.EM_TANK || defUnit.typeid == Unit.TypeID.EM_BOMBER || defUnit.typeid == Unit.TypeID.EM_AAGUN)
		{
			damage = HAttack;
		}
		else
		{
			damage = SAttack;
		}
		damage = damage + attacker.Atk;
	}
	/// <summary>
	/// The defender's unit and traits supply the defence values here, and the defender's unit
	/// type picks which one is used. For a type outside the three branches, defence keeps its
	/// incoming value before Def is added.
	/// </summary>
	public static void SkillEffectDefence(General defender, General attacker, ref float defence)
	{
		Unit defUnit = UnitMgr.GetIt().FindUnit(defender.Troop);

		int HAttack = defUnit.HAttack;
		int SAttack = defUnit.SAttack;
		int GDef = defUnit.DefTank;
		int ADef = defUnit.DefAir;
		int IDef = defUnit.DefInf;
		AttackDefencePower(ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, defender);

		// Example: a tank defender with DefTank 4 and trait 2005 has GDef 5, and Def 2 makes
		// defence 7.
		if(defUnit.typeid == Unit.TypeID.EM_TANK || defUnit.typeid == Unit.TypeID.EM_CANNON || defUnit.typeid == Unit.TypeID.EM_AAGUN)
		{
			defence = GDef;
		}
		else if(defUnit.typeid == Unit.TypeID.EM_APC || defUnit.typeid == Unit.TypeID.EM_INFANTRY)
		{
			defence = IDef;
		}
		else if(defUnit.typeid == Unit.TypeID.EM_BOMBER)
		{
			defence = ADef;
		}
		defence = defence + defender.Def;
	}
	/// <summary>
	/// Resolves one attack between two generals. Both sides' stats are trait-adjusted, each
	/// strike's attack and defence are chosen by the opposing unit's type, RecvDamage applies them,
	/// and the attacker gains experience from the margin.
	/// </summary>
	public static void SkillEffect(General attacker, General defender, ref int AtkResult, ref int DefResult, bool inDefAtkRange)
	{
		// A공격시- 공격A힘 + 방어D힘, D방어시- 공격D힘 + 방어A힘

		Unit attUnit = UnitMgr.GetIt().FindUnit(attacker.Troop);

		int attHAttack = attUnit.HAttack;
		int attSAttack = attUnit.SAttack;
		int attDefGun = attUnit.DefTank;
		int attDefAir = attUnit.DefAir;
		int attDefInf = attUnit.DefInf;
		AttackDefencePower(ref attHAttack, ref attSAttack, ref attDefGun, ref attDefAir, ref attDefInf, attacker);

		Unit defunit = UnitMgr.GetIt().FindUnit(defender.Troop);

		int defHAttack = defunit.HAttack;
		int defSAttack = defunit.SAttack;
		int defDefGun = defunit.DefTank;
		int defDefAir = defunit.DefAir;
		int defDefInf = defunit.DefInf;
		AttackDefencePower(ref defHAttack, ref defSAttack, ref defDefGun, ref defDefAir, ref defDefInf, defender);

		// All four start at zero, so a unit type that no defence branch below matches ends with
		// only the general's Def.
		float ATK = 0;
		float ATKR = 0;
		float DEF = 0;
		float DEFR = 0;

		// Uses the same hard or soft split as SkillEffectAttack, keyed on the defender's type. The
		// lists differ: a cannon defender is hit with soft attack here but defends with gun
		// defence below.
		if(defunit.typeid == Unit.TypeID.EM_APC  || defunit.typeid == Unit.TypeID.EM_TANK  || defunit.typeid == Unit.TypeID.EM_BOMBER || defunit.typeid == Unit.TypeID.EM_AAGUN)
		{
			ATK = attHAttack;
		}
		else
		{
			ATK = attSAttack;
		}
		ATK += attacker.Atk;

		// The return strike uses the same split, but keyed on the attacker's unit, so an attacking
		// APC draws hard attack as in the line above.
		if(attUnit.typeid == Unit.TypeID.EM_APC || attUnit.typeid == Unit.TypeID.EM_TANK || attUnit.typeid == Unit.TypeID.EM_BOMBER || attUnit.typeid == Unit.TypeID.EM_AAGUN)
		{
			ATKR = defHAttack;
		}
		else
		{
			ATKR = defSAttack;
		}
		ATKR += defender.Atk;

		//피격자
		
		if(attUnit.typeid == Unit.TypeID.EM_TANK || attUnit.typeid == Unit.TypeID.EM_CANNON || attUnit.typeid == Unit.TypeID.EM_AAGUN)
		{
			DEF = defDefGun;
		}
		else if(attUnit.typeid == Unit.TypeID.EM_APC || attUnit.typeid == Unit.TypeID.EM_INFANTRY)
		{
			DEF = defDefInf;
		}
		else if(attUnit.typeid == Unit.TypeID.EM_BOMBER)
		{
			DEF = defDefAir;
		}
		DEF += defender.Def;
		
		//가해자
		if(defunit.typeid == Unit.TypeID.EM_TANK || defunit.typeid == Unit.TypeID.EM_CANNON || defunit.typeid == Unit.TypeID.EM_AAGUN)
		{
			DEFR = attDefGun;
		}
		else if(defunit.typeid == Unit.TypeID.EM_APC || defunit.typeid == Unit.TypeID.EM_INFANTRY)
		{
			DEFR = attDefInf;
		}
		else if(defunit.typeid == Unit.TypeID.EM_BOMBER)
		{
			DEFR = attDefAir;
		}
		DEFR += attacker.Def;

		// Net margins of each strike, read only by the experience ratio below; RecvDamage receives
		// the raw attack and defence instead. Example: ATK 10, DEF 4, ATKR 5 and DEFR 3 give
		// ATTACK 6 and DEFEND 2.
		float ATTACK = ATK - DEF; //데미지 계산
		float DEFEND = ATKR - DEFR;

		// The counter strike is resolved first, and only when the defender can reach the attacker;
		// otherwise AtkResult keeps the caller's value.
		if(inDefAtkRange) AtkResult = attacker.RecvDamage(ref defender, ATKR, DEFR);
		DefResult = defender.RecvDamage(ref attacker, ATK, DEF);

		// Each ratio is scaled to 0..10 and rounded up. With ATTACK 6 and DEFEND 2, DHP is ceil(10
		// * clamp01(3)) = 10 and AHP is ceil(10 * 0.333) = 4. A negative ratio clamps to 0.
		int AHP = Mathf.CeilToInt(10.0f * Mathf.Clamp01(DEFEND / ATTACK));
		int DHP = Mathf.CeilToInt(10.0f * Mathf.Clamp01(ATTACK / DEFEND));

		// The floor of 1 keeps a poor margin worth something. For example, ATTACK -1 and DEFEND 3
		// give DHP 0, which is raised to 1 here.
		AHP = Mathf.Max(AHP , 1);
		DHP = Mathf.Max(DHP , 1);


		/////경험치시스템///////
		if(attacker.CurrentHp == 0)
		{
			AHP = AHP + 10;
		}

		if(defender.CurrentHp == 0)
		{
			DHP = DHP + 10;
		}

		// Experience comes from DHP alone, so the attacker gains between 1 and 20.
		attacker.AddExp(DHP);



	}

	/// <summary>
	/// Applies the general's EM_TRAITS_ATKDEF traits to the five stats in place. Callers seed the
	/// refs with the unit's base values, so the result is the base plus every matching bonus.
	/// </summary>
	public static void AttackDefencePower(ref int HAttack, ref int SAttack, 
		ref int GDef, ref int ADef, ref int IDef,
		General self)
	{
		// Twenty-five slots hold five skills of five traits each, in the enumeration order of
		// SkillIDs.
		Skill.Traits[] traits = new Skill.Traits[25];

		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in self.SkillIDs)
		{
			// Skill k's traits go to slots 5k onward. A skill with fewer than five leaves nulls
			// that the check below skips. More than 25 slots in total makes CopyTo throw.
			pair.Value.traits.CopyTo(traits, skillcount*5);

			++skillcount;
		}

		// Traits apply in skill enumeration order, and each Action adds to the stat, so traits
		// that raise the same stat stack.
		for(int i = 0 ; i < 25 ; ++i )
		{
			// Traits with the BATTLE or PROPERTY trigger belong to the other scanners and are
			// skipped here.
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_ATKDEF)
				continue;

			// Ids are compared as strings. An id not in this chain, such as the battle traits 2012
			// and 2029, changes nothing.
			if(traits[i].TraitsId.Equals("2001"))
			{
				Action2001 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2002"))
			{
				Action2002 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2003"))
			{
				Action2003 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2004"))
			{
				Action2004 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2005"))
			{
				Action2005 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2006"))
			{
				Action2006 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2007"))
			{
				Action2007 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2008"))
			{
				Action2008 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2009"))
			{
				Action2009 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2010"))
			{
				Action2010 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2011"))
			{
				Action2011 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2013"))
			{
				Action2013 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2014"))
			{
				Action2014 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2015"))
			{
				Action2015 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2016"))
			{
				Action2016 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2017"))
			{
				Action2017 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2018"))
			{
				Action2018 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2019"))
			{
				Action2019 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2020"))
			{
				Action2020 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2021"))
			{
				Action2021 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2022"))
			{
				Action2022 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2023"))
			{
				Action2023 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2024"))
			{
				Action2024 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2025"))
			{
				Action2025 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);
			}
			else if(traits[i].TraitsId.Equals("2026"))
			{
				Action2026 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2027"))
			{
				Action2027 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			else if(traits[i].TraitsId.Equals("2028"))
			{
				Action2028 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, self);		
			}
			
		}
			
	}

	/// <summary>
	/// Applies battle traits from the attacker's skills only. The defender is passed so an action
	/// can check the opposing unit type; its own traits are never read.
	/// </summary>
	public static void BattleAttackDefencePower(ref int HAttack, ref int SAttack, 
		ref int GDef, ref int ADef, ref int IDef, 
		General Attacker, General Defender)
	{
		Skill.Traits[] traits = new Skill.Traits[25];
		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in Attacker.SkillIDs)
		{
			pair.Value.traits.CopyTo(traits, skillcount*5);

			skillcount++;
		}
		
		// With no skills every slot stays null and the stats pass through unchanged.
		for(int i = 0 ; i < 25 ; i++)
		{
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_BATTLE)
				continue;
			
			if(traits[i].TraitsId.Equals("2012"))
			{
				// Both battle actions assign hard attack rather than add to it. When 2012 and 2029
				// both match, the one in the later slot sets the final value.
				Action2012 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, Attacker, Defender);		
			}
			else if(traits[i].TraitsId.Equals("2029"))
			{
				Action2029 (ref HAttack, ref SAttack, ref GDef, ref ADef, ref IDef, Attacker, Defender);		
			}

		}
	}

	/// <summary>
	/// Raises the unit count from PROPERTY traits 1001 and 1002, which add for any unit type.
	/// </summary>
	public static void UnitNumEffect(ref int max_num, General self) 
	{
		// With no skills the value returns unchanged, the same result the scan would give.
		if(0 >= self.SkillIDs.Count)
			return;

		Skill.Traits[] traits = new Skill.Traits[25];
			
		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in self.SkillIDs)
		{
			pair.Value.traits.CopyTo(traits, skillcount*5);
			
			++skillcount;
		}
		
		for(int i = 0 ; i < 25 ; ++i )
		{
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_PROPERTY)
				continue;
			
			// Example: 1001 and 1002 on one general raise a max of 4 to 7.
			if(traits[i].TraitsId.Equals("1001"))
			{
				Action1001(ref max_num);		
			}
			else if(traits[i].TraitsId.Equals("1002"))
			{
				Action1002(ref max_num);
			}
			
		}
	}
	/// <summary>
	/// This loop scans all 25 slots, so a matching trait in any of the five skills is applied.
	/// </summary>
	public static void UnitAttackRangeEffect(ref int range, General self) 
	{
		if(0 >= self.SkillIDs.Count)
			return;
		
		Skill.Traits[] traits = new Skill.Traits[25];
		
		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in self.SkillIDs)
		{
			pair.Value.traits.CopyTo(traits, skillcount*5);
			
			++skillcount;
		}
		
		for(int i = 0 ; i < 25 ; ++i )
		{
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_PROPERTY)
				continue;
			
			// Only trait 1003 affects range, and only for cannon units, as Action1003 checks.
			if(traits[i].TraitsId.Equals("1003"))
			{
				Action1003(ref range, self);		
			}
			
		}
	}

	/// <summary>
	/// This uses the same 25-slot scan as the attack range, so any skill can raise sight.
	/// </summary>
	public static void UnitSpotRangeEffect(ref int range, General self) 
	{
		if(0 >= self.SkillIDs.Count)
			return;
		
		Skill.Traits[] traits = new Skill.Traits[25];
		
		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in self.SkillIDs)
		{
			pair.Value.traits.CopyTo(traits, skillcount*5);
			
			++skillcount;
		}
		
		for(int i = 0 ; i < 25 ; ++i )
		{
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_PROPERTY)
				continue;
			
			// Trait 1006 raises sight only for APC units.
			if(traits[i].TraitsId.Equals("1006"))
			{
				Action1006(ref range, self);		
			}
			
		}
	}
	/// <summary>
	/// This uses the same 25-slot scan. Movement bonuses add, so two matching traits stack, for
	/// example 1004 and 1005 on a tank give +3.
	/// </summary>
	public static void UnitMovementEffect(ref int max_move, General self) 
	{
		if(0 >= self.SkillIDs.Count)
			return;
		
		Skill.Traits[] traits = new Skill.Traits[25];
		int skillcount = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, Skill> pair in self.SkillIDs)
		{
			pair.Value.traits.CopyTo(traits, skillcount*5);
			++skillcount;
		}
		
		for(int i = 0 ; i < 25 ; ++i )
		{
			if(null == traits[i] || traits[i].trigger != Skill.TriggerType.EM_TRAITS_PROPERTY)
				continue;
			
			// Traits 1004 and 1005 apply to tanks, 1008 and 1009 to cannons, and 1010 to infantry.
			// A trait for another unit type leaves max_move as it is.
			if(traits[i].TraitsId.Equals("1004"))
			{
				Action1004(ref max_move, self);		
			}
			else if(traits[i].TraitsId.Equals("1005"))
			{
				Action1005(ref max_move, self);		
			}
			else if(traits[i].TraitsId.Equals("1008"))
			{
				Action1008(ref max_move, self);		
			}
			else if(traits[i].TraitsId.Equals("1009"))
			{
				Action1009(ref max_move, self);		
			}
			else if(traits[i].TraitsId.Equals("1010"))
			{
				Action1010(ref max_move, self);		
			}
		}
	}

	//유닛수
	static void Action1001(ref int max_num)
	{
		// Like the ATKDEF actions, these property actions add to the value, so repeated traits
		// stack.
		max_num += 1;
	}
	static void Action1002(ref int max_num)
	{
		max_num += 2;
	}
	//공격 범위 증가(일반)
	static void Action1003(ref int AttackRange, General self)
	{
		// The unit type is looked up again on each call from the general's Troop.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_CANNON)
		AttackRange += 1;
	}
	//플레이어의 이동력 1 증가(일반)
	static void Action1004(ref int movement, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
			movement += 1;
	}		
	//플레이어의 이동력 2 증가(일반)
	static void Action1005(ref int movement, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
			movement += 2;
	}			
	//시야 범위 증가(일반)
	static void Action1006(ref int view, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_APC)
			view += 1;
	}
	
	//패주 시 행동 불능(숨은)
	static void Action1007(ref General self)
	{
		// AllAction is cleared only while CurrentHp is non-zero; a general at zero HP keeps its
		// flag.
		if(0 != self.CurrentHp)
		self.AllAction = false;
	}

	static void Action1008(ref int movement, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_CANNON)
			movement += 1;
	}
	static void Action1009(ref int movement, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_CANNON)
			movement += 2;
	}
	static void Action1010(ref int movement, General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
			movement += 1;
	}




	//전차+1,+1
	static void Action2001(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// Every ATKDEF action adds to the unit's base value: with this trait, a tank's attacks rise by 1.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			softAttack += 1;
			hardAttack += 1;
		}
	}
	//전차+2,+2
	static void Action2002(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			softAttack += 2;
			hardAttack += 2;
		}
	}
	//전차+2.0
	static void Action2003(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// Only soft attack rises here, and only for tanks.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			softAttack += 2;
		}
	}
	//전차+0,+2
	static void Action2004(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// Only hard attack rises here, and only for tanks.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			hardAttack += 2;
		}
	}
	//전차+1,+1,+1
	static void Action2005(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// A tank gains 1 on all three defences, so it is stronger by 1 whichever defence a battle
		// picks.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			defenceGun += 1;
			defenceAir += 1;
			defenceInf += 1;
		}
	}
	//전차+2,+2,+2
	static void Action2006(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_TANK)
		{
			defenceGun += 2;
			defenceAir += 2;
			defenceInf += 2;
		}
	}
	//보병+1,+1,+1
	static void Action2007(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// These infantry defence bonuses match 2005 and 2006 for tanks.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			defenceGun += 1;
			defenceAir += 1;
			defenceInf += 1;
		}
	}
	//보병+2,+2,+2
	static void Action2008(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			defenceGun += 2;
			defenceAir += 2;
			defenceInf += 2;
		}
	}
	//보병+2,+0,+0

	static void Action2009(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			softAttack += 2;
		}
	}
	//보병+0,+2
	static void Action2010(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			hardAttack += 2;
		}
	}
	//대포+1,+1
	static void Action2011(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_CANNON)
		{
			hardAttack += 1;
			softAttack += 1;
		}
	}



	//interception. 보병+3,+0
	static void Action2012(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self, General enemy)
	{
		Unit attackUnitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		Unit defenceUnitdata = UnitMgr.GetIt().FindUnit(enemy.Troop);
		if(attackUnitdata.typeid == Unit.TypeID.EM_INFANTRY && defenceUnitdata.typeid == Unit.TypeID.EM_TANK)
		{
			// Assignment replaces any incoming hard attack, so an infantry unit facing a tank
			// fights with exactly 3, whatever its base or earlier bonuses. Against other unit
			// types nothing changes.
			hardAttack = 3;
		}
	}
	//인터셉터//1,1
	static void Action2013(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// No unit-type check, so traits 2013 through 2026 apply to every unit type.
		hardAttack += 1;
		softAttack += 1;
	}
	//2,2
	static void Action2014(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		hardAttack += 2;
		softAttack += 2;
	}
	//x,1,1,1
	static void Action2015(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceGun += 1;
		defenceAir += 1;
		defenceInf += 1;
	}
	//x,2,2,2
	static void Action2016(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceGun += 2;
		defenceAir += 2;
		defenceInf += 2;
	}
	//x,x,+1
	static void Action2017(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// Only infantry defence rises, which counts when an APC or infantry attacker is met.
		defenceInf += 1;
	}
	//x,x,+2
	static void Action2018(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceInf += 2;
	}
	//x,+1,x
	static void Action2019(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceAir += 1;
	}
	//x,+2,x
	static void Action2020(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceAir += 2;
	}
	//x,x,1,x
	static void Action2021(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceGun += 1;
	}
	//x,x,2,x
	static void Action2022(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		defenceGun += 2;
	}
	//x,1,x,x
	static void Action2023(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		softAttack += 1;
	}
	//x,2,x,x
	static void Action2024(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		softAttack += 2;
	}
	//1,x,x,x
	static void Action2025(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		hardAttack += 1;
	}
	//2,x,x,x
	static void Action2026(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		hardAttack += 2;
	}
	//보병+1,+1,x
	static void Action2027(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		// These match the tank pair 2001 and 2002 but apply to infantry.
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			hardAttack += 1;
			softAttack += 1;
		}
	}
	//보병+2,+2,x
	static void Action2028(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self)
	{
		Unit unitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		if(unitdata.typeid == Unit.TypeID.EM_INFANTRY)
		{
			hardAttack += 2;
			softAttack += 2;
		}
	}
	//intercept1
	static void Action2029(ref int hardAttack, ref int softAttack, 
		ref int defenceGun, ref int defenceAir, ref int defenceInf, 
		General self, General enemy)
	{
		Unit attackUnitdata = UnitMgr.GetIt().FindUnit(self.Troop);
		Unit defenceUnitdata = UnitMgr.GetIt().FindUnit(enemy.Troop);
		if(attackUnitdata.typeid == Unit.TypeID.EM_INFANTRY && defenceUnitdata.typeid == Unit.TypeID.EM_TANK)
		{
			// Works like 2012 but sets hard attack to exactly 2.
			hardAttack = 2;
		}
	}





	//skill action///

	//	------------------------------------------------------------------------
	
	// 턴 미소모(일반 스킬)
	static bool HasAction3001(ref General self)
	{
		// Gives false for every general, whatever skills it holds.
		return false; // return false이면 다른 스킬로 넘어가도록 
	}
	
	// 턴 미소모(숨겨진 스킬)
	static bool HasAction3002(ref General self)
	{
		return false;  // return false이면 다른 스킬로 넘어가도록 
	}
	
	// 게임 점수 
	static void Action3003(ref int gamepoint)
	{
		// Example: 150 points become 300, and zero stays zero. In the default unchecked context, a
		// value above int.MaxValue / 2 wraps to a negative.
		gamepoint = gamepoint * 2;
	}
	/// <summary>
	/// Returns true exactly when 3004 is a key of SkillIDs. It checks skill ids, not trait ids, and
	/// changes nothing on the general.
	/// </summary>
	static bool Action3004(ref General self)
	{
		// 나포시 참호로 이동 (일반 스킬)
		
		if(self.SkillIDs.ContainsKey(3004)){
			
			
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// Uses the same key test as Action3004, for skill id 3005.
	/// </summary>
	static bool Action3005(ref General self)
	{
		 // 3005 //  나포시 요새로 이동 (일반 스킬)
		if(self.SkillIDs.ContainsKey(3005)){
			
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// Uses the same key test, for skill id 3006.
	/// </summary>
	static bool Action3006(ref General self)
	{

				// 3006 // 패잔병 도시로 이동
		if(self.SkillIDs.ContainsKey(3006)){
			
			
			return true;
		}

		return false;
	}




}
