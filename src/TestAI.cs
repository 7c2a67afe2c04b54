/*
 * Runs two groups of AI movement checks registered with the TestCase base. One checks path reach
 * through AI.FindPath, the other checks a single hex through AI._isCanMove. Each case builds a
 * mock, logs its inputs, asserts one expected outcome and reports through LogOutput, SuccessOutput
 * or ErrorOutput. A group returns false at its first failing case and true only when every case
 * passes.
 */
using System;
using System.Collections.Generic;

public class TestAI : TestCase
{
	/// <summary>
	/// Registers both groups by name with AddTest.
	/// </summary>
	public TestAI() 
	{
		AddTest("TestFindPath", TestFindPath);
		AddTest("TestCanMove", TestCanMove);
	}
	
	/// <summary>
	/// Runs five cases for each of six unit types. Each ground type reaches the 1,1 target on land
	/// only; mountain, air and sea targets are not reached. EM_BOMBER reaches the 1,1 target on all
	/// four terrains. No type reaches the target when the third and fourth arguments are 2,2, even
	/// on land.
	/// </summary>
	private bool TestFindPath()
	{
		// Every case shares the first two arguments and the trailing 2048,2048,1. Only the
		// terrain, the unit type and the 1,1 or 2,2 pair change.
		MockAIPosition mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_AAGUN); 
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_AAGUN);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_AAGUN);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_AAGUN);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_AAGUN);
		if(!TestNotFindPath(mock1)) return false;
		// The EM_APC block repeats the EM_AAGUN pattern: only the land case at 1,1 is expected to
		// be found.
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_APC); 
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_APC);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_APC);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_APC);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1, Unit.TypeID.EM_APC);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_TANK); 
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_TANK);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_TANK);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_TANK);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_TANK);
		if(!TestNotFindPath(mock1)) return false;
		// EM_BOMBER is the one type expected to reach mountain, air and sea targets as well as
		// land.
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_BOMBER); 
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_BOMBER);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_BOMBER);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_BOMBER);
		if(!TestFindPath(mock1)) return false;
		// Even EM_BOMBER does not reach the 2,2 target.
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_BOMBER);
		if(!TestNotFindPath(mock1)) return false;
		// EM_INFANTRY and EM_CANNON below follow the same ground pattern as EM_AAGUN, EM_APC and
		// EM_TANK.
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_INFANTRY); 
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_INFANTRY);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_INFANTRY);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_INFANTRY);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_INFANTRY);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_MOUNT,2048,2048,1,Unit.TypeID.EM_CANNON); 
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_AIR,2048,2048,1,Unit.TypeID.EM_CANNON);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_SEA,2048,2048,1,Unit.TypeID.EM_CANNON);
		if(!TestNotFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,1,1,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_CANNON);
		if(!TestFindPath(mock1)) return false;
		mock1 = new MockAIPosition(0,0,2,2,LandType.EM_LAND,2048,2048,1,Unit.TypeID.EM_CANNON);
		if(!TestNotFindPath(mock1)) return false;
		
		return true;
	}
	
	/// <summary>
	/// Passes when AI.FindPath, started from the mock's area with its movement and unit type, puts
	/// the target's HexPos key into moveList. On success the whole reachable set is logged.
	/// </summary>
	private bool TestFindPath(MockAIPosition mock)
	{
		// Logs the start hex, target hex, movement, target terrain and unit type before the
		// search, so a failed case can be matched to its inputs.
		string str = string.Format("TestFindPath:AT({0},{1}), TO({2}, {3}), MOVE = {4}, LAND = {5}, UNITTYPE = {6}",
				mock.area.HexPos.x,mock.area.HexPos.y,mock.target.HexPos.x,mock.target.HexPos.y,mock.movement,mock.target.landType,mock.unitType);
		LogOutput(str);
		// FindPath fills this dictionary through ref, keyed by HexPos.Key(). A fresh dictionary
		// per case keeps results from mixing between cases.
		Dictionary<string, HexArea> moveList = new Dictionary<string, HexArea>();
		AI.FindPath(mock.area, ref moveList, mock.movement, mock.unitType);
		// Membership of the target's key is the only assertion; the dictionary's other contents
		// are read only for the log.
		if(!moveList.ContainsKey(mock.target.HexPos.Key()))
		{
			str = string.Format("TestFindPath:({0}, {1}) can not be the move target", mock.target.HexPos.x, mock.target.HexPos.y);
			ErrorOutput(str);
			return false;
		}
		
		// Builds the range text by appending each reachable hex as "(x, y)|", in the dictionary's
		// enumeration order.
		str = "Move Range = {";
		foreach (HexArea hexarea in moveList.Values) 
		{
			str += string.Format("({0}, {1})|",hexarea.HexPos.x, hexarea.HexPos.y);
		}
		str = str + "}";
		SuccessOutput(str);
		return true;
	}
	
	/// <summary>
	/// Mirror of the overload above: passes only when the target's key is absent from moveList, and
	/// logs whatever range was found instead.
	/// </summary>
	private bool TestNotFindPath(MockAIPosition mock)
	{
		string str = string.Format("TestFindPath:AT({0},{1}), TO({2}, {3}), MOVE = {4}, LAND = {5}, UNITTYPE = {6}",
				mock.area.HexPos.x,mock.area.HexPos.y,mock.target.HexPos.x,mock.target.HexPos.y,mock.movement,mock.target.landType,mock.unitType);
		LogOutput(str);
		Dictionary<string, HexArea> moveList = new Dictionary<string, HexArea>();
		AI.FindPath(mock.area, ref moveList, mock.movement, mock.unitType);
		// Any presence of the target key fails the case, whatever else is in the range.
		if(moveList.ContainsKey(mock.target.HexPos.Key()))
		{
			str = string.Format("TestFindPath:({0}, {1}) can not be the move target", mock.target.HexPos.x, mock.target.HexPos.y);
			ErrorOutput(str);
			return false;
		}
		
		str = "Move Range = {";
		foreach (HexArea hexarea in moveList.Values) 
		{
			str += string.Format("({0}, {1})|",hexarea.HexPos.x, hexarea.HexPos.y);
		}
		str = str + "}";
		SuccessOutput(str);
		return true;
	}
	
	/// <summary>
	/// Checks AI._isCanMove for a single hex under different air and land flags and terrain. Ground
	/// types may stand on land whose Land slot is free but never on mountain or sea. The bomber may
	/// stand on every terrain shown whose Air slot is free.
	/// </summary>
	private bool TestCanMove()
	{
		// A ground type is allowed when the first flag alone is set and blocked when both are set.
		// On clear flags it stands on land but not on mountain or sea.
		MockArea mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_AAGUN)) return false;
		mock1 = new MockArea(0,0,true,true,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_AAGUN)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_AAGUN)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_AAGUN)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_AAGUN)) return false;

		mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_APC)) return false;
		mock1 = new MockArea(0,0,true,true,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_APC)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_APC)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_APC)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_APC)) return false;

		// EM_BOMBER's flags work the other way: the first flag set blocks it, while the second set
		// alone does not.
		mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_BOMBER)) return false;
		mock1 = new MockArea(0,0,false,true,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_BOMBER)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_BOMBER)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanMove(mock1, Unit.TypeID.EM_BOMBER)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanMove(mock1, Unit.TypeID.EM_BOMBER)) return false;

		// EM_CANNON, EM_INFANTRY and EM_TANK below repeat the five ground cases used for EM_AAGUN
		// and EM_APC, with the same expected results.
		mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_CANNON)) return false;
		mock1 = new MockArea(0,0,true,true,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_CANNON)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_CANNON)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_CANNON)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_CANNON)) return false;

		mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_INFANTRY)) return false;
		mock1 = new MockArea(0,0,true,true,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_INFANTRY)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_INFANTRY)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_INFANTRY)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_INFANTRY)) return false;

		mock1 = new MockArea(0,0,true,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_TANK)) return false;
		mock1 = new MockArea(0,0,true,true,LandType.EM_LAND);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_TANK)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_LAND);
		if(!TestCanMove(mock1, Unit.TypeID.EM_TANK)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_MOUNT);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_TANK)) return false;
		mock1 = new MockArea(0,0,false,false,LandType.EM_SEA);
		if(!TestCanNotMove(mock1, Unit.TypeID.EM_TANK)) return false;
		return true;
	}
	
	/// <summary>
	/// Passes when AI._isCanMove returns true for the mock's hex key. The log line records both
	/// flags and the unit type before the call.
	/// </summary>
	private bool TestCanMove(MockArea mock, Unit.TypeID typeid)
	{
		string str = string.Format("TestCanMove:AT({0}, {1}) air = {2}, land = {3}, UnitType = {4}", mock.area.HexPos.x, mock.area.HexPos.y,
			                           mock.area.Air, mock.area.Land, typeid);
		LogOutput(str);
		// The check goes through the hex key and unit type only, not through the mock object
		// itself.
		if(AI._isCanMove(mock.area.HexPos.Key(), typeid))
		{
			str = "CanMove!";
			SuccessOutput(str);
			return true;
		}
		str = "Can Not Move!";
		ErrorOutput(str);
		return false;
	}
	
	/// <summary>
	/// Inverse of TestCanMove: passes when _isCanMove returns false. Its success and error messages
	/// reuse the same strings as TestCanMove.
	/// </summary>
	private bool TestCanNotMove(MockArea mock, Unit.TypeID typeid)
	{
		string str = string.Format("TestCanMove:AT({0}, {1}) air = {2}, land = {3}, UnitType = {4}", mock.area.HexPos.x, mock.area.HexPos.y,
			                           mock.area.Air, mock.area.Land, typeid);
		LogOutput(str);
		if(!AI._isCanMove(mock.area.HexPos.Key(), typeid))
		{
			str = "CanMove!";
			SuccessOutput(str);
			return true;
		}
		str = "Can Not Move!";
		ErrorOutput(str);
		return false;
	}
}
