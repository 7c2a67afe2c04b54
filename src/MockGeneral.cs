/*
 * Test doubles derived from General that set chosen fields directly. The HP/level double uses the
 * fixed id "9999" and first zeroes that id's stored skill and HP keys, so values left by earlier
 * runs don't carry over.
 */
using UnityEngine;

public class MockGeneral : General
{
	public MockGeneral(int maxhp, int currhp, int skillnum, int lv)
	{
		InstId = "9999";
		// Zeroes skill keys from the stored SkillNum down to 0 inclusive; a stored 2 clears
		// Skill2, Skill1 and Skill0, and a missing key gives 0 and clears only Skill0.
		int i = PlayerPrefs.GetInt("General_" + InstId + "_SkillNum");
		while (i >= 0)
		{
			PlayerPrefs.SetInt("General_" + InstId + "_Skill" + i, 0);
			i--;
		}
		PlayerPrefs.SetInt("General_" + InstId + "_SkillNum", 0);
		PlayerPrefs.SetInt("General_" + InstId + "_Hp", 0);
		PlayerPrefs.SetInt("General_" + InstId + "_CurrentHp", 0);

		Hp = maxhp;
		CurrentHp = currhp;
		MaxSkillNum = skillnum;
		Level = lv;
		AIControl = false;
		Remote = false;
		RegisterLevelUpCB(LevelUp);
	}

	public MockGeneral(bool deploy)
	{
		Deploy = deploy;
	}

	public void LevelUp(General general)
	{
		Debug.Log("MockGeneral: LevelUp");
	}
};

public class MockRoleGeneral : General
{
	public MockRoleGeneral(PlayerIDType id, bool action, bool move, bool attack)
	{
		AllAction = action;
		player = id;
		Move = move;
		Attack = attack;

	}

	public MockRoleGeneral(Unit.TypeID uid, bool action, bool move, bool attack, HexArea area)
	{
		typeid = uid;
		AllAction = action;
		Move = move;
		Attack = attack;
		Position = area;
	}
}

public class MockPlayerGeneral : General
{
	public MockPlayerGeneral(PlayerIDType id, Unit.TypeID uid, int x, int y)
	{
		player = id;
		typeid = uid;
		TitleMap.PolyXY temp = new TitleMap.PolyXY();
		temp.x = x;
		temp.y = y;
		// The area is looked up in HexAreaManager.AreaDataList by the PolyXY key built from x and
		// y.
		Position = HexAreaManager.AreaDataList[temp.Key()];
	}
}
