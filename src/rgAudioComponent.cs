/*
 * Drives the volume and mute state of this object's AudioSource every frame. AudioFadeIn and
 * AudioFadeOut switch the mode and set a per-frame step, and Update then moves the volume by that
 * step until it reaches 1 or 0. Update also copies the global music or sound-effect mute flag from
 * rgGameRunTimeData onto the source, so a local AudioMute call lasts only until the next frame if
 * it differs.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/Audio/rgAudioComponent")]
public class rgAudioComponent : MonoBehaviour
{
    public enum AudioType
    {
        Audio_Type_Music,
        Audio_Type_Sfx
    };

    public AudioType Type = AudioType.Audio_Type_Music;

    public bool FadeIn = false;
    public float FadeInRatio = 0.0f;
    public bool FadeOut = false;
    public float FadeOutRatio = 0.0f;

    private GameObject self;

	// Use this for initialization
    void Awake()
    {
        if (this.FadeIn)
        {
            // Starts silent so that a fade set up in the inspector rises from zero.
            this.gameObject.audio.volume = 0;
        }

        self = this.gameObject;
    }

	void Start () 
    {

    }

    public void AudioActive()
    {
        self.audio.Play();
    }

    public void AudioDeactive()
    {
        self.audio.Stop();
    }

    public void AudioFadeIn(float ratio)
    {
        this.FadeIn = true;
        this.FadeOut = false;
        this.FadeInRatio = ratio;
    }

    public void AudioFadeOut(float ratio)
    {
        this.FadeOut = true;
        this.FadeIn = false;
        this.FadeOutRatio = ratio;
    }

    public void AudioMute(bool flag)
    {
        this.self.audio.mute = flag;
    }

	// Update is called once per frame
	void Update () {
        if (FadeIn && this.gameObject.audio.volume < 1.0f)
        {
            // The step applies once per frame, not per second: a ratio of 0.02 reaches full volume
            // in about 50 frames.
            self.audio.volume += FadeInRatio;
        }
        else if (FadeOut && this.gameObject.audio.volume > 0.0f )
        {
            self.audio.volume -= FadeOutRatio;
        }

        if (Type == AudioType.Audio_Type_Music)
        {
            // The mute state is written only when it differs from the global flag.
            if (self.audio.mute != rgGameRunTimeData.MusicMute)
            {
                AudioMute(rgGameRunTimeData.MusicMute);
            }
        }
        else if (Type == AudioType.Audio_Type_Sfx)
        {
            if (self.audio.mute != rgGameRunTimeData.SfxMute)
            {
                AudioMute(rgGameRunTimeData.SfxMute);
            }           
        }

	}
}
