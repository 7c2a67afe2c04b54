/*
 * Tests unit selection, attack targeting, movement between hex areas and bases, airborne drops and
 * deployment by driving mock Unity components and checking shared static state. The constructor
 * registers eight top-level tests with the TestCase base. Those tests call private overloads that
 * build fresh GameObjects, call Select, TakeMove, AirBorne or Confirm, and then inspect
 * UnitBase.CurrentUnit, HexAreaManager.AreaDataList and DeployManager.CurDeployObj. These statics
 * outlive a single case, so most steps first clear UnitBase.CurrentUnit and set the local player
 * to EM_PLAYER_1. Each step reports through LogOutput, ErrorOutput or SuccessOutput and returns
 * false at its first failed check.
 */
using System;
using UnityEngine;

namespace UnitTest {
	/// <summary>
	/// Every test method returns true on success and false at the first failed expectation, and
	/// callers stop at the first false, so a suite stops at its earliest failing case.
	/// </summary>
	public class TestUnit : TestCase {
		/// <summary>
		/// Registers eight tests by name; the parameterised helpers below get their cases from
		/// these entry points.
		/// </summary>
		public TestUnit() {
			AddTest("TestSelectUnit", new TestDelegate(TestSelectUnit));
			AddTest("TestSelectBetween", new TestDelegate(TestSelectBetween));
			AddTest("TestSelectAttackTarget", new TestDelegate(TestSelectAttackTarget));
            AddTest("TestAAGunAttackTarget", new TestDelegate(TestAAGunAttackTarget));
			AddTest("TestSelectNotAttackTarget", new TestDelegate(TestSelectNotAttackTarget));
			AddTest("TestMove", new TestDelegate(TestMove));
            AddTest("TestAirBorne",new TestDelegate(TestAirBorne));
            AddTest("TestDeploy",new TestDelegate(TestDeploy));
		}

