/*
 * One row of the skill store. Initialize fills the toggle icon, name and description for a skill
 * and a general. The Purchase button opens a confirm panel, and on yes PurchaseSkill checks in
 * turn for a free slot, that the general lacks the skill and that pay points cover the cost. The
 * first check that fails shows its own failure popup.
 */
using UnityEngine;

public class SkillItem : MonoBehaviour
{
	public UIStateToggleBtn skillItem;
	public UIButton Purchase;
	public SpriteText IntroText;
	public exSpriteFont buyText;
	private General general;
	private Skill skill;
	private bool InStore = true;

	// Use this for initialization
	void Start()
	{
		// Start runs once, so the handler stays bound even if Initialize runs before Start or runs
		// again.
		Purchase.SetInputDelegate(PayPurchase);
		buyText.text = StringTable.buttonbuy;
	}

	public void Initialize(Skill s, General g, bool isStore)
	{
		skill = s;
		skillItem.SetToggleState("skill" + skill.SkillId.ToString());
		skillItem.controlIsEnabled = false;
		skillItem.Text = skill.name;
		IntroText.Text = Skill.SkillTable[skill.SkillId].GetDesc();
		InStore = isStore;
		general = g;
	}

	private void PayPurchase(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIInputKey input = ptr.targetObj.gameObject.GetComponent<UIInputKey>();
		
		// An attached UIInputKey can block the tap; without one the tap goes through.
		if (input != null && input.EnableInput() == false)
		{
			return;
		}
		
		GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
		GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.ConfirmBuySkill(skill.name));
		GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, PurchaseSkill, StringTable.confirmNo, null, null, null);
		TutorialFSM.SetEvent("ConfirmPurSkill");
	}

	private void PurchaseSkill(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		// For example, MaxSkillNum 3 with 3 skills already fails here, before cost is checked.
		if (general.SkillIDs.Count >= general.MaxSkillNum)
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failMaxSkill);
			GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.buttonclose, null);
		}
		else if (general.SkillIDs.ContainsKey(skill.SkillId))
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.FailHasSkill(general.name, skill.name));
			GUIPopup.GetIt().fail.SetConfirmDelegate(null, null, null, null, StringTable.buttonclose, null);
		}
		else
		{
			// For example, 100 points against a cost of 120 opens the recharge prompt, while 120
			// against 120 succeeds and leaves 0.
			if (Profile.PlayerPayPoints >= skill.cost)
			{
				GUIPopup.GetIt().success.Popup(MessageBoxType.MB_ONE_BTN);
				// The new total is stored only after the slot's tutorial is done; see
				// Profile.SetPlayerPayPoints.
				Profile.SetPlayerPayPoints(Profile.PlayerPayPoints - skill.cost);
				GUIResource.GetIt().Refresh();
				general.SetSkill(skill.SkillId);

				GUIPopup.GetIt().success.SetConfirmMsg(StringTable.SuccessBuySkill(general.name, skill.name));
				GUIPopup.GetIt().success.SetConfirmDelegate(null, null, null, null, StringTable.buttonok, GUISkillStore.ExitSkillStore);
			}
			else
			{
				GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_TWO_BTN);
				GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.failbuySkill);
				GUIPopup.GetIt().fail.SetConfirmDelegate(StringTable.buttonRecharge, GUIStore.GetIt().EnterRecharge, StringTable.buttonclose, null, null, null);
			}
		}
	}

	public Skill GetSkill ()
	{
		return skill;
	}
}
