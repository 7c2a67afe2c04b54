using UnityEngine;

/// <summary>
/// Level-up reward popup (on a UIPanel object): the message naming the commander, the game points
/// awarded, the stat gain, and one button that closes it.
/// </summary>
public class LevelupPanel : MonoBehaviour {
	public UIButton		MiddleBtn;
	public exSpriteFont	MiddleText;
	public SpriteText	AwardMsg;
	public exSpriteFont	AwardNum;	// game points
	public exSpriteFont	AwardValue;	// attack and defence gain

	public void SetAwardMsg(string msg, int amount)
	{
		AwardMsg.Text = msg;
		AwardNum.text = "+" + amount.ToString();
	}

	public void SetAwardValue(int value)
	{
		AwardValue.text = "+" + value.ToString();
	}

	/// <summary>
	/// The button runs del (may be null) and then closes the panel.
	/// </summary>
	public void SetConfirmDelegate(string text, EZInputDelegate del)
	{
		MiddleText.text = text;
		MiddleBtn.SetInputDelegate(del);
		MiddleBtn.AddInputDelegate(DefaultDelegate);
	}

	void DefaultDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
			return;

		this.gameObject.SetActiveRecursively(false);
	}

	void OnDisable()
	{
		MiddleBtn.SetInputDelegate(null);
	}
}
