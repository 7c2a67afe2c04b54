/*
 * Switches the shared tutorial flag on click and shows it on a toggle button: state 0 while on,
 * state 1 while off. Start shows the stored value once, and the button is not polled each frame.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GUI/rgTutorialBtn")]
public class rgTutorialBtn : MonoBehaviour 
{
    /// <summary>
    /// ezBtn为点击按钮（新手指引开关）
    /// </summary>
    public UIStateToggleBtn				ezBtn;

    private bool TutorialOnOff = true;

    private void Start()
    {
        if (ezBtn != null)
        {
            if (rgGameRunTimeData.TutorialOnOff)
            {
                ezBtn.SetState(0);
            }
            else
            {
                ezBtn.SetState(1);
            }
        }        
    }
	
	private void ButtonAction()
    {
        // Flips the flag first, so the button state set below shows the new value.
        rgGameRunTimeData.TutorialOnOff = !rgGameRunTimeData.TutorialOnOff;

        if (ezBtn != null)
        {
            if (rgGameRunTimeData.TutorialOnOff)
            {
                ezBtn.SetState(0);
            }
            else
            {
                ezBtn.SetState(1);
            }
        }
	}
}
