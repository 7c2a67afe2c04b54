/*
 * Plays the bomb-drop animation one fixed-update step after start. BomberExplosion then explodes
 * an unshielded target and releases the nuclear-bomb input lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMotion2D;

public class NuClearBomb : MonoBehaviour 
{
    public SpriteAnimation anim;
    public UnitBase Target;

    void Start()
    {
        StartCoroutine(DropBomberAnim());
    }

    IEnumerator DropBomberAnim()
    {
        yield return new WaitForFixedUpdate();
        anim.Play("Skillatomic_bomb");
    }

	void BomberExplosion()
	{
		anim.gameObject.active = true;
		// The tutorial event and the unlock still run when there is no target or the target is
		// shielded.
		if(Target != null && Target.UnitGeneral != null && !Target.UnitGeneral.isShield)
		{
			Target.Explosion();
		}
		TutorialFSM.SetEvent("SkillUsed");
		UIInputManager.GetIt().UnLock("UseNuclearBomb");

	}    
}
