/*
 * Holds game-wide settings as static fields and persists some of them in PlayerPrefs. Startup
 * reads the stored run count. On a first run (count 0), it writes the current mute defaults and
 * turns the tutorial on; otherwise it loads the mute and tutorial flags back into the statics.
 * Either way, it clears the pause flag. OnDestroy writes the static mute and tutorial values back,
 * so changes made at run time are stored when the component goes away.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GameLogic/rgGameRunTimeData")]
public class rgGameRunTimeData : MonoBehaviour
{

    public static bool MusicMute = false;
    public static bool SfxMute = false;
    public static bool isPause = false;
    public static int GameTimes = 0;
    public static float CurrentStageTime = 0.0f;
    public static int TutorialStep = 0;

    public static bool TutorialOnOff = true;

    public static string CurrentRetryScene = string.Empty;
	// Use this for initialization
    public static void Startup()
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so a fresh install counts as a first run;
        // only SetGameTimes raises the count.
        if (rgGameRunTimeData.GetGameTimes() == 0)
        {
            rgGameRunTimeData.SetMusicMute(rgGameRunTimeData.MusicMute);
            rgGameRunTimeData.SetSfxMute(rgGameRunTimeData.SfxMute);

            rgGameRunTimeData.SetTutorialSwitch(true);//default turn on.

        }
        else
        {
            rgGameRunTimeData.MusicMute = rgGameRunTimeData.GetMusicMute();
            rgGameRunTimeData.SfxMute = rgGameRunTimeData.GetSfxMute();

            rgGameRunTimeData.TutorialOnOff = rgGameRunTimeData.GetTutorialSwitch();
        }
        rgGameRunTimeData.SetPause(false);
    }

    public static int GetGameTimes()
    {
        // Also refreshes the static GameTimes cache each time it is read.
        GameTimes = PlayerPrefs.GetInt("RunGameTimes");
        return GameTimes;
    }
    public static void SetGameTimes()
    {
        // A stored count of 4 is read, incremented and written back as 5.
        int time = GetGameTimes();
        time++;
        PlayerPrefs.SetInt("RunGameTimes", time);
    }
    /// <summary>
    /// Instance accessors over the static field; they do not read the stored NextTutorialStep key.
    /// </summary>
    public int GetNextTutorialStep()
    {
        return TutorialStep;
    }
    public void SetNextTutorialStep(int step)
    {
        TutorialStep = step;
    }
    public static bool GetSfxMute()
    {
        // Any stored value other than 1, including a missing key, reads as unmuted.
        if (PlayerPrefs.GetInt("SfxMute") == 1) return true;
        return false;
    }
    public static void SetSfxMute(bool flag)
    {
        if (flag == true)
        {
            PlayerPrefs.SetInt("SfxMute", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SfxMute", 0);
        }
    }

    public static bool GetMusicMute()
    {
        if (PlayerPrefs.GetInt("MusicMute") == 1) return true;
        return false;
    }

    public static void SetMusicMute(bool flag)
    {
        if (flag == true)
        {
            PlayerPrefs.SetInt("MusicMute", 1);
        }
        else
        {
            PlayerPrefs.SetInt("MusicMute", 0);
        }
    }

    public static bool GetPause()
    {
        return isPause;
    }

    public static void SetPause(bool flag)
    {
        isPause = flag;
    }
    public static bool GetTutorialSwitch()
    {
        if (PlayerPrefs.GetInt("Tutorial") == 1) return true;
        return false;
    }
    public static void SetTutorialSwitch(bool flag)
    {
        if (flag == true)
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            // Turning the tutorial on also resets the stored step to 0, while turning it off
            // leaves the step as it was.
            PlayerPrefs.SetInt("NextTutorialStep", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Tutorial", 0);
        }
    }

    public static void SetRetryScene(string name)
    {
        CurrentRetryScene = name;
    }
    public static string GetRetryScene()
    {
        return CurrentRetryScene;
    }
    
    public static void SetStageTime(float time)
    {
        CurrentStageTime = time;
    }

    public static float GetStageTime()
    {
        return CurrentStageTime;
    }
    /// <summary>
    /// Writes the statics back so that mute and tutorial changes made through the fields are
    /// stored.
    /// </summary>
    private void OnDestroy()
    {
        rgGameRunTimeData.SetMusicMute(rgGameRunTimeData.MusicMute);
        rgGameRunTimeData.SetSfxMute(rgGameRunTimeData.SfxMute);
        rgGameRunTimeData.SetTutorialSwitch(rgGameRunTimeData.TutorialOnOff);
    }
}
