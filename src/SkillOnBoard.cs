/*
 * Skill button that, once paid for, locks input under UseSkillOnBoard and starts the current
 * unit's air-boarding. OnBoardLight releases that lock when it disappears.
 */
using UnityEngine;

public class SkillOnBoard : BaseSkill
{
    void UseUnitOnBoard()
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
        // Skipped entirely while any input lock is held.
        if (UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("UseSkillOnBoard");
        UnitBase.CurrentUnit.AirBoard();
        SkillMask.active = true;
        isEnable = false;
    }

    void OnEnable()
    {
        SkillBtnText.text = StringTable.ButtonAirBorne;
    }


}
