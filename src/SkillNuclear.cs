/*
 * Skill button that, once paid for, locks input under UseNuclearBomb and starts the current unit's
 * nuclear attack. NuClearBomb releases that lock after its explosion.
 */
using UnityEngine;

public class SkillNuclear : BaseSkill
{
    void DropNuclearBomb()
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

        UIInputManager.GetIt().Lock("UseNuclearBomb");
        UnitBase.CurrentUnit.NuClearAttack();
        SkillMask.active = true;
        isEnable = false;
    }

    void OnEnable()
    {
        SkillBtnText.text = StringTable.ButtonNuclear;
    }


}
