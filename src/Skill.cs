/*
 * Builds a fixed catalogue of skills: shared Traits objects are created once from StringTable
 * text, Init registers every skill in SkillTable under its numeric id, Find looks a skill up, and
 * GetDesc joins the texts of a skill's traits. The static trait fields are filled during type
 * initialization, before Init can run, so every skill built in Init refers to existing trait
 * objects. Init must run exactly once before Find is useful: until then every lookup returns null,
 * and a second call throws on the first duplicate key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Skill
{
    /// <summary>
    /// Tier of a skill. In Init, the tier goes with the cost: ULTRA entries cost 10, ADVANCED
    /// entries cost 5 and NORMAL entries cost 3.
    /// </summary>
    public enum SkillType
    {
        EM_SKILL_NORMAL,
        EM_SKILL_ADVANCED,
        EM_SKILL_ULTRA,
    }
    /// <summary>
    /// Category that tells when a trait takes effect. Each Traits object carries exactly one of
    /// these values.
    /// </summary>
    public enum TriggerType
    {
        EM_TRAITS_TROOPNUM, // 兵种数量增加
        EM_TRAITS_BATTLE, // 开始战斗时
        EM_TRAITS_ATKDEF,  // 被攻击/攻击时
        EM_TRAITS_PROPERTY, // 影响兵种属性
        EM_TRAITS_TERRAIN, // 在地形上
        EM_TRAITS_POST_DAMAGE, // 防御结束时
        EM_TRAITS_BUFFER,   // buff
        EM_TRAITS_DEBUFFER, // debuff
    }
    /// <summary>
    /// One effect entry: a string id, its trigger category and its display text. A single instance
    /// is shared by every skill that lists it. For example, t2001 appears in skills 901, 902, 905,
    /// 908 and 111, so changing a field on that object changes what all of them report.
    /// </summary>
    public class Traits
    {
        public string TraitsId = String.Empty;
        public TriggerType trigger;
        public string desc = String.Empty;

        /// <summary>
        /// Stores the three values exactly as given, with no checks, so a null description stays
        /// null until GetDesc appends it.
        /// </summary>
        public Traits(string id, TriggerType _trigger, string _desc)
        {
            TraitsId = id;
            trigger = _trigger;
            desc = _desc;
        }
    }

    /// <summary>
    /// Display name taken from StringTable when the skill is registered in Init.
    /// </summary>
    public String name = string.Empty;
    /// <summary>
    /// Numeric id. Init uses the same number as the SkillTable key, so a skill found under key k
    /// has SkillId k.
    /// </summary>
    public int SkillId;
    public SkillType type;
    /// <summary>
    /// In the table, 10 for ULTRA, 5 for ADVANCED and 3 for NORMAL.
    /// </summary>
    public int cost;
    /// <summary>
    /// In Init, only NORMAL skills and skill 124 get a non-zero value, ranging from 0.04 to 0.07.
    /// All other skills get 0.
    /// </summary>
    public float rndRatio;
    /// <summary>
    /// Always five slots. An unused slot holds null, and consumers such as GetDesc must skip it.
    /// </summary>
    public Traits[] traits = new Traits[5];

    /// <summary>
    /// Parameters come in a different order from the fields: name, id, traits, cost, ratio, tier.
    /// Swapping id and cost at a call site still compiles because both are int.
    /// </summary>
    public Skill(string n, int id, Traits[] ts, int c, float r, SkillType t)
    {
        name = n;
        cost = c;
        rndRatio = r;
        // Copies only the first five references into this skill's own array. The caller's array is
        // not kept, and any elements past index 4 are dropped. An array shorter than five throws
        // IndexOutOfRangeException, and a null array throws NullReferenceException. The copied
        // elements are still the shared Traits objects.
        traits[0] = ts[0];
        traits[1] = ts[1];
        traits[2] = ts[2];
        traits[3] = ts[3];
        traits[4] = ts[4];
        SkillId = id;
        type = t;
    }
    /// <summary>
    /// The description string is read once, when the class is initialized, and stored in desc. Text
    /// assigned to StringTable afterwards is not picked up by these objects.
    /// </summary>
    static Traits t1001 = new Traits("1001", TriggerType.EM_TRAITS_TROOPNUM, StringTable.TraitsDesc1001);
    static Traits t1002 = new Traits("1002", TriggerType.EM_TRAITS_TROOPNUM, StringTable.TraitsDesc1002);
    static Traits t1003 = new Traits("1003", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1003);
    static Traits t1004 = new Traits("1004", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1004);
    static Traits t1005 = new Traits("1005", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1005);
    static Traits t1006 = new Traits("1006", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1006);
    static Traits t1007 = new Traits("1007", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc1007);
    static Traits t1008 = new Traits("1008", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1008);
    static Traits t1009 = new Traits("1009", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1009);
    static Traits t1010 = new Traits("1010", TriggerType.EM_TRAITS_PROPERTY, StringTable.TraitsDesc1010);

    /// <summary>
    /// The 2xxx group is mostly ATKDEF. Traits 2012 and 2029 are the BATTLE ones.
    /// </summary>
    static Traits t2001 = new Traits("2001", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2001);
    static Traits t2002 = new Traits("2002", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2002);
    static Traits t2003 = new Traits("2003", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2003);
    static Traits t2004 = new Traits("2004", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2004);
    static Traits t2005 = new Traits("2005", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2005);
    static Traits t2006 = new Traits("2006", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2006);
    static Traits t2007 = new Traits("2007", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2007);
    static Traits t2008 = new Traits("2008", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2008);
    static Traits t2009 = new Traits("2009", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2009);
    static Traits t2010 = new Traits("2010", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2010);
    static Traits t2011 = new Traits("2011", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2011);
    static Traits t2012 = new Traits("2012", TriggerType.EM_TRAITS_BATTLE, StringTable.TraitsDesc2012);
    static Traits t2013 = new Traits("2013", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2013);
    static Traits t2014 = new Traits("2014", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2014);
    static Traits t2015 = new Traits("2015", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2015);
    static Traits t2016 = new Traits("2016", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2016);
    static Traits t2017 = new Traits("2017", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2017);
    static Traits t2018 = new Traits("2018", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2018);
    static Traits t2019 = new Traits("2019", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2019);
    static Traits t2020 = new Traits("2020", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2020);
    static Traits t2021 = new Traits("2021", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2021);
    static Traits t2022 = new Traits("2022", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2022);
    static Traits t2023 = new Traits("2023", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2023);
    static Traits t2024 = new Traits("2024", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2024);
    static Traits t2025 = new Traits("2025", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2025);
    static Traits t2026 = new Traits("2026", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2026);
    static Traits t2027 = new Traits("2027", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2027);
    static Traits t2028 = new Traits("2028", TriggerType.EM_TRAITS_ATKDEF, StringTable.TraitsDesc2028);
    static Traits t2029 = new Traits("2029", TriggerType.EM_TRAITS_BATTLE, StringTable.TraitsDesc2029);

    /// <summary>
    /// Every trait in the 3xxx group uses the BUFFER trigger.
    /// </summary>
    static Traits t3001 = new Traits("3001", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3001);
    static Traits t3002 = new Traits("3002", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3002);
    static Traits t3003 = new Traits("3003", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3003);
    static Traits t3004 = new Traits("3004", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3004);
    static Traits t3005 = new Traits("3005", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3005);
    static Traits t3006 = new Traits("3006", TriggerType.EM_TRAITS_BUFFER, StringTable.TraitsDesc3006);

    /// <summary>
    /// Global registry keyed by skill id. It is public and mutable, so code outside this class can
    /// add or replace entries after Init.
    /// </summary>
    public static Dictionary<int, Skill> SkillTable = new Dictionary<int, Skill>();
    /// <summary>
    /// Uses Add rather than the indexer, so a repeated id throws ArgumentException instead of
    /// silently replacing an entry. Because of this, calling Init a second time fails at key 901
    /// and registers nothing new.
    /// </summary>
    public static void Init()
    {
        // 9xx skills are ULTRA, cost 10, have a ratio of 0, and combine up to three traits from
        // different groups.
        SkillTable.Add(901, new Skill(StringTable.SkillName901, 901, new Traits[] { t1001, t1004, t2001, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(902, new Skill(StringTable.SkillName902, 902, new Traits[] { t1005, t2001, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(903, new Skill(StringTable.SkillName903, 903, new Traits[] { t2027, t2007, t1010, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(904, new Skill(StringTable.SkillName904, 904, new Traits[] { t1001, t2008, t2027, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(905, new Skill(StringTable.SkillName905, 905, new Traits[] { t1004, t2005, t2001, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(906, new Skill(StringTable.SkillName906, 906, new Traits[] { t1002, t2015, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        // new Traits[5] supplies five null slots, so skill 907 has no traits and GetDesc returns
        // an empty string for it.
        SkillTable.Add(907, new Skill(StringTable.SkillName907, 907, new Traits[5], 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(908, new Skill(StringTable.SkillName908, 908, new Traits[] { t1004, t2001, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(909, new Skill(StringTable.SkillName909, 909, new Traits[] { t2004, t2005, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(910, new Skill(StringTable.SkillName910, 910, new Traits[] { t2008, t1002, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(911, new Skill(StringTable.SkillName911, 911, new Traits[] { t2007, t2028, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(912, new Skill(StringTable.SkillName912, 912, new Traits[5], 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(913, new Skill(StringTable.SkillName913, 913, new Traits[5], 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(914, new Skill(StringTable.SkillName914, 914, new Traits[] { t1002, t2028, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        // Skills 915 and 916 both include t2012, one of the BATTLE-trigger traits, alongside
        // ATKDEF traits.
        SkillTable.Add(915, new Skill(StringTable.SkillName915, 915, new Traits[] { t2012, t2014, null, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));
        SkillTable.Add(916, new Skill(StringTable.SkillName916, 916, new Traits[] { t2012, t2022, t1010, null, null }, 10, 0, SkillType.EM_SKILL_ULTRA));

        // Skills 101 to 110 each hold one trait, numbered to match: skill 100+n uses t100n. For
        // example, 104 uses t1004. Normal and advanced tiers alternate through this group.
        SkillTable.Add(101, new Skill(StringTable.SkillName101, 101, new Traits[] { t1001, null, null, null, null }, 3, 0.04f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(102, new Skill(StringTable.SkillName102, 102, new Traits[] { t1002, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(103, new Skill(StringTable.SkillName103, 103, new Traits[] { t1003, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(104, new Skill(StringTable.SkillName104, 104, new Traits[] { t1004, null, null, null, null }, 3, 0.04f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(105, new Skill(StringTable.SkillName105, 105, new Traits[] { t1005, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(106, new Skill(StringTable.SkillName106, 106, new Traits[] { t1006, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(107, new Skill(StringTable.SkillName107, 107, new Traits[] { t1007, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(108, new Skill(StringTable.SkillName108, 108, new Traits[] { t1008, null, null, null, null }, 3, 0f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(109, new Skill(StringTable.SkillName109, 109, new Traits[] { t1009, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(110, new Skill(StringTable.SkillName110, 110, new Traits[] { t1010, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));

        // Skills 111 to 139 map one-to-one onto traits 2001 to 2029: skill 110+n uses t20nn. For
        // example, 125 uses t2015 and 139 uses t2029.
        SkillTable.Add(111, new Skill(StringTable.SkillName111, 111, new Traits[] { t2001, null, null, null, null }, 3, 0.05f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(112, new Skill(StringTable.SkillName112, 112, new Traits[] { t2002, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(113, new Skill(StringTable.SkillName113, 113, new Traits[] { t2003, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(114, new Skill(StringTable.SkillName114, 114, new Traits[] { t2004, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(115, new Skill(StringTable.SkillName115, 115, new Traits[] { t2005, null, null, null, null }, 3, 0.05f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(116, new Skill(StringTable.SkillName116, 116, new Traits[] { t2006, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(117, new Skill(StringTable.SkillName117, 117, new Traits[] { t2007, null, null, null, null }, 3, 0.06f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(118, new Skill(StringTable.SkillName118, 118, new Traits[] { t2008, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(119, new Skill(StringTable.SkillName119, 119, new Traits[] { t2009, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(120, new Skill(StringTable.SkillName120, 120, new Traits[] { t2010, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(121, new Skill(StringTable.SkillName121, 121, new Traits[] { t2011, null, null, null, null }, 3, 0f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(122, new Skill(StringTable.SkillName122, 122, new Traits[] { t2012, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(123, new Skill(StringTable.SkillName123, 123, new Traits[] { t2013, null, null, null, null }, 3, 0.06f, SkillType.EM_SKILL_NORMAL));
        // Skill 124 is the only ADVANCED skill in the table with a non-zero ratio.
        SkillTable.Add(124, new Skill(StringTable.SkillName124, 124, new Traits[] { t2014, null, null, null, null }, 5, 0.06f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(125, new Skill(StringTable.SkillName125, 125, new Traits[] { t2015, null, null, null, null }, 3, 0f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(126, new Skill(StringTable.SkillName126, 126, new Traits[] { t2016, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(127, new Skill(StringTable.SkillName127, 127, new Traits[] { t2017, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(128, new Skill(StringTable.SkillName128, 128, new Traits[] { t2018, null, null, null, null }, 3, 0f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(129, new Skill(StringTable.SkillName129, 129, new Traits[] { t2019, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(130, new Skill(StringTable.SkillName130, 130, new Traits[] { t2020, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(131, new Skill(StringTable.SkillName131, 131, new Traits[] { t2021, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(132, new Skill(StringTable.SkillName132, 132, new Traits[] { t2022, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(133, new Skill(StringTable.SkillName133, 133, new Traits[] { t2023, null, null, null, null }, 3, 0.07f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(134, new Skill(StringTable.SkillName134, 134, new Traits[] { t2024, null, null, null, null }, 3, 0f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(135, new Skill(StringTable.SkillName135, 135, new Traits[] { t2025, null, null, null, null }, 3, 0.06f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(136, new Skill(StringTable.SkillName136, 136, new Traits[] { t2026, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(137, new Skill(StringTable.SkillName137, 137, new Traits[] { t2027, null, null, null, null }, 3, 0.05f, SkillType.EM_SKILL_NORMAL));
        SkillTable.Add(138, new Skill(StringTable.SkillName138, 138, new Traits[] { t2028, null, null, null, null }, 5, 0f, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(139, new Skill(StringTable.SkillName139, 139, new Traits[] { t2029, null, null, null, null }, 3, 0.04f, SkillType.EM_SKILL_NORMAL));

        // Skills 201 to 206 wrap the six BUFFER traits 3001 to 3006 in order. All are ADVANCED
        // with cost 5. The int literal 0 is converted to float 0 for the ratio.
        SkillTable.Add(201, new Skill(StringTable.SkillName201, 201, new Traits[] { t3001, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(202, new Skill(StringTable.SkillName202, 202, new Traits[] { t3002, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(203, new Skill(StringTable.SkillName203, 203, new Traits[] { t3003, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(204, new Skill(StringTable.SkillName204, 204, new Traits[] { t3004, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(205, new Skill(StringTable.SkillName205, 205, new Traits[] { t3005, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
        SkillTable.Add(206, new Skill(StringTable.SkillName206, 206, new Traits[] { t3006, null, null, null, null }, 5, 0, SkillType.EM_SKILL_ADVANCED));
    }
    /// <summary>
    /// Returns the registered skill, or null when the key is absent or Init has not run. Callers
    /// must check for null before use. The result is the shared instance stored in the table, not a
    /// copy.
    /// </summary>
    public static Skill Find(int key)
    {
        // Checks the key first so that a missing id yields null, where reading the indexer alone
        // would throw KeyNotFoundException.
        if (SkillTable.ContainsKey(key))
            return SkillTable[key];
        return null;
    }
    /// <summary>
    /// Builds the skill's text by appending each trait's desc in slot order, with no separator
    /// between them. For skill 901 this gives t1001's text, then t1004's, then t2001's. For a skill
    /// whose five slots are all null, the loop adds nothing and the result is an empty string.
    /// </summary>
    public string GetDesc()
    {
        string desc = string.Empty;
        for (int i = 0; i < traits.Length; i++)
        {
            // Empty slots are normal, not an error. Skill 902, for instance, fills only slots 0
            // and 1, so slots 2 to 4 are skipped here.
            if (traits[i] == null)
                continue;

            // Repeated string concatenation creates a new string each pass. With at most five
            // traits, this runs at most five times per call.
            desc += traits[i].desc;
        }
        return desc;
    }
}
