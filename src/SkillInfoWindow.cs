/*
 * A popup that shows one of a general's skills, with close and remove buttons. Initialize fills it
 * in. Remove asks for confirmation and hides the window. On yes, the skill is taken off the
 * general, its effects are recomputed and saved, and the owning GeneralPopWindow is refreshed.
 * Tutorial events mark the confirm and cancel steps.
 */
using UnityEngine;

public class SkillInfoWindow : MonoBehaviour
{
	//删除技能
	public UIButton DeleteBtn;

	public UIButton CloseBtn;
	public exSpriteFont DelBtnText;
	public exSpriteFont ClsBtnText;
	public SpriteText InfoMsg;
	public UIStateToggleBtn SkillItem;
	
	private Skill skill;
	private General general;
	private GeneralPopWindow info;
	public bool InStore = true;
	
	void OnEnable ()
	{
		CloseBtn.SetInputDelegate(CloseWindow);
		DeleteBtn.SetInputDelegate(DeleteSkill);
		DelBtnText.text = StringTable.ButtonRemove;
		ClsBtnText.text = StringTable.buttonok;
	}
	
	void DeleteSkill (ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmRemoveSkill(skill.name));
		GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, RemoveSkill, StringTable.confirmNo, null, null, null);
		
		// The window hides as soon as the confirm panel opens, before the player answers.
		gameObject.SetActiveRecursively(false);
		TutorialFSM.SetEvent("ConfirmRemoveSkill");
	}
	
	void RemoveSkill (ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		general.SkillIDs.Remove(skill.SkillId);
		
		//刷新身上技能加成效果
		general.UpdateEffect();
		//存储
		general.Save();
		
		info.Refresh();
	}

	void CloseWindow (ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		gameObject.SetActiveRecursively(false);
		
		
		TutorialFSM.SetEvent("CancelRemoveSkill");
	}
	
	public void Initialize (Skill _skill, General g, GeneralPopWindow _info, bool flag)
	{
		skill = _skill;
		general = g;
		
		InfoMsg.Text = skill.GetDesc();
		SkillItem.SetToggleState("skill" + _skill.SkillId.ToString());
		SkillItem.Text = skill.name;
		SkillItem.controlIsEnabled = false;
		info = _info;
		InStore = flag;
	}


	/// <summary>
	/// Hides the delete button and does not touch info, so this overload gives a view with no
	/// remove action.
	/// </summary>
	public void Initialize (Skill _skill, General g, bool flag)
	{
		skill = _skill;
		general = g;
		
		InfoMsg.Text = skill.GetDesc();
		SkillItem.SetToggleState("skill" + _skill.SkillId.ToString());
		SkillItem.Text = skill.name;
		SkillItem.controlIsEnabled = false;
		DeleteBtn.gameObject.SetActiveRecursively(false);
		InStore = flag;
	}

}