		/// <summary>
		/// Runs the land-selection pass and then the info-popup pass for each player, all against
		/// one MockInGameUI host whose select mode the helpers toggle.
		/// </summary>
		private bool TestSelectUnit() {
			GameObject obj = new GameObject();
			MockInGameUI env = obj.AddComponent<MockInGameUI>();
			MockTitleMapClick env2 = obj.AddComponent<MockTitleMapClick>();
			// InitEnv runs before any selection check, and those checks read the mode back through
			// InGameUI.GetIt().
			env.InitEnv();
			if(!TestSelectLandUnit(env)) {
				return false;
			}
			// The info check runs once for a unit of each player while the local player stays
			// EM_PLAYER_1, so both own and foreign units must show info on a second select.
			if(!TestSelectUnitInfo(env, PlayerIDType.EM_PLAYER_1)) {
				return false;
			}
			if(!TestSelectUnitInfo(env, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
            // Destroying the host GameObject removes both mock components attached to it.
            UnityEngine.Object.Destroy(obj);
			return true;
		}

		/// <summary>
		/// Runs the same four cases under select mode false and then true. TestSelectLandUnit
		/// treats false as land mode, where a current unit must exist after Select, and true as air
		/// mode, where a land unit must not become current.
		/// </summary>
		private bool TestSelectLandUnit(MockInGameUI mock) {
			mock.SetSelectMode(false);
			// Clears the shared selection so the first case has no previous unit to deselect.
			UnitBase.CurrentUnit = null;
			// Cases are an idle player 1 unit, an idle player 2 unit, a moved player 1 unit, and a
			// moved and attacked player 1 unit. CurrentUnit carries over between calls, so from
			// the second call on the helper also checks that the earlier unit was deselected.
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_2, false, false, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			// Clearing CurrentUnit again keeps the air-mode run from starting with a land-mode
			// selection left over from the first run.
			mock.SetSelectMode(true);
			UnitBase.CurrentUnit = null;
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_2, false, false, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}
			if(!TestSelectLandUnit( PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Creates a fresh unit, selects it, and checks two things: the unit that was current
		/// before must have dropped its move and attack display, and whether a current unit exists
		/// must match the UI mode.
		/// </summary>
		private bool TestSelectLandUnit(PlayerIDType type, bool action, bool move, bool attack) {
			GameObject obj = new GameObject();
			MockUnit unit = obj.AddComponent<MockUnit>();
			// The local player is always EM_PLAYER_1, so passing EM_PLAYER_2 for type selects a
			// unit that the local player does not own.
			PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
			unit.UnitGeneral = new MockRoleGeneral(type, action, move, attack);
			string str = string.Format("TestSelectUnit:Player = {0}, AllAction = {1}, Move = {2}, Attck = {3}",
				unit.UnitGeneral.player, unit.UnitGeneral.AllAction, unit.UnitGeneral.Move, unit.UnitGeneral.Attack);
			LogOutput(str);
			// Read before Select, so curUnit is the unit left current by the previous call, or
			// null. The cast assumes that unit is a MockUnit.
			MockUnit curUnit = (MockUnit)UnitBase.CurrentUnit;
			unit.Select();
			// Selecting another unit must clear both showAttack and showMove on the previously
			// current one.
			if(curUnit != null) {
                if (curUnit.showAttack || curUnit.showMove) {
                    str = string.Format("TestSelectLandUnit:Did not undo select pre UnitBase {0}", curUnit.name);
                    ErrorOutput(str);
                    return false;
                }
			}

            // Reached only after the check above passed, so both flags are false here and the
            // message is logged whenever a previous unit existed.
            if (curUnit != null) {
                if (!curUnit.showAttack || !curUnit.showMove) {

                    str = string.Format("TestSelectLandUnit:Undo select pre UnitBase {0}", curUnit.name);
                    LogOutput(str);
                }
			}

            // GetMode false is the land mode: selecting a land unit must leave a current unit.
            if(UnitBase.CurrentUnit == null && !InGameUI.GetIt().GetMode()) {
				str = "TestSelectLandUnit:Did not select with a UnitBase with Land Mode";
				ErrorOutput(str);
				return false;
			}
			// GetMode true is the air mode: a land unit must not become the current unit.
			if(UnitBase.CurrentUnit != null &&  InGameUI.GetIt().GetMode()) {
				str = "TestSelectLandUnit:Select with a UnitBase with Air Mode";
				ErrorOutput(str);
				return false;
			}
            str = string.Format("TestSelectLandUnit:Select UnitBase = {0}", obj.name);
            SuccessOutput(str);
            return true;
		}

		/// <summary>
		/// Selects the same unit twice. The first Select must make it UnitBase.CurrentUnit, and the
		/// second Select on the now-current unit must set showInfo. For example, after Select the
		/// current unit equals the unit, and after the second Select showInfo is true, so the step
		/// succeeds.
		/// </summary>
		private bool TestSelectUnitInfo(MockInGameUI env, PlayerIDType type) {
            // Land mode and a cleared selection let the first Select make this unit current,
            // whatever earlier cases left behind.
            env.SetSelectMode(false);
            UnitBase.CurrentUnit = null;
            GameObject obj = new GameObject();
			MockUnit unit = obj.AddComponent<MockUnit>();
			PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
			unit.UnitGeneral = new MockRoleGeneral(type, false, false, false);
			String str = string.Format("TestSelectUnitInfo:UnitBase = {0} To SelectInfo", unit.name);
			LogOutput(str);
			unit.Select();
			// The null test comes first so that Equals is never called on a null CurrentUnit.
			if(UnitBase.CurrentUnit == null || !UnitBase.CurrentUnit.Equals(unit)) {
				str = string.Format("TestSelectUnitInfo:Did not select UnitBase {0}", unit.name);
				ErrorOutput(str);
				return false;
			}
			str = string.Format("TestSelectUnitInfo:Select with a UnitBase {0}", unit.name);
			LogOutput(str);
			// Selecting the already-current unit again is the action expected to open its info
			// popup.
			unit.Select();
			if(unit.showInfo) {
				str = string.Format("TestSelectUnitInfo:Popup UnitBase {0} info", unit.name);
                SuccessOutput(str);
				return true;
			}
			str = string.Format("TestSelectUnitInfo:Did not select UnitBase {0}", unit.name);
			ErrorOutput(str);
            return false;
		}

		/// <summary>
		/// Runs 20 selection-switch cases, all owned by EM_PLAYER_1. The second unit's flags go
		/// through none, action, move, attack, and move plus attack, and for each of these the
		/// first unit's flags go through none, action, move and attack.
		/// </summary>
		private bool TestSelectBetween() {
            // CurrentUnit is cleared once for all 20 cases, and each case ends by calling
            // UndoSelect on its second unit.
            UnitBase.CurrentUnit = null;
			PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
			
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, false,
				PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, true, false,
				PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, true,
				PlayerIDType.EM_PLAYER_1, false, false, false)) {
				return false;
			}


			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, false,
				PlayerIDType.EM_PLAYER_1, true, false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_1, true , false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, true, false,
				PlayerIDType.EM_PLAYER_1, true, false, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, true,
				PlayerIDType.EM_PLAYER_1, true, false, false)) {
				return false;
			}

			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, false,
				PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, true, false,
				PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, true,
				PlayerIDType.EM_PLAYER_1, false, true, false)) {
				return false;
			}

			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, false,
				PlayerIDType.EM_PLAYER_1, false, false, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_1, false, false, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, true, false,
				PlayerIDType.EM_PLAYER_1, false, false, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, true,
				PlayerIDType.EM_PLAYER_1, false, false, true)) {
				return false;
			}

			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, false,
				PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, true, false,
				PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			if(!TestSelectBetween(PlayerIDType.EM_PLAYER_1, false, false, true,
				PlayerIDType.EM_PLAYER_1, false, true, true)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Selects unit1 and then unit2. To pass, UnitBase.CurrentUnit must end up equal to unit2
		/// and unit1 must no longer show its attack or move display.
		/// </summary>
		private bool TestSelectBetween( PlayerIDType player1, bool action1, bool move1, bool attack1,
			PlayerIDType player2, bool action2, bool move2, bool attack2) {
			GameObject obj1 = new GameObject();
			MockUnit unit1 = obj1.AddComponent<MockUnit>();
			unit1.UnitGeneral = new MockRoleGeneral(player1, action1, move1, attack1);
			unit1.Select();
			// The message collects both unit names and is logged once, after both selections.
			String str = string.Format("TestSelectBetween:Select {0} First", unit1.name);
			GameObject obj2 = new GameObject();
			MockUnit unit2 = obj2.AddComponent<MockUnit>();
			unit2.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_1, action2, move2, attack2);
			unit2.Select();
			str +=  string.Format(" Select {0} After", unit2.name);
			LogOutput(str);
			// Assumes the second Select left a non-null current unit, because Equals is called on
			// it directly.
			if(!UnitBase.CurrentUnit.Equals(unit2)) {
				str = string.Format("TestSelectBetween:Still Select {0}", UnitBase.CurrentUnit.name);
				ErrorOutput(str);
				return false;
			}
            // The earlier selection must be fully undone, with both displays cleared, not only
            // replaced as the current unit.
            if (unit1.showAttack || unit1.showMove) {
                str = string.Format("TestSelectBetween:{0} not undo select", unit1.name);
                ErrorOutput(str);
                return false; 
            }
			str = string.Format("Now Selected Object = {0}", UnitBase.CurrentUnit.name);
			SuccessOutput(str);

			// Undoes unit2's selection before the next case builds its own pair.
			unit2.UndoSelect();
			return true;
		}

		/// <summary>
		/// Returns true as soon as any one of its five cases passes, and false only if all five
		/// fail. Each case pairs a player 1 unit with the action flag set against second-side flags
		/// of none, action, move, attack, and move plus attack.
		/// </summary>
		private bool TestSelectBwPlayer() {
            UnitBase.CurrentUnit = null;
			PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
			if(TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_2, false, false, false)) {
				return true;
			}
			if(TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_2, true, false, false)) {
				return true;
			}
			if(TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_2, false, true, false)) {
				return true;
			}
			if(TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_2, false, false, true)) {
				return true;
			}
			if(TestSelectBetween(PlayerIDType.EM_PLAYER_1, true, false, false,
				PlayerIDType.EM_PLAYER_2, false, true, true)) {
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Builds a player 1 attacker of type1 and a player 2 target of type2, selects the attacker
		/// and then the target. Selecting the target must leave the attacker as the current unit,
		/// with either its attack display on or its general's Attack flag set.
		/// </summary>
		private bool TestSelectAttackTarget(Unit.TypeID type1, bool action1, bool move1, bool attack1,
			Unit.TypeID type2, bool action2, bool move2, bool attack2) {
            UnitBase.CurrentUnit = null;
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
            GameObject obj1 = new GameObject();
			MockUnit attackFrom = obj1.AddComponent<MockUnit>();
			attackFrom.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_1, action1, move1, attack1);
			attackFrom.UnitGeneral.typeid = type1;
			String str = string.Format("TestSelectAttackTarget:Select {0} be Attacker", attackFrom.name);
			GameObject obj2 = new GameObject();
			MockUnit attckTarget = obj2.AddComponent<MockUnit>();
			attckTarget.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_2, action2, move2, attack2);
			attckTarget.UnitGeneral.typeid = type2;
			// The target is added to the attacker's TargetList before either Select, so it is
			// already a listed target when it is selected.
			attackFrom.TargetList.Add(attckTarget);
			attackFrom.Select();
			attckTarget.Select();
			str += string.Format(" Select Attack Target {0}", attckTarget.name);
			LogOutput(str);
			// If selecting the target had moved the selection to the target, the attacker would no
			// longer be current and the case fails.
			if(!UnitBase.CurrentUnit.Equals(attackFrom)) {
				str = string.Format("TestSelectAttackTarget:Select {0}, and undo select the Attacker {1}",
					UnitBase.CurrentUnit.name, attackFrom.name);
				ErrorOutput(str);
				return false;
			}
			// Fails only when both are false. For example, showAttack false with Attack true
			// passes, and so does showAttack true with Attack false.
			if(!attackFrom.showAttack && !attackFrom.UnitGeneral.Attack) {
				str = string.Format("TestSelectAttackTarget:{0} not in Attack Mode", attackFrom.name);
				ErrorOutput(str);
				return false;
			}
            str = string.Format("TestSelectAttackTarget:{0} Attacked and not in Attack Mode again", attackFrom.name);
            SuccessOutput(str);
            // Releases the attacker's selection so the next case starts from an unselected unit.
            attackFrom.UndoSelect();
            return true;
		}

        /// <summary>
        /// Same sequence as TestSelectAttackTarget, but the attacker is a MockAirPlayerUnit. The
        /// caller switches the UI to select mode true before using it.
        /// </summary>
        private bool TestSelectAirAttackTarget(Unit.TypeID type1, bool action1, bool move1, bool attack1,
            Unit.TypeID type2, bool action2, bool move2, bool attack2) {
            UnitBase.CurrentUnit = null;
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
            GameObject obj1 = new GameObject();
            MockAirPlayerUnit attackFrom = obj1.AddComponent<MockAirPlayerUnit>();
            attackFrom.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_1, action1, move1, attack1);
            attackFrom.UnitGeneral.typeid = type1;
            String str = string.Format("TestSelectAttackTarget:Select {0} be Attacker", attackFrom.name);
            GameObject obj2 = new GameObject();
            MockUnit attckTarget = obj2.AddComponent<MockUnit>();
            attckTarget.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_2, action2, move2, attack2);
            attckTarget.UnitGeneral.typeid = type2;
            attackFrom.TargetList.Add(attckTarget);
            attackFrom.Select();
            attckTarget.Select();
            str += string.Format(" Select Attack Target {0}", attckTarget.name);
            LogOutput(str);
            if (!UnitBase.CurrentUnit.Equals(attackFrom)) {
                str = string.Format("TestSelectAttackTarget:Select {0}, and undo select the Attacker {1}",
                    UnitBase.CurrentUnit.name, attackFrom.name);
                ErrorOutput(str);
                return false;
            }
            if (!attackFrom.showAttack && !attackFrom.UnitGeneral.Attack) {
                str = string.Format("TestSelectAttackTarget:{0} not in Attack Mode", attackFrom.name);
                ErrorOutput(str);
                return false;
            }
            str = string.Format("TestSelectAttackTarget:{0} Attacked and not in Attack Mode again", attackFrom.name);
            SuccessOutput(str);
            attackFrom.UndoSelect();
            return true;
        }


		/// <summary>
		/// Runs ten attack cases on one MockInGameUI host. In mode false, five ground types (AA
		/// gun, APC, cannon, infantry, tank) each attack an AA gun. In mode true, a bomber with its
		/// move flag set attacks each of those five ground types.
		/// </summary>
		private bool TestSelectAttackTarget() {
            UnitBase.CurrentUnit = null;
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
            GameObject obj = new GameObject();
			MockInGameUI env = obj.AddComponent<MockInGameUI>();
			env.InitEnv();
			env.SetSelectMode(false);
			if(!TestSelectAttackTarget(Unit.TypeID.EM_AAGUN, false, false, false,
				Unit.TypeID.EM_AAGUN, false, false, false)) {
				return false;
			}
			if(!TestSelectAttackTarget(Unit.TypeID.EM_APC, false, false, false,
				Unit.TypeID.EM_AAGUN, false, false, false)) {
				return false;
			}
			if(!TestSelectAttackTarget(Unit.TypeID.EM_CANNON, false, false, false,
				Unit.TypeID.EM_AAGUN, false, false, false)) {
				return false;
			}
			if(!TestSelectAttackTarget(Unit.TypeID.EM_INFANTRY, false, false, false,
				Unit.TypeID.EM_AAGUN, false, false, false)) {
				return false;
			}
			if(!TestSelectAttackTarget(Unit.TypeID.EM_TANK, false, false, false,
				Unit.TypeID.EM_AAGUN, false, false, false)) {
				return false;
			}
			// The select mode changes before the bomber cases, so the air attacker is selected
			// under mode true.
			env.SetSelectMode(true);
            if (!TestSelectAirAttackTarget(Unit.TypeID.EM_BOMBER, false, true, false,
                Unit.TypeID.EM_TANK, false, false, false)) {
                return false;
            }
            if (!TestSelectAirAttackTarget(Unit.TypeID.EM_BOMBER, false, true, false,
                Unit.TypeID.EM_AAGUN, false, false, false)) {
                return false;
            }
            if (!TestSelectAirAttackTarget(Unit.TypeID.EM_BOMBER, false, true, false,
                Unit.TypeID.EM_INFANTRY, false, false, false)) {
                return false;
            }
            if (!TestSelectAirAttackTarget(Unit.TypeID.EM_BOMBER, false, true, false,
                Unit.TypeID.EM_CANNON, false, false, false)) {
                return false;
            }
            if (!TestSelectAirAttackTarget(Unit.TypeID.EM_BOMBER, false, true, false,
                Unit.TypeID.EM_APC, false, false, false)) {
                return false;
            }
            // Destroying the host GameObject removes the MockInGameUI only after all ten cases
            // have finished.
            UnityEngine.Object.Destroy(obj);
            return true;
		}

		/// <summary>
		/// Four ground attackers (APC, cannon, infantry, tank), each with the move flag set, try to
		/// target a bomber. Each case builds its own UI host in the helper.
		/// </summary>
		private bool TestSelectNotAttackTarget() {
            UnitBase.CurrentUnit = null;
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
            if (!TestSelectNotAttackTarget(Unit.TypeID.EM_APC, false, true, false,
                Unit.TypeID.EM_BOMBER, false, false, false)) {
                return false;
            }
            if (!TestSelectNotAttackTarget(Unit.TypeID.EM_CANNON, false, true, false,
                Unit.TypeID.EM_BOMBER, false, false, false)) {
                return false;
            }
            if (!TestSelectNotAttackTarget(Unit.TypeID.EM_INFANTRY, false, true, false,
    Unit.TypeID.EM_BOMBER, false, false, false)) {
                return false;
            }
            if (!TestSelectNotAttackTarget(Unit.TypeID.EM_TANK, false, true, false,
    Unit.TypeID.EM_BOMBER, false, false, false)) {
                return false;
            }
            return true;
		}

		/// <summary>
		/// Selects a ground attacker and then an air unit that is not in its TargetList. To pass,
		/// the attacker must stay current and keep its attack display, and its general's Attack
		/// flag must stay false.
		/// </summary>
		private bool TestSelectNotAttackTarget(Unit.TypeID type1, bool action1, bool move1, bool attack1,
			Unit.TypeID type2, bool action2, bool move2, bool attack2) {
			GameObject obj = new GameObject();
			MockInGameUI env = obj.AddComponent<MockInGameUI>();
			env.InitEnv();
			env.SetSelectMode(false);
            UnitBase.CurrentUnit = null;
			PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
			GameObject obj1 = new GameObject();
			MockUnit attackFrom = obj1.AddComponent<MockUnit>();
			attackFrom.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_1, action1, move1, attack1);
			attackFrom.UnitGeneral.typeid = type1;
			String str = string.Format("TestSelectNotAttackTarget:Select {0} as Attacker", attackFrom.name);
			GameObject obj2 = new GameObject();
			// Unlike the attack-target helpers, the air target is never added to
			// attackFrom.TargetList.
			MockAirPlayerUnit attckTarget = obj2.AddComponent<MockAirPlayerUnit>();
			attckTarget.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_2, action2, move2, attack2);
			attckTarget.UnitGeneral.typeid = type2;
			attackFrom.Select();
			attckTarget.Select();
			str += string.Format(" Select Attack Target {0}", attckTarget.name);
			LogOutput(str);
			if(!UnitBase.CurrentUnit.Equals(attackFrom)) {
				str = string.Format("TestSelectNotAttackTarget:Current Select {0}, Should Select {1}",
					UnitBase.CurrentUnit.name, attackFrom.name);
				ErrorOutput(str);
				return false;
			}
			// Stricter than the attack-target check: showAttack must be true on its own, because
			// the attacker is expected to remain in attack mode.
			if(!attackFrom.showAttack) {
				str = string.Format("TestSelectNotAttackTarget:{0} not in Attack Mode", attackFrom.name);
				ErrorOutput(str);
				return false;
			}
			// A set Attack flag would mean the attack went ahead against a target that is not in
			// the list, so the case fails.
			if(attackFrom.UnitGeneral.Attack) {
				str = string.Format("{0}({1}) Attack {2}({3})", attackFrom.name, type1, attckTarget.name, type2);
				ErrorOutput(str);
				return false;
			}
			str = string.Format("TestSelectNotAttackTarget:{0} can not Attacked {1}, and do nothing",
				attackFrom.name, attckTarget.name);
			SuccessOutput(str);
			attackFrom.UndoSelect();
            // Destroys the MockInGameUI component created at the start of this helper.
            UnityEngine.Object.Destroy(env);
            return true; 
		}

        /// <summary>
        /// An AA gun targets a bomber that is in its TargetList, under land select mode. It must
        /// stay the current unit with either its attack display on or Attack set, the same rule as
        /// TestSelectAttackTarget.
        /// </summary>
        private bool TestAAGunAttackTarget() {
            UnitBase.CurrentUnit = null;
            PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
            GameObject obj = new GameObject();
            MockInGameUI env = obj.AddComponent<MockInGameUI>();
            env.InitEnv();
            env.SetSelectMode(false);
            GameObject obj1 = new GameObject();
            MockUnit attackFrom = obj1.AddComponent<MockUnit>();
            attackFrom.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_1, false, false, false);
            attackFrom.UnitGeneral.typeid = Unit.TypeID.EM_AAGUN;
            GameObject obj2 = new GameObject();
            MockAirPlayerUnit attckTarget = obj2.AddComponent<MockAirPlayerUnit>();
            attckTarget.UnitGeneral = new MockRoleGeneral(PlayerIDType.EM_PLAYER_2, false, false, false);
            attckTarget.UnitGeneral.typeid = Unit.TypeID.EM_BOMBER;
            // Listing the bomber as a target is what sets this case apart from
            // TestSelectNotAttackTarget, where ground units select a bomber that is not listed.
            attackFrom.TargetList.Add(attckTarget);
            attackFrom.Select();
            attckTarget.Select();
            String str = string.Format(
                "TestAAGunAttackTarget:AAGun{0} Select Attack Target {1}", attackFrom.name,  attckTarget.name);
            LogOutput(str);
            if (!UnitBase.CurrentUnit.Equals(attackFrom)) {
                str = string.Format("TestAAGunAttackTarget:Select {0}, and undo select the Attacker {1}",
                    UnitBase.CurrentUnit.name, attackFrom.name);
                ErrorOutput(str);
                return false;
            }
            if (!attackFrom.showAttack && !attackFrom.UnitGeneral.Attack) {
                str = string.Format("TestAAGunAttackTarget:{0} not in Attack Mode", attackFrom.name);
                ErrorOutput(str);
                return false;
            }
            str = string.Format("TestAAGunAttackTarget:{0} Attacked and not in Attack Mode again", attackFrom.name);
            SuccessOutput(str);
            attackFrom.UndoSelect();
            UnityEngine.Object.Destroy(env);
            return true;
        }

		/// <summary>
		/// Runs 42 movement cases. First an area-to-area move for six unit types. Then a move onto
		/// a base, and a move off a base, for tank, AA gun, cannon, APC, infantry and bomber, each
		/// against a fortress, a stronghold and an airport. The moving unit is always EM_GER and
		/// EM_PLAYER_1, and every base starts owned by EM_ALI and EM_PLAYER_2.
		/// </summary>
		private bool TestMove() {
			if(!TestArea2AreaMove(Unit.TypeID.EM_AAGUN)) {
				return false;
			}
			if(!TestArea2AreaMove(Unit.TypeID.EM_APC)) {
				return false;
			}
			if(!TestArea2AreaMove(Unit.TypeID.EM_BOMBER)) {
				return false;
			}
			if(!TestArea2AreaMove(Unit.TypeID.EM_CANNON)) {
				return false;
			}
			if(!TestArea2AreaMove(Unit.TypeID.EM_INFANTRY)) {
				return false;
			}
			if(!TestArea2AreaMove(Unit.TypeID.EM_TANK)) {
				return false;
			}
			// Every base case passes EM_GER and EM_PLAYER_1 as the unit's side and EM_ALI and
			// EM_PLAYER_2 as the base's starting owner, so a move onto a base is always onto an
			// opposing base.
			if(!TestArea2BaseMove(Unit.TypeID.EM_TANK, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_TANK, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_TANK, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestArea2BaseMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestArea2BaseMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestArea2BaseMove(Unit.TypeID.EM_APC, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_APC, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_APC, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestArea2BaseMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestArea2BaseMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestArea2BaseMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestBase2AreaMove(Unit.TypeID.EM_TANK, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_TANK, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_TANK, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
		
			if(!TestBase2AreaMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_AAGUN, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestBase2AreaMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_CANNON, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestBase2AreaMove(Unit.TypeID.EM_APC, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_APC, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_APC, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestBase2AreaMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_INFANTRY, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}

			if(!TestBase2AreaMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_FORTRESS, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_STRONGHOLD, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			if(!TestBase2AreaMove(Unit.TypeID.EM_BOMBER, StrongPointType.EM_AIRPORT, 
				NationID.EM_GER, PlayerIDType.EM_PLAYER_1, NationID.EM_ALI, PlayerIDType.EM_PLAYER_2)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the test hex map, places a unit on a randomly chosen area and moves it to a later
		/// area with TakeMove. The unit's position key must then match the destination, the source
		/// area's slot for the unit's layer must be empty, and the destination's slot must be
		/// filled.
		/// </summary>
		private bool TestArea2AreaMove(Unit.TypeID type) {
            TestHexArea test = new TestHexArea();
            test.InitEnvTestEnemyAround();
			// Seeds from the current millisecond (0 to 999), so the chosen areas differ between
			// runs, and two runs in the same millisecond pick the same areas.
			UnityEngine.Random.seed = DateTime.Now.Millisecond;
			GameObject obj =  new GameObject();
			UnitBase unit;
			// Bombers use the air mock so that they land in the Air slot, and every other type
			// uses MockUnit.
			if(type == Unit.TypeID.EM_BOMBER) {
				unit = obj.AddComponent<MockAirPlayerUnit>();
			} else {
				unit = obj.AddComponent<MockUnit>();
			}
			// The integer RandomRange includes its minimum and excludes its maximum, so frompos is
			// in 0 to Count-2 and topos in frompos+1 to Count-1, which keeps the two areas
			// distinct. For example, with 10 areas, frompos 4 gives topos 5 to 9. This needs at
			// least two areas, or no area matches topos and node1 stays null.
			int frompos = UnityEngine.Random.RandomRange(0, HexAreaManager.AreaDataList.Count - 1);
			int topos = UnityEngine.Random.RandomRange(frompos + 1, HexAreaManager.AreaDataList.Count);
			int count = 0;
			HexArea node = null;
            // Positions are counted in the enumeration order of AreaDataList.Values, and the area
            // at index frompos becomes the start.
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
                if (count == frompos) {
					// The general is built with the start area as its position, and UpdateAreaInfo
					// runs once that position is set and before any move.
					unit.UnitGeneral = new MockRoleGeneral(type, false, false, false, it); 
					node = it;
					unit.UpdateAreaInfo();
					break;
				}
				count++;
			}
			String str = string.Format(
				"TestArea2AreaMove:Unit Type = {0}, At({1}, {2}), Area Air = {3}, Land = {4}, Sea = {5}",
				type, node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea);
			LogOutput(str);
			count = 0;
			HexArea node1 = null;
            // This loop has no break: TakeMove runs once, when count reaches topos, and the
            // remaining iterations only increment count.
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
				if(count == topos) {
					unit.TakeMove(it);
					node1 = it;                    
				}
				count++;
			}
			// Areas are compared by HexPos.Key(), not by object reference.
			if(unit.UnitGeneral.Position.HexPos.Key() != node1.HexPos.Key()) {
				str = string.Format(
					"TestArea2AreaMove:Unit Leav Area({0}, {1}), to Area({2}, {3}), At({4}, {5}))",
					node.HexPos.x, node.HexPos.y, node1.HexPos.x, node1.HexPos.y,
					unit.UnitGeneral.Position.HexPos.x,unit.UnitGeneral.Position.HexPos.y);
				ErrorOutput(str);
				return false;
			}
			// After the move, the source area must no longer hold the unit in its layer: Air for a
			// bomber, Land for the five ground types, Sea for a battleship or carrier.
			if(type == Unit.TypeID.EM_BOMBER && node.Air != null) {
				str = string.Format(
						"TestArea2AreaMove:Unit {0}, Leav Area({1}, {2}), but Area air = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Air);
				ErrorOutput(str);
				return false;
			}
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_CANNON || type == Unit.TypeID.EM_INFANTRY || 
					type == Unit.TypeID.EM_TANK) {
				if(node.Land != null) {
					str = string.Format(
						"TestArea2AreaMove:Unit {0}, Leav Area({1}, {2}), but Area Land = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Land);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BATTLESHIP || type == Unit.TypeID.EM_CARRIER) {
				if(node.Sea != null) {
					str = string.Format(
						"TestArea2AreaMove:Unit {0}, Leav Area({1}, {2}), but Area Sea = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Sea);
					ErrorOutput(str);
					return false;
				}
			}
			// The same layer rule applied to the destination, which must now hold something in
			// that slot.
			if(type == Unit.TypeID.EM_BOMBER && node1.Air == null) {
				str = string.Format(
						"TestArea2AreaMove:Unit {0}, To Area({1}, {2}), but Area air = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Air);
				ErrorOutput(str);
				return false;
			}
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_CANNON || type == Unit.TypeID.EM_INFANTRY || 
					type == Unit.TypeID.EM_TANK) {
				if(node1.Land == null) {
					str = string.Format(
						"TestArea2AreaMove:Unit {0}, Leav Area({1}, {2}), but Area Land = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Land);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BATTLESHIP || type == Unit.TypeID.EM_CARRIER) {
				if(node1.Sea == null) {
					str = string.Format(
						"TestArea2AreaMove:Unit {0}, Leav Area({1}, {2}), but Area Sea = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Sea);
					ErrorOutput(str);
					return false;
				}
			}

			str = string.Format("TestArea2AreaMove:Unit Leav Area({0}, {1}) Air = {2}, Land = {3}, Sea = {4}" +
				" To Area({5}, {6}), Air = {7}, Land = {8}, Sea = {9}",
				node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea,
				node1.HexPos.x, node1.HexPos.y, node1.Air, node1.Land, node1.Sea);
			SuccessOutput(str);
			// Area bookkeeping is reset before the GameObject is destroyed, and the test map is
			// released last.
			unit.ResetAreaInfo();
			UnityEngine.Object.Destroy(obj);
            test.ReleaseEnvTestEnemyAround();
            return true;
		}

		/// <summary>
		/// Places a unit on a random area and moves it onto a new base that replaces a later area
		/// at the same coordinates. The base is a HexAirPort for airports and a HexBasePoint
		/// otherwise, owned by InitNation and InitPlayer with no current owner. Tank, AA gun, APC
		/// and infantry must take over the base's current nation and player, and bomber and cannon
		/// must not.
		/// </summary>
		private bool TestArea2BaseMove(Unit.TypeID type, StrongPointType basetype, NationID nation, 
			PlayerIDType player, NationID InitNation, PlayerIDType InitPlayer) {
            TestHexArea test = new TestHexArea();
            test.InitEnvTestEnemyAround();
			UnityEngine.Random.seed = DateTime.Now.Millisecond;
			GameObject obj =  new GameObject();
			UnitBase unit;
			if(type == Unit.TypeID.EM_BOMBER) {
				unit = obj.AddComponent<MockAirPlayerUnit>();
			} else if(type == Unit.TypeID.EM_CANNON) {
				unit = obj.AddComponent<MockCannonUnit>();
			} else {
				unit = obj.AddComponent<MockUnit>();
			}
			// Same index scheme as TestArea2AreaMove: topos is always greater than frompos, and at
			// least two areas are needed.
			int frompos = UnityEngine.Random.RandomRange(0, HexAreaManager.AreaDataList.Count - 1);
			int topos = UnityEngine.Random.RandomRange(frompos + 1, HexAreaManager.AreaDataList.Count);
			int count = 0;
			HexArea node = null;
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
				if (count == frompos) {
					unit.UnitGeneral = new MockRoleGeneral(type, false, false, false, it); 
					// Nation and player are overwritten after construction, because the ownership
					// checks compare against these values.
					unit.UnitGeneral.country = nation;
				    unit.UnitGeneral.player = player;
					node = it;
					unit.UpdateAreaInfo();
					break;
				}
				count++;
			}
			String str = string.Format(
				"TestArea2BaseMove:Unit Type = {0}, At({1}, {2}), Area Air = {3}, Land = {4}, Sea = {5}",
				type, node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea);
			LogOutput(str);
			count = 0;
			HexArea node1 = null;
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
				if(count == topos) {
                    // The base is built from scratch and takes only the coordinates of the area it
                    // replaces. Its current owner starts as EM_PLAYER_NONE and EM_NONE, so any
                    // later match with the unit's side comes from the move.
                    if (basetype == StrongPointType.EM_AIRPORT) {
                        node1 = new HexAirPort() {
                            AreaType = basetype,
                            Player = InitPlayer,
                            Nation = InitNation,
                            CurrentPlayer = PlayerIDType.EM_PLAYER_NONE,
                            CurrentNation = NationID.EM_NONE
                        };
                    } else {
                        node1 = new HexBasePoint() {
                            AreaType = basetype,
                            Player = InitPlayer,
                            Nation = InitNation,
                            CurrentPlayer = PlayerIDType.EM_PLAYER_NONE,
                            CurrentNation = NationID.EM_NONE
                        };
                    }
                    
                    node1.HexPos.x = it.HexPos.x;
                    node1.HexPos.y = it.HexPos.y;
                    break;
				}
				count++;
			}
            // Storing the base under the replaced area's key, before TakeMove, makes lookups by
            // position find the base instead of the original area.
            HexAreaManager.AreaDataList[node1.HexPos.Key()] = node1;
            unit.TakeMove(node1);
            if(unit.UnitGeneral.Position.HexPos.Key() != node1.HexPos.Key()) {				
                str = string.Format("TestArea2BaseMove:Unit Leav Area({0}, {1}), to Area({2}, {3}), At({4}, {5}))",
                    node.HexPos.x, node.HexPos.y, node1.HexPos.x, node1.HexPos.y,
                    unit.UnitGeneral.Position.HexPos.x, unit.UnitGeneral.Position.HexPos.y);
                ErrorOutput(str);
                return false;
            }
			// Infantry, tanks, APCs and AA guns are expected to take over the base's current
			// nation.
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_INFANTRY || type == Unit.TypeID.EM_TANK) {
                // For example, a GER tank moving onto an ALI fortress must leave CurrentNation
                // equal to EM_GER.
                if (((HexBasePoint)node1).CurrentNation != unit.UnitGeneral.country) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0} Nation {1}, AreaType = {2}, CurrentNation = {3}, AreaNation = {4}",
                        type, nation, node1.AreaType, ((HexBasePoint)node1).CurrentNation, ((HexBasePoint)node1).Nation);
					ErrorOutput(str);
					return false;
				}
			}
			// The same four types must also set the base's CurrentPlayer to their own player,
			// EM_PLAYER_1 in every TestMove case.
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_INFANTRY || type == Unit.TypeID.EM_TANK) {
                if (((HexBasePoint)node1).CurrentPlayer != unit.UnitGeneral.player) {
					str = string.Format(
						"TestArea2BaseMove:Unit{0} Player {1}, AreaType = {2}, CurrentPlayer = {3}, AreaPlayer = {4}",
                        type, player, node1.AreaType, ((HexBasePoint)node1).CurrentPlayer, ((HexBasePoint)node1).Player);
					ErrorOutput(str);
					return false;
				}
			}
			// A bomber or a cannon must not capture the base. For example, after a GER bomber
			// moves onto an ALI airport, CurrentNation must still differ from EM_GER.
			if(type == Unit.TypeID.EM_BOMBER || type == Unit.TypeID.EM_CANNON) {
                if (((HexBasePoint)node1).CurrentNation == nation) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0} Nation {1}, AreaType = {2}, CurrentNation = {3}, AreaNation = {4}",
                        type, nation, node1.AreaType, ((HexBasePoint)node1).CurrentNation, ((HexBasePoint)node1).Nation);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BOMBER || type == Unit.TypeID.EM_CANNON) {
                if (((HexBasePoint)node1).CurrentPlayer == player) {
					str = string.Format(
						"TestArea2BaseMove:Unit{0} Player {1}, AreaType = {2}, CurrentPlayer = {3}, AreaPlayer = {4}",
						type, player, node1.AreaType, ((HexBasePoint)node1).CurrentPlayer, ((HexBasePoint)node1).Player);
					ErrorOutput(str);
					return false;
				}
			}
			// After the ownership checks come the same layer checks as in the area-to-area move,
			// applied to the source area and then to the base.
			if(type == Unit.TypeID.EM_BOMBER && node.Air != null) {
				str = string.Format(
						"TestArea2BaseMove:Unit {0}, Leav Area({1}, {2}), but Area air = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Air);
				ErrorOutput(str);
				return false;
			}
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_CANNON || type == Unit.TypeID.EM_INFANTRY || 
					type == Unit.TypeID.EM_TANK) {
				if(node.Land != null) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0}, Leav Area({1}, {2}), but Area Land = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Land);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BATTLESHIP || type == Unit.TypeID.EM_CARRIER) {
				if(node.Sea != null) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0}, Leav Area({1}, {2}), but Area Sea = {3}",
						type, node.HexPos.x, node.HexPos.y, node.Sea);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BOMBER && node1.Air == null) {
				str = string.Format(
						"TestArea2BaseMove:Unit {0}, To Area({1}, {2}), but Area air = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Air);
				ErrorOutput(str);
				return false;
			}
			if(type == Unit.TypeID.EM_AAGUN || type == Unit.TypeID.EM_APC || 
				type == Unit.TypeID.EM_CANNON || type == Unit.TypeID.EM_INFANTRY || 
					type == Unit.TypeID.EM_TANK) {
				if(node1.Land == null) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0}, Leav Area({1}, {2}), but Area Land = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Land);
					ErrorOutput(str);
					return false;
				}
			}
			if(type == Unit.TypeID.EM_BATTLESHIP || type == Unit.TypeID.EM_CARRIER) {
				if(node1.Sea == null) {
					str = string.Format(
						"TestArea2BaseMove:Unit {0}, Leav Area({1}, {2}), but Area Sea = {3}",
						type, node1.HexPos.x, node1.HexPos.y, node1.Sea);
					ErrorOutput(str);
					return false;
				}
			}

			str = string.Format("TestArea2AreaMove:Unit Leav Area({0}, {1}) Air = {2}, Land = {3}, Sea = {4}" +
				" To Area({5}, {6}), Air = {7}, Land = {8}, Sea = {9}",
				node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea,
				node1.HexPos.x, node1.HexPos.y, node1.Air, node1.Land, node1.Sea);
			SuccessOutput(str);
            unit.ResetAreaInfo();
			UnityEngine.Object.Destroy(obj);
            test.ReleaseEnvTestEnemyAround();
			return true;
		}

		/// <summary>
		/// Replaces a random area with a new base, starts the unit on that base, and moves it to a
		/// later plain area. The unit must arrive at the destination key, and the base's ownership
		/// must pass the nation and player conditions below.
		/// </summary>
		private bool TestBase2AreaMove(Unit.TypeID type, StrongPointType basetype, NationID nation, 
			PlayerIDType player, NationID InitNation, PlayerIDType InitPlayer) {
            TestHexArea test = new TestHexArea();
            test.InitEnvTestEnemyAround();
			UnityEngine.Random.seed = DateTime.Now.Millisecond;
			GameObject obj =  new GameObject();
			UnitBase unit;
			if(type == Unit.TypeID.EM_BOMBER) {
				unit = obj.AddComponent<MockAirPlayerUnit>();
			} else {
				unit = obj.AddComponent<MockUnit>();
			}
			// Same index scheme as the other movement helpers, so the base and the destination are
			// always different areas.
			int frompos = UnityEngine.Random.RandomRange(0, HexAreaManager.AreaDataList.Count - 1);
			int topos = UnityEngine.Random.RandomRange(frompos + 1, HexAreaManager.AreaDataList.Count);
			int count = 0;
			HexArea node = null;
            // The base built here takes the place of the area it in AreaDataList, and the unit is
            // placed on the base.
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
				if (count == frompos) { 
                    node = it;
                    if (basetype == StrongPointType.EM_AIRPORT) {
                        node = new HexAirPort() {
                            AreaType = basetype,
                            Player = InitPlayer,
                            Nation = InitNation,
                            CurrentPlayer = PlayerIDType.EM_PLAYER_NONE,
                            CurrentNation = NationID.EM_NONE
                        };
                        node.HexPos.x = it.HexPos.x;
                        node.HexPos.y = it.HexPos.y;
                    } else {
                        node = new HexBasePoint() {
                            AreaType = basetype,
                            Player = InitPlayer,
                            Nation = InitNation,
                            CurrentPlayer = PlayerIDType.EM_PLAYER_NONE,
                            CurrentNation = NationID.EM_NONE
                        };
                        node.HexPos.x = it.HexPos.x;
                        node.HexPos.y = it.HexPos.y;
                    }
					// The general's starting position is the new base, not the area it replaced.
					unit.UnitGeneral = new MockRoleGeneral(type, false, false, false, node); 
					unit.UnitGeneral.country = nation;
				    unit.UnitGeneral.player = player;
					break;
				}
				count++;
			}
            // The base goes into AreaDataList before UpdateAreaInfo, so the unit is registered on
            // the base that the position lookups will return.
            HexAreaManager.AreaDataList[node.HexPos.Key()] = node;
            unit.UpdateAreaInfo();
			String str = string.Format(
				"TestBase2AreaMove:Unit Type = {0}, At({1}, {2}), Area Air = {3}, Land = {4}, Sea = {5}",
				type, node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea);
			LogOutput(str);
			count = 0;
			HexArea node1 = null;
            // TakeMove runs inside the loop at index topos, with no break, and node1 keeps that
            // area.
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
				if(count == topos) {
					unit.TakeMove(it);
					node1 = it;
				}
				count++;
			}
            // node1 already sits under its own key, so this write leaves the entry pointing at the
            // same object, and TakeMove is then called a second time with the same destination.
            HexAreaManager.AreaDataList[node1.HexPos.Key()] = node1;
            unit.TakeMove(node1);
            if (unit.UnitGeneral.Position.HexPos.Key() != node1.HexPos.Key()) {
                str = string.Format("TestBase2AreaMove:Unit Leav Area({0}, {1}), to Area({2}, {3}), At({4}, {5}))",
                    node.HexPos.x, node.HexPos.y, node1.HexPos.x, node1.HexPos.y,
                    unit.UnitGeneral.Position.HexPos.x, unit.UnitGeneral.Position.HexPos.y);
                ErrorOutput(str);
                return false;
            }
            // Fails only when both conditions hold: CurrentNation differs from the unit's country
            // and Nation differs from InitNation. For example, with CurrentNation EM_NONE and
            // Nation still EM_ALI, which equals InitNation, the second condition is false and the
            // case passes.
            if (((HexBasePoint)node).CurrentNation != unit.UnitGeneral.country
                && ((HexBasePoint)node).Nation != InitNation) {
				str = string.Format(
					"TestBase2AreaMove:Unit {0} Nation {1}, AreaType = {2}, CurrentNation = {3}, AreaNation = {4}",
                    type, nation, node.AreaType, ((HexBasePoint)node).CurrentNation, ((HexBasePoint)node).Nation);
				ErrorOutput(str);
				return false;
			}
            // The same two-part rule for the player: it fails only if CurrentPlayer differs from
            // player and Player differs from InitPlayer.
            if (((HexBasePoint)node).CurrentPlayer != player
                && ((HexBasePoint)node).Player != InitPlayer) {
				str = string.Format(
					"TestBase2AreaMove:Unit{0} Player {1}, AreaType = {2}, CurrentPlayer = {3}, AreaPlayer = {4}",
                    type, player, node.AreaType, ((HexBasePoint)node).CurrentPlayer, ((HexBasePoint)node).Player);
				ErrorOutput(str);
				return false;
			}
			str = string.Format("TestBase2AreaMove:Unit Leav Area({0}, {1}) Air = {2}, Land = {3}, Sea = {4}" +
				" To Area({5}, {6}), Air = {7}, Land = {8}, Sea = {9}",
				node.HexPos.x, node.HexPos.y, node.Air, node.Land, node.Sea,
				node1.HexPos.x, node1.HexPos.y, node1.Air, node1.Land, node1.Sea);
			SuccessOutput(str);
            unit.ResetAreaInfo();
			UnityEngine.Object.Destroy(obj);
            test.ReleaseEnvTestEnemyAround();
            return true;
		}

        /// <summary>
        /// Drops a tank general marked as airborne onto a random area through the mock unit
        /// manager. Afterwards the area's Land slot must hold a unit whose general is that same
        /// general, with isAirBorne cleared.
        /// </summary>
        private bool TestAirBorne() {
            TestHexArea testenv = new TestHexArea();
            testenv.InitEnvTestEnemyAround();
            GameObject obj = new GameObject();
            MockUnitManager mockManager = obj.AddComponent<MockUnitManager>();
            // Initialize is called after the MockUnitManager component exists on its GameObject.
            UnitManager.Initialize();
            UnityEngine.Random.seed = DateTime.Now.Millisecond;
            // pos is in 0 to Count-1. The loop below has no break, so node is the one area whose
            // index equals pos, and it stays null if the map is empty.
            int pos = UnityEngine.Random.RandomRange(0, HexAreaManager.AreaDataList.Count);
            int count = 0;
            HexArea node = null;
            foreach (HexArea it in HexAreaManager.AreaDataList.Values) {
                if (count == pos) {
                    node = it;
                }
                count++;
            }
            MockRoleGeneral unitgeneral = new MockRoleGeneral(Unit.TypeID.EM_TANK, false, false, false, node);
            unitgeneral.isAirBorne = true;
            string str = string.Format("TestAirBorne:AirBorne to Area({0}, {1})", node.HexPos.x, node.HexPos.y);
            LogOutput(str);
            mockManager.AirBorne(unitgeneral, node);
            // AirBorne must have put a unit into the area's Land slot; a null slot means nothing
            // landed.
            if(node.Land == null) {
				str = string.Format("TestAirBorne:AirBorne Area({0}, {1}), Land == null", node.HexPos.x, node.HexPos.y);
				ErrorOutput(str);
                return false;
            }
			if(!node.Land.UnitGeneral.Equals(unitgeneral)) {
				str = string.Format("TestAirBorne:AirBorne Area({0}, {1}), Land General Wrong", node.HexPos.x, node.HexPos.y);
				ErrorOutput(str);
                return false;
			}
			// After a completed drop the general must no longer be marked airborne.
			if(node.Land.UnitGeneral.isAirBorne) {
				str = "TestAirBorne:AirBorne but isAirBorne still true";
				ErrorOutput(str);
                return false;
			}
			str = string.Format("TestAirBorne:AirBorne Area({0}, {1})", node.HexPos.x, node.HexPos.y);
			SuccessOutput(str);
            // Destroys whatever the static DeployManager.CurDeployObj holds and clears it, so
            // TestDeploy's checks on that static are not affected by this test.
            UnityEngine.Object.Destroy(DeployManager.CurDeployObj);
            DeployManager.CurDeployObj = null;
            UnityEngine.Object.Destroy(obj);
            testenv.ReleaseEnvTestEnemyAround();
			return true;
		}

        /// <summary>
        /// Builds a unit manager, a deploy manager and a deploy object that holds a MockGeneral.
        /// Selecting the object must make it DeployManager.CurDeployObj. After the unit manager
        /// deploys the general and Confirm runs, CurDeployObj must be null and the general's Deploy
        /// flag must be true.
        /// </summary>
        private bool TestDeploy() {
            GameObject unitmanagerobj = new GameObject();
            MockUnitManager mockUnitManager = unitmanagerobj.AddComponent<MockUnitManager>();
            // As in TestAirBorne, UnitManager.Initialize runs after the mock manager component has
            // been added.
            UnitManager.Initialize();

            GameObject deployManageobj =new GameObject();
            MockDeployManager mockDeployManager = deployManageobj.AddComponent<MockDeployManager>();
            GameObject obj = new GameObject();
            MockDeployObject mockDeployObj = obj.AddComponent<MockDeployObject>();
            MockGeneral general = new MockGeneral(false);

            mockDeployObj.general =  general;
            mockDeployObj.Select();
            String str;
            // Calls Equals on the static directly, so a Select that left CurDeployObj null ends
            // the test with an exception, not a failure message.
            if (!DeployManager.CurDeployObj.Equals(mockDeployObj)) {
                str = string.Format("TestDeploy:Select DeployObject = {0}, but CurDeployObj = {1}",
                    mockDeployObj, DeployManager.CurDeployObj);
                ErrorOutput(str);
                return false;
            }
            // The deployed unit object is attached to the current deploy object before Confirm,
            // which is the order in which Confirm finds it.
            DeployManager.CurDeployObj.UnitObj = mockUnitManager.Deploy(general);
            mockDeployManager.Confirm();
            // Confirm must release the current deploy object by clearing the static.
            if (DeployManager.CurDeployObj != null) {
                str = string.Format("TestDeploy:Confirm Deploy, but CurDeployObj = {0}, should be null",
                    DeployManager.CurDeployObj);
                ErrorOutput(str);
                return false;
            }
			// Confirm must also mark the general as deployed.
			if(!general.Deploy) {
				str = string.Format("TestDeploy:Confirm Deploy, general Deploy should be true, but now = {0}",
					general.Deploy);
				ErrorOutput(str);
				return false;
			}
            UnityEngine.Object.Destroy(unitmanagerobj);
            UnityEngine.Object.Destroy(deployManageobj);
            UnityEngine.Object.Destroy(obj);
			// CurDeployObj has already been checked to be null, so the message reports null for
			// it.
			str = string.Format("TestDeploy:Confirm Deploy, general = {0}, CurDeployObj = {1}",
				general.Deploy, DeployManager.CurDeployObj);
			SuccessOutput(str);
            return true;
        }
	}
}
