/*
 * Toggles and shows the mute flag for music or sound effects, chosen by audiotype; any other audio
 * type is ignored.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GUI/rgAudioBtn")]
public class rgAudioBtn : MonoBehaviour 
{
    /// <summary>
    /// ezBtn为点击按钮（声音静音/有声）
    /// </summary>
    public UIButton					ezBtn;

    public rgAudioComponent.AudioType	audiotype;
	
	/// <summary>
	/// Only flips the shared flag; the button's look follows on the next Update.
	/// </summary>
	private void ButtonAction()
    {
        if (audiotype==rgAudioComponent.AudioType.Audio_Type_Music)
        {
            rgGameRunTimeData.MusicMute = !rgGameRunTimeData.MusicMute;
        }
        else if (audiotype == rgAudioComponent.AudioType.Audio_Type_Sfx)
        {
            rgGameRunTimeData.SfxMute = !rgGameRunTimeData.SfxMute;
        }
	}
	
	/// <summary>
	/// Polls the shared flag every frame, so the button matches it even when the flag is changed
	/// elsewhere: state 3 while muted, state 0 otherwise.
	/// </summary>
	private void Update()
    {
        if (audiotype == rgAudioComponent.AudioType.Audio_Type_Music)
		{
            if (rgGameRunTimeData.MusicMute)
            {
                ezBtn.SetState(3);
            }
            else
            {
                ezBtn.SetState(0);
            }
		}
        else if (audiotype == rgAudioComponent.AudioType.Audio_Type_Sfx)
        {
            if (rgGameRunTimeData.SfxMute)
            {
                ezBtn.SetState(3);
            }
            else
            {
                ezBtn.SetState(0);
            }
        }		
	}
}
