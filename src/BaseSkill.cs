/*
 * Shared behaviour for paid skill buttons: it tracks the remaining uses, toggles the button and
 * its mask, and runs the confirm-and-pay flow. PayCoolDown opens a two-button confirm popup wired
 * to FinishCD and CancelSkill. On a confirming tap with enough pay points, FinishCD sends UseSkill
 * to the components on this object, deducts price, refreshes the skill panel for the current unit
 * and decrements Times. With too few points it shows a failure popup instead, which offers a
 * recharge button only outside network mode.
 */
using UnityEngine;

public class BaseSkill : MonoBehaviour
{
    public exSpriteFont SkillBtnText;
    public exSpriteFont TimesNum;
    public exSprite SkillMask;

    public int Times;
    public UIButton Btn;

    public int price;
    public bool isEnable = true;
    void Awake()
    {
        TimesNum.text = Times.ToString();
    }

    /// <summary>
    /// The button is enabled only when flag is true and at least one use remains. When flag is
    /// false, or when Times is zero or below, the button is masked and disabled.
    /// </summary>
    public void UseSkillEnable(bool flag)
    {
        if (flag == true && Times > 0)
        {
            SkillMask.active = false;
            Btn.controlIsEnabled = true;
            isEnable = true;
        }
		else if (flag == true && Times <= 0)
		{
			SkillMask.active = true;
			Btn.controlIsEnabled = false;
			isEnable = false;
		}		
        else if(flag == false || Times == 0)
        {
            SkillMask.active = true;
            Btn.controlIsEnabled = false;
            isEnable = false;
        }              		
    }

    public void PayCoolDown()
    {
        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmCoolDown(price, SkillBtnText.text));
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, FinishCD, StringTable.confirmNo, CancelSkill, null, null);
        TutorialFSM.SetEvent("UseSkill");
    }

    void CancelSkill(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        TutorialFSM.SetEvent("CancelSkill");
    }

    /// <summary>
    /// Acts only on a tap. Whether the purchase goes ahead is decided by comparing the player's pay
    /// points with price.
    /// </summary>
    public void FinishCD(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        if (Profile.PlayerPayPoints >= price)
        {
            this.SendMessage("UseSkill", SendMessageOptions.DontRequireReceiver);
            Profile.SetPlayerPayPoints(Profile.PlayerPayPoints - price);
            GUIResource.GetIt().Refresh();
            InGameUI.GetIt().SkillBtnPanel.ShowSkillPanel(UnitBase.CurrentUnit);
            TutorialFSM.SetEvent("ConfirmSkill");
            // Times is clamped at zero, so the counter never shows a negative value: Times 1
            // becomes 0, and a later call still shows 0.
            Times -= 1;
            Times = Mathf.Max(0, Times);
            TimesNum.text = Times.ToString();
        }
        else
        {
            // In network mode the failure popup has only close and OK labels. Otherwise it offers
            // a recharge button that leads to TapRecharge.
            if (PanzerClient.GetIt().NetWorkMode())
            {
                GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
                GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failPromote2);
                GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, StringTable.buttonclose, null, StringTable.Buttonok, null);
            }
            else
            {
                GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
                GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failpromote);
                GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, TapRecharge, StringTable.buttonclose, null, null, null);
            }
        }
    }

    /// <summary>
    /// Tap only. Opens the store's recharge screen and hides the in-game skill panel.
    /// </summary>
    void TapRecharge(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        GUIStore.GetIt().EnterRecharge(ref ptr);
		InGameUI.GetIt().HideSkillPanel();		
    }
}
