/*
 * Pooled effect that restarts its sprite animation when enabled. On Disappear it deselects the
 * target, marks it airborne, removes it from deployment, returns itself to the Objects pool and
 * releases the on-board input lock.
 */
using UnityEngine;
using EasyMotion2D;

public class OnBoardLight : MonoBehaviour
{
    public UnitBase Target;

    void Disappear()
    {
		Target.UndoSelect();		
		Target.UnitGeneral.isAirBorne = true;
		UnitManager.GetIt().UnDeploy(Target);
        PoolManager.Pools["Objects"].Despawn(transform);
        transform.parent = PoolManager.Pools["Objects"].transform;		
        TutorialFSM.SetEvent("SkillUsed");
        UIInputManager.GetIt().UnLock("UseSkillOnBoard");
    }

    void OnEnable()
    {
        SpriteAnimation anim = GetComponent<SpriteAnimation>();
        anim.Rewind();
        anim.Play();
    }

}
