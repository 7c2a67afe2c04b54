/*
 * Skill button that, once paid for, adds a shield to the current unit.
 */
using UnityEngine;

public class SkillShield : BaseSkill
{

    void UseShield()
    {
        UIInputKey inputKey = GetComponent<UIInputKey>();
        if (inputKey != null && !inputKey.EnableInput())
            return;

        // Rejects the request with a one-button popup when the current unit already has a shield,
        // before any payment prompt appears.
        if (UnitBase.CurrentUnit.UnitGeneral.isShield)
        {
            GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
            GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.shieldExist);
            GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, null);
            return;
        }

        if (isEnable)
        {
            PayCoolDown();
            return;
        }
    }

    /// <summary>
    /// Skipped while any input lock is held. This skill takes and releases its own lock within this
    /// call, instead of leaving an effect object to release it.
    /// </summary>
    public void UseSkill()
    {
        if(UIInputManager.GetIt().GetLock())
            return;

        UIInputManager.GetIt().Lock("UseSkillShield");
        UnitBase.CurrentUnit.AddShield();
        SkillMask.active = true;
        isEnable = false;
        UIInputManager.GetIt().UnLock("UseSkillShield");
    }

    void OnEnable()
    {
        SkillBtnText.text = StringTable.ButtonShield;
    }


}
