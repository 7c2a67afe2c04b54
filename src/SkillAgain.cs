/*
 * Skill button that, once paid for, gives the current unit a second move. It locks input under
 * UseSkillAgain, calls MoveAgain and masks itself; AgainBuffer later releases that lock.
 */
using UnityEngine;

public class SkillAgain : BaseSkill
{
    void UseSkillAgain()
    {
        UIInputKey inputKey = GetComponent<UIInputKey>();
        if (inputKey != null && !inputKey.EnableInput())
            return;

        if (isEnable)
        {
            PayCoolDown();
            return;
        }
    }

    public void UseSkill()
    {
        // Does nothing while any input lock is held.
        if (UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("UseSkillAgain");
        UnitBase.CurrentUnit.MoveAgain();
        SkillMask.active = true;
        isEnable = false;
    }

    void OnEnable()
    {
        SkillBtnText.text = StringTable.ButtonAgain;
    }


}
