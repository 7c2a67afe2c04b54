/*
 * Supports a test of HexArea.EnemyAround. UniCodeTxtReader splits a Resources text asset into
 * tab-separated rows, and MockHexAreaManager replaces deploy display with log messages.
 * TestHexArea checks each named unit in turn. For each unit it builds a hex grid from the keys of
 * TitleMap.A and B and puts the unit on every cell in turn. It then scatters random enemies around
 * that cell and compares EnemyAround with its own count of attack-enabled enemies.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class UniCodeTxtReader {

	public delegate void GetLine(int nLine, string[] content);
	/// <summary>
	/// Splits the asset text on '\n' and calls del for each line from startLine on. It passes an
	/// index counted from startLine and the line's tab-split fields; e.g. startLine 1 hands the
	/// second line over as index 0. A '\r' from CRLF text stays on each line's last field.
	/// </summary>
	public static void ReadFile(string path, int startLine, GetLine del){
		
		TextAsset text = Resources.Load(path) as TextAsset;
		string[] lines = text.text.Split('\n');
		
		for (int i = startLine; i < lines.Length; ++i)
		{
			del(i - startLine, lines[i].Split('\t'));
		}
	}
}

public class MockHexAreaManager : HexAreaManager {
	/// <summary>
	/// The new keyword hides the base Init, so the mock is installed into sm_mgr only when
	/// MockHexAreaManager.Init is called by that name.
	/// </summary>
	public static new void Init(){
		sm_mgr = new MockHexAreaManager ();
	}

	/// <summary>
	/// Logs the player and land type instead of showing deploy areas; HideDeploy below does the
	/// same for hiding.
	/// </summary>
	public override void ShowDeploy(PlayerIDType player, LandType type){
		string msg = string.Format ("Mock Run HexAreaManager:ShowDeploy({0}, {1})", player.ToString(), type.ToString());
		Debug.Log (msg);

	}

	public override void HideDeploy(PlayerIDType player){
		string msg = string.Format ("Mock Run HexAreaManager:HideDeploy({0})", player.ToString());
		Debug.Log (msg);
	}
	
}

public class TestHexArea : TestCase
{
	public TestHexArea()
	{
		// Registers the check under its name with the TestCase base.
		AddTest("TestEnemyAround", new TestDelegate(TestEnemyAround));
	}

	bool TestEnemyAround(){

		// Battle is off between player 1 and itself and on against player 2, matching the player 1
		// unit and player 2 enemies placed later.
		GameData.EnableBattle (PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_1, false);
		GameData.EnableBattle (PlayerIDType.EM_PLAYER_1, PlayerIDType.EM_PLAYER_2, true);

		// A unit ID missing from UnitMgr.Units throws KeyNotFoundException here. The Unit overload
		// returns true on every path, so mismatches show up only through ErrorOutput messages.
		if (!TestEnemyAround (UnitMgr.Units ["GTroop1"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTroop2"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTroop3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["STroop1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["STroop2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ATroop1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ATroop2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ATroop3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GTank1"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTank2"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTank3"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTank4"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["GTank5"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["STank1"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["STank2"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["STank3"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["ATank1"]))
			return false;
		
		if (!TestEnemyAround (UnitMgr.Units ["ATank2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ATank3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GBomber1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GBomber2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GBomber3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GBomber4"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ABomber1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ABomber2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ABomber3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ABomber4"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ABomber5"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SBomber1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SBomber2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SBomber3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GPanzer1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SPanzer1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["APanzer1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GAAGun1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["AAAGun1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SAAGun1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GCannon1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GCannon2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["GCannon3"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ACannon1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["ACannon2"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SCannon1"]))
			return false;

		if (!TestEnemyAround (UnitMgr.Units ["SCannon2"]))
			return false;

		return true;
	}

	/// <summary>
	/// Rebuilds the grid, places the unit on every cell in turn with fresh enemies around it, then
	/// empties the grid so the next unit starts clean.
	/// </summary>
	bool TestEnemyAround(Unit unit){
		InitEnvTestEnemyAround ();

		foreach(KeyValuePair<string, float> a in TitleMap.A)
		{
			foreach(KeyValuePair<string, float> b in TitleMap.B)
			{
				// Keys are parsed as integer coordinates; a non-numeric key throws
				// FormatException.
				int y = Convert.ToInt32(b.Key);
				int x =	Convert.ToInt32(a.Key);
				
				// Keeps only cells whose x and y share parity, e.g. (2,4) and (3,5), and skips
				// (2,3). This is the same filter the init uses.
				if (y % 2 != 0 && x % 2 == 0)
					continue;
				else if(y % 2 == 0 && x % 2 != 0)
					continue;
				
				TitleMap.PolyXY pos = new TitleMap.PolyXY();
				
				pos.x = x;
				pos.y = y;
				
				// The indexer throws KeyNotFoundException for an absent key, so this pass requires
				// every same-parity cell from init to be present.
				HexArea area = HexAreaManager.AreaDataList[pos.Key()];
			}
		}
		
		foreach(HexArea area in HexAreaManager.AreaDataList.Values)
		{
			GenPlayerAtArea(area, unit);
		}
		
		ReleaseEnvTestEnemyAround ();
		return true;
	}
	
	public void InitEnvTestEnemyAround(){

		// The map size is fixed before TitleMap and HexAreaManager are initialized.
		TitleMap.TitleWidth = 2048;
		TitleMap.TitleHeight = 2048;
		TitleMap.Initialize();
		HexAreaManager.Initialize();
		
		foreach(KeyValuePair<string, float> a in TitleMap.A)
		{
			foreach(KeyValuePair<string, float> b in TitleMap.B)
			{
				int y = Convert.ToInt32(b.Key);
				int x =	Convert.ToInt32(a.Key);
				
				if (y % 2 != 0 && x % 2 == 0)
					continue;
				else if(y % 2 == 0 && x % 2 != 0)
					continue;
				
				HexArea data = new HexArea();
				
				data.HexPos.x = x;
				data.HexPos.y = y;
				
				// Dictionary.Add throws ArgumentException on a repeated key, so each x,y pair must
				// give a distinct Key().
				HexAreaManager.AreaDataList.Add(data.HexPos.Key(), data);
			}
		}


	}
	
	public void ReleaseEnvTestEnemyAround()
	{
		// Clearing the shared dictionary leaves no cells behind for the next unit's init.
		HexAreaManager.AreaDataList.Clear ();
	}

	void GenPlayerAtArea(HexArea area, Unit unit){


		
		// The player 1 general carries the tested unit's ID as its troop and this area as its
		// position.
		General gen = GenPlayerGeneral (unit.UnitID);
		gen.Position = area;
		gen.player = PlayerIDType.EM_PLAYER_1;
		
		GameObject go = new GameObject ();
		// Bombers go into the Air slot; every other type, AA guns and APCs included, goes into
		// Land.
		if (unit.typeid == Unit.TypeID.EM_BOMBER) {
			MockAirPlayerUnit mockUnit = go.AddComponent<MockAirPlayerUnit> ();
			mockUnit.UnitGeneral = gen;
			area.Air = mockUnit;
		} 
		else if(unit.typeid == Unit.TypeID.EM_AAGUN){
			MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit> ();
			mockUnit.UnitGeneral = gen;
			area.Land = mockUnit;
		} 
		else if (unit.typeid == Unit.TypeID.EM_APC) {
			MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit> ();
			mockUnit.UnitGeneral = gen;
			area.Land = mockUnit;
		} 
		else {
			MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit> ();
			mockUnit.UnitGeneral = gen;
			area.Land = mockUnit;
		}

		// Enemies are placed around this cell using the tested unit's attack range and checked
		// against its type.
		GenPlayerEnemy (unit.AttackRange, unit.typeid, area);

		// Removes the temporary player GameObject after the enemy check has run.
		UnityEngine.Object.Destroy (go);
	}
	
	General GenPlayerGeneral(string uid){
		General gen = new General();
		gen.Troop = uid;
		return gen;
	}
	
	void GenPlayerEnemy(int range, Unit.TypeID type, HexArea area){

		string msg = string.Format ("Pos({0}, {1}), Range = {2}, Player Unit Type = {3}",
									area.HexPos.x, area.HexPos.y,
		                                       range, type);
		LogOutput (msg);

		// Reseeding from the current millisecond (0 to 999) usually gives a different enemy layout
		// on each call.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		
		Dictionary<string, TitleMap.PolyXY> aroundArea = new Dictionary<string, TitleMap.PolyXY>();
		
		// AroundPoint receives range and the centre and fills aroundArea by ref; positions not in
		// AreaDataList are reported and skipped below.
		TitleMap.AroundPoint(range, area.HexPos.x, area.HexPos.y, ref aroundArea);
		
		List<UnitBase> tempAllocate = new List<UnitBase>();

		int total = 0;
		foreach(TitleMap.PolyXY pos in aroundArea.Values)
		{
			if(!HexAreaManager.AreaDataList.ContainsKey(pos.Key()))
			{
				msg = string.Format("Area x = {0}, y = {1} not in AreaDataList", pos.x, pos.y);
				ErrorOutput(msg);
				continue;
			}

			HexArea Data = HexAreaManager.AreaDataList[pos.Key()];
			
			// The integer RandomRange excludes its upper bound, so random lies in [0, 2 × Count).
			// The loop places the unit at that iteration index, so any value of Count or more
			// places nothing and each cell stays empty half the time. E.g. with 40 units, 0 to 39
			// picks a unit and 40 to 79 picks none.
			int random = UnityEngine.Random.RandomRange(0, UnitMgr.Units.Count*2);
			
			int count = 0;
			foreach(Unit unit in UnitMgr.Units.Values)
			{
				if(count == random)
				{
					General gen = GenPlayerGeneral(unit.UnitID);
					gen.player = PlayerIDType.EM_PLAYER_2;
					gen.Position = Data;
					
					GameObject go = new GameObject();
										
					
					// Same slot rule as for the player unit. Each created component is kept in
					// tempAllocate so it can be removed after the check.
					if(unit.typeid == Unit.TypeID.EM_BOMBER)
					{
						MockAirPlayerUnit mockUnit = go.AddComponent<MockAirPlayerUnit>();
						mockUnit.UnitGeneral = gen;
						Data.Air = mockUnit;
						tempAllocate.Add(mockUnit);
					}
					else if(unit.typeid == Unit.TypeID.EM_AAGUN)
					{
						MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit>();
						mockUnit.UnitGeneral = gen;
						Data.Land = mockUnit;
						tempAllocate.Add(mockUnit);
					}
					else if(unit.typeid == Unit.TypeID.EM_APC)
					{
						MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit>();
						mockUnit.UnitGeneral = gen;
						Data.Land = mockUnit;
						tempAllocate.Add(mockUnit);
					}
					else
					{
						MockPlayerUnit mockUnit = go.AddComponent<MockPlayerUnit>();
						mockUnit.UnitGeneral = gen;
						Data.Land = mockUnit;
						tempAllocate.Add(mockUnit);
					}

					msg = string.Format("Gen Enemy at ({0}, {1}), Unit = {2}", 
					                    pos.x, pos.y, unit.UnitID);
					// Each cell gets at most one enemy, and total counts those for which
					// isAttackEnable(player type, enemy type) holds; this is the expected
					// EnemyAround result.
					if(GameData.isAttackEnable(type, unit.typeid))
					{
						msg += string.Format(" Can Attck {0}", type.ToString());
						total++;
					}
					LogOutput(msg);
					break;
				}
				
				count++;
			}
			
		}
		
		// Asks EnemyAround from player 1's side with the player unit's type and range. A count
		// mismatch logs an error with each found enemy's coordinates; a match logs success.
		List<UnitBase> finalAllocate = area.EnemyAround(PlayerIDType.EM_PLAYER_1, type, range);
		if (finalAllocate.Count != total) {
			msg = string.Format("Find Enemy Around = {0}, Enemy Real = {1}", 
		                    finalAllocate.Count, total);
			
			for(int i = 0; i < finalAllocate.Count; ++i){
				msg += string.Format("Enemy at ({0}, {1})", finalAllocate[i].GetCoord().x, finalAllocate[i].GetCoord().y);
			}
			
			ErrorOutput(msg);
		} else {
			SuccessOutput(string.Format("Find Enemy Around = {0}", total));
		}
		
		// Clears all three slots of each enemy's cell and destroys its GameObject, so the next
		// area starts without these enemies.
		for(int i = 0; i < tempAllocate.Count; ++i){
			tempAllocate[i].UnitGeneral.Position.Air = null;
			tempAllocate[i].UnitGeneral.Position.Land = null;
			tempAllocate[i].UnitGeneral.Position.Sea = null;
			UnityEngine.Object.Destroy(tempAllocate[i].gameObject);
		}
	}
}
