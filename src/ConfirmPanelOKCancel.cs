/*
 * Drives a message box with one, two or three buttons, chosen by MessageBoxType. Popup must run
 * before SetConfirmDelegate: it brings the panel in, stores MBType, hooks DefaultDelegate onto the
 * buttons in use and hides the rest. SetConfirmDelegate then sets each button's label and caller
 * delegate. It re-adds DefaultDelegate so a release closes the panel, and adds Confirm or Cancel,
 * which send those events to TutorialFSM. OnDisable clears all three delegates, so each showing
 * starts with none.
 */
using UnityEngine;

public class ConfirmPanelOKCancel : MonoBehaviour {
	public UIButton		LeftBtn;
	public UIButton		RightBtn;
	public UIButton		MiddleBtn;
	public exSpriteFont LeftText;
	public exSpriteFont RightText;
	public exSpriteFont	MiddleText;
	public exSpriteBorder	window;
	public SpriteText		msg;	//Dialog message display here.
	/// <summary>
	/// SetConfirmDelegate reads this to decide which buttons get labels and handlers; Popup
	/// overwrites it.
	/// </summary>
	public MessageBoxType	MBType = MessageBoxType.MB_TWO_BTN; // default MessageBoxType.MB_TWO_BTN
	
	public void Popup(MessageBoxType type)
	{
		GetComponent<UIPanel>().BringIn();
		MBType = type;
		switch (MBType) {
		case MessageBoxType.MB_ALL_BTN:
			LeftBtn.AddInputDelegate(DefaultDelegate);
			RightBtn.AddInputDelegate(DefaultDelegate);
			MiddleBtn.AddInputDelegate(DefaultDelegate);
			break;
		case MessageBoxType.MB_TWO_BTN:
			LeftBtn.AddInputDelegate(DefaultDelegate);
			RightBtn.AddInputDelegate(DefaultDelegate);
			MiddleBtn.gameObject.SetActiveRecursively(false);
			break;
		case MessageBoxType.MB_ONE_BTN:
			MiddleBtn.AddInputDelegate(DefaultDelegate);
			LeftBtn.gameObject.SetActiveRecursively(false);
			RightBtn.gameObject.SetActiveRecursively(false);
			break;
		}
	}

	/// <summary>
	/// Only RELEASE closes the panel; press, move and other pointer events are ignored.
	/// </summary>
	void DefaultDelegate(ref POINTER_INFO ptr){
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;

		this.gameObject.SetActiveRecursively(false);
	}
	
	public void SetConfirmMsg(string text)
	{
		msg.Text = text;
	}
	
	void Confirm(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		
		TutorialFSM.SetEvent("Confirm");
	}
	
	void Cancel(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
		
		TutorialFSM.SetEvent("Cancel");
	}

	public void SetConfirmDelegate(string Ltext, EZInputDelegate Ldel,
	                               string Rtext, EZInputDelegate Rdel,
	                               string Mtext, EZInputDelegate Mdel)
	{
		if (MBType == MessageBoxType.MB_ONE_BTN) {
			MiddleText.text = Mtext;
			// SetInputDelegate replaces whatever Popup added, which is why DefaultDelegate is
			// added again right after it.
			MiddleBtn.SetInputDelegate (Mdel);
			MiddleBtn.AddInputDelegate (DefaultDelegate);
			MiddleBtn.AddInputDelegate (Confirm);
		} else if (MBType == MessageBoxType.MB_TWO_BTN) {
			LeftText.text = Ltext;
			LeftBtn.SetInputDelegate (Ldel);
			RightText.text = Rtext;
			RightBtn.SetInputDelegate (Rdel);
			
			LeftBtn.AddInputDelegate (DefaultDelegate);
			RightBtn.AddInputDelegate (DefaultDelegate);
			
			LeftBtn.AddInputDelegate(Confirm);

			RightBtn.AddInputDelegate(Cancel);
		} else if (MBType == MessageBoxType.MB_ALL_BTN) {
			LeftText.text = Ltext;
			LeftBtn.SetInputDelegate (Ldel);
			RightText.text = Rtext;
			RightBtn.SetInputDelegate (Rdel);
			MiddleText.text = Mtext;
			MiddleBtn.SetInputDelegate (Mdel);
			
			LeftBtn.AddInputDelegate (DefaultDelegate);
			RightBtn.AddInputDelegate (DefaultDelegate);
			MiddleBtn.AddInputDelegate (DefaultDelegate);
			
			// In the three-button layout the middle button gets only Mdel and DefaultDelegate, so
			// it sends no TutorialFSM event.
			LeftBtn.AddInputDelegate(Confirm);
			RightBtn.AddInputDelegate(Cancel);
		}
	}

	void OnDisable()
	{
		LeftBtn.SetInputDelegate(null);
		RightBtn.SetInputDelegate(null);
		MiddleBtn.SetInputDelegate(null);
	}

	public void DelayDeactive(float t)
	{
		// Invoke calls Deactive by name after t seconds.
		Invoke ("Deactive", t);
	}

	void Deactive()
	{
		this.gameObject.SetActiveRecursively (false);
	}
}
