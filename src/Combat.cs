/*
 * Coordinates one unit attacking another on the hex map through static state. CombatBetweenUnits
 * takes the input lock, decides whether the defender strikes back, resolves damage with
 * SkillAction, starts the attack animations and passes the results to RemoteAttack. AttackFinish
 * does nothing until the animations its case needs report finished; then it shows damage,
 * experience or explosions, clears the pair and releases the lock. The static fields hold a single
 * attacker/defender pair, and the input lock keeps a second call from overwriting it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combat {

	/// <summary>
	/// Set by CombatBetweenUnits and cleared by AttackFinish; null means no combat is pending.
	/// </summary>
	private static UnitBase Attacker = null;
	private static UnitBase Defender;
	/// <summary>
	/// False from the start of a combat until AttackFinish completes one of its cases; read through
	/// IsActionOver.
	/// </summary>
	private static bool ActionOver;

	public static void CombatBetweenUnits(UnitBase Atk, UnitBase Def)
	{
		// Returns without doing anything while any input lock is held, such as one left by a
		// combat that is still animating.
		if(UIInputManager.GetIt().GetLock())
		{
			return;
		}	
		UIInputManager.GetIt().Lock("UnitAttack");

		Attacker = Atk;
		Defender = Def;
	
		HexArea area = Def.UnitGeneral.Position;        
        // Enemies of the defender within its troop's attack range, that is, the units it could hit
        // back.
        List<UnitBase> units = area.EnemyAround(Def.UnitGeneral.player, Def.GetGeneralUnit().typeid, UnitMgr.GetIt().FindUnit(Def.UnitGeneral.Troop).AttackRange);
	
		bool counterAttack = false;
		for (int i = 0; i < units.Count; i++)
        {
			// An AA gun attacking a bomber gets a counterattack only when both share a hex;
			// otherwise the attacker must be in the list. The loop runs only on a non-empty list,
			// so with no enemies in range there is no counterattack even in the shared-hex case.
			if(Def.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER && Atk.GetGeneralUnit().typeid == Unit.TypeID.EM_AAGUN)
			{
				if(Atk.UnitGeneral.Position.HexPos.Key() == Def.UnitGeneral.Position.HexPos.Key())
				{
					counterAttack = true;
					break;
				}
			}
			else if(units[i].GetCoord().Key() == Atk.GetCoord().Key())
            {
                counterAttack = true;
                break;
            }
        }
		// A cannon defender never strikes back against a bomber.
		if(Atk.UnitGeneral.typeid == Unit.TypeID.EM_BOMBER && Defender.UnitGeneral.typeid == Unit.TypeID.EM_CANNON)
		{
			counterAttack = false;
		}
		int Damage = 0;
		int TroopLost = 0;
		// SkillAction fills in Damage and TroopLost; counterAttack is passed along too.
		SkillAction.SkillEffect(Atk.UnitGeneral, Def.UnitGeneral, ref Damage, ref TroopLost, counterAttack);
		
		// The attacker's animation targets the defender's hex position.
		Attacker.StartCoroutine(Attacker.Attack(area.HexPos.Pos(), 0));
		
		//counter attack
		if(Attacker.GetGeneralUnit().typeid != Unit.TypeID.EM_BOMBER && counterAttack)
		{	
			// Taken for any non-bomber attacker when counterAttack is true; a bomber draws return
			// fire only from an AA gun defender.
			Defender.StartCoroutine(Defender.Attack(Attacker.UnitGeneral.Position.HexPos.Pos(), .5f));
		}
		else if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER && Defender.GetGeneralUnit().typeid == Unit.TypeID.EM_AAGUN && counterAttack)
		{
			Defender.StartCoroutine(Defender.Attack(Attacker.UnitGeneral.Position.HexPos.Pos(), .5f));
		}
		
		// Hands the computed damage, the troop loss and the defender's DeltaExp and DeltaSkill to
		// the attacker.
		Attacker.RemoteAttack(Defender, Damage, TroopLost, Defender.UnitGeneral.DeltaExp, Defender.UnitGeneral.DeltaSkill);

		// Cleared last, so IsActionOver stays false until AttackFinish completes.
		ActionOver = false;
	}
	
	public static void AttackFinish()
	{
		// With no pending pair, only the attack lock is released, so such a call still unblocks
		// input.
		if(Attacker == null || Defender == null)
		{
			UIInputManager.GetIt().UnLock("UnitAttack");
			return;
		}

        // Recomputes counterAttack with the same rules as CombatBetweenUnits, without the
        // bomber-versus-cannon override, to decide whether to wait for the defender's animation.
        HexArea area = HexAreaManager.AreaDataList[Defender.UnitGeneral.Position.HexPos.Key()];
        
        List<UnitBase> units = area.EnemyAround(Defender.UnitGeneral.player, Defender.GetGeneralUnit().typeid, UnitMgr.GetIt().FindUnit(Defender.UnitGeneral.Troop).AttackRange);
		
		bool counterAttack = false;
		for (int i = 0; i < units.Count; i++)
        {
			if(Defender.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER && Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_AAGUN)
			{
				if(Attacker.UnitGeneral.Position.HexPos.Key() == Defender.UnitGeneral.Position.HexPos.Key())
				{
					counterAttack = true;
					break;
				}
			}
			else if(units[i].GetCoord().Key() == Attacker.GetCoord().Key())
            {
                counterAttack = true;
                break;
            }
        }
			
		// Cases are tried in order and the first match ends the combat. A bomber attacker waits
		// only for its own animation, only the defender can explode, and no tutorial event is
		// raised.
		if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER && Attacker.AnimAttackFinish)
		{
			Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));		
			Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));
			// A defender at 0 HP plays its explosion under a separate "UnitExplosion" lock instead
			// of showing damage.
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.RefreshInfoText();
			}
			Defender = null;
			Attacker = null;			
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
		else if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_CANNON && Attacker.AnimAttackFinish && !counterAttack)
		{
			// A cannon without a counterattack needs only the attacker's animation to finish; here
			// either unit may explode.
			if(Attacker.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Attacker.StartCoroutine(Attacker.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));		
				Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));
			}
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.RefreshInfoText();
			}
			Defender = null;
			Attacker = null;
			TutorialFSM.SetEvent("AttackFinish");
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
		else if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_CANNON && Attacker.AnimAttackFinish && Defender.AnimAttackFinish && counterAttack)
		{
			// A cannon with a counterattack waits for both animations, and the defender also shows
			// experience.
			if(Attacker.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Attacker.StartCoroutine(Attacker.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));
				Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));
			}
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.StartCoroutine(Defender.ShowExpInfo(1.5f));
			}
			Defender = null;
			Attacker = null;
			TutorialFSM.SetEvent("AttackFinish");
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
		else if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_AAGUN && Defender.GetGeneralUnit().typeid == Unit.TypeID.EM_BOMBER && Attacker.AnimAttackFinish && !counterAttack)
		{
			// An AA gun against a bomber without a counterattack needs only the attacker's
			// animation.
			if(Attacker.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Attacker.StartCoroutine(Attacker.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));		
				Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));
			}
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.RefreshInfoText();
			}
			Defender = null;
			Attacker = null;
			TutorialFSM.SetEvent("AttackFinish");
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
		else if(Attacker.GetGeneralUnit().typeid == Unit.TypeID.EM_AAGUN && Attacker.AnimAttackFinish)
		{
			// Any remaining AA gun attack also waits only for the attacker.
			if(Attacker.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Attacker.StartCoroutine(Attacker.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));		
				Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));	
			}
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.RefreshInfoText();
			}
			Defender = null;
			Attacker = null;
			TutorialFSM.SetEvent("AttackFinish");
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
		else if(Attacker.AnimAttackFinish && Defender.AnimAttackFinish)
		{
			// Every other pairing waits for both units' animations.
			if(Attacker.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Attacker.StartCoroutine(Attacker.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Attacker.StartCoroutine(Attacker.ShowDamageInfo(0.5f));		
				Attacker.StartCoroutine(Attacker.ShowExpInfo(1.5f));
			}
			if(Defender.UnitGeneral.CurrentHp == 0)
			{
				UIInputManager.GetIt().Lock("UnitExplosion");			
				Defender.StartCoroutine(Defender.AnimState(UnitState.EM_ANIM_EXPLOSION));
			}
			else
			{
				Defender.StartCoroutine(Defender.ShowDamageInfo(0.5f));
				Defender.StartCoroutine(Defender.ShowExpInfo(1.5f));
			}
			Defender = null;
			Attacker = null;	
			TutorialFSM.SetEvent("AttackFinish");
            UIInputManager.GetIt().UnLock("UnitAttack");
			ActionOver = true;
		}
	}

	/// <summary>
	/// Also false before any combat has run, since the static bool starts false.
	/// </summary>
	public static bool IsActionOver()
	{
		return ActionOver;
	}
}
