/*
 * When invoked, resets the target unit's turn and movement, then releases the UseSkillAgain input
 * lock.
 */
using UnityEngine;

public class AgainBuffer:MonoBehaviour
{
    public UnitBase Target;

    void MoveAgain()
    {
		Target.ResetTurnData();
        Target.ShowMovement();
        TutorialFSM.SetEvent("SkillUsed");
        UIInputManager.GetIt().UnLock("UseSkillAgain");
    }
}
