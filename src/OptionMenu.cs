/*
 * Runs the in-game pause menu. OnEnable binds the resume, exit, music and sound buttons and sets
 * their labels. Exit goes through a two-button confirm, then ends the campaign and plays a
 * cutscene that calls Campaign.ExitCampaign. Resume hides the menu and unpauses, the audio buttons
 * flip global mute flags, and further handlers save or reset the campaign.
 */
using UnityEngine;

public class OptionMenu : MonoBehaviour
{
    public UIButton ResumeBtn;
    public UIButton ExitBtn;

    public UIButton MusicBtn;
    public UIButton SfxBtn;

    public exSpriteFont ResetText;

    public exSpriteFont ResumeText;

    public exSpriteFont ExitText;

    public exSpriteFont MusicText;
    public exSpriteFont SfxText;

    public rgBaseManager SceneMgr;
    public Campaign campaign;

    public CutScene cutscene;

    void OnEnable()
    {
        ExitBtn.SetInputDelegate(TapExitGame);
        ResumeBtn.SetInputDelegate(ResumeGame);

        MusicBtn.SetInputDelegate(SetMusicMute);
        SfxBtn.SetInputDelegate(SetSfxMute);

        ResumeText.text = StringTable.ButtonResume;
        ExitText.text = StringTable.ButtonExit;
        MusicText.text = StringTable.ButtonMusic;
        SfxText.text = StringTable.ButtonSfx;
    }

    void TapExitGame(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.confirmExit);
        // Only the yes button gets a handler (ExitGame); the no button is passed null.
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, ExitGame, StringTable.confirmNo, null, null, null);

    }

    void ExitGame(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        if (UIInputManager.GetIt().GetLock())
        {
            return;
        }

        // The ExitGame lock is released in BackToCampaignSelect, not in this method.
        UIInputManager.GetIt().Lock("ExitGame");

        gameObject.SetActiveRecursively(false);

        Campaign.GetIt().EndCampaign();

        DeployManager.GetIt().SetInitDeploy(false);
        // EntryType is set to campaign select before the cutscene, so it is in place when
        // Campaign.ExitCampaign runs at the cutscene's end.
        GameStart.EntryType = GameEnterPoint.EM_CAMPAIGN_SELECT;
		cutscene.SetDelegate(Campaign.ExitCampaign);
		cutscene.BeginCutScene();


    }

    void BackToCampaignSelect()
    {
        HexAreaManager.Release();

        UIInputManager.GetIt().UnLock("ExitGame");

        SceneMgr.ReleaseMgr();

        Destroy(campaign.loadingBar.gameObject);

        // The hex areas, the scene manager and the loading bar are released and garbage is
        // collected before the async load of GameStartScene starts.
        System.GC.Collect();

        Application.LoadLevelAsync("GameStartScene");
    }

    void ResumeGame(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        gameObject.SetActiveRecursively(false);

        // Hiding the menu alone does not resume play; the pause flag must also be cleared.
        rgGameRunTimeData.SetPause(false);
    }

    void SetMusicMute(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        // Each tap flips the shared flag, so two taps restore the original state.
        rgGameRunTimeData.MusicMute = !rgGameRunTimeData.MusicMute;
    }

    void SetSfxMute(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        rgGameRunTimeData.SfxMute = !rgGameRunTimeData.SfxMute;
    }

    void TapSaveGame(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_TWO_BTN);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.confirmSave);
        GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate(StringTable.confirmYes, SaveGame, StringTable.confirmNo, null, null, null);
    }

    void SaveGame(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        // The campaign-selected flag and the hex-area and unit-count saves happen before
        // SaveProfile, which runs last.
        Profile.CampaignSelected(true);
        HexAreaManager.GetIt().Save();
        DeployManager.GetIt().SavePlayerUnitNum();
        Profile.SaveProfile();
    }


    void Reset(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        Campaign.GetIt().ResetGame();

        gameObject.SetActiveRecursively(false);
    }
}
