/*
 * Handles the choice between single-player and online play after nation selection. Each tap takes
 * the shared NetWork input lock and starts a cutscene; its end callback hides this panel, shows
 * the campaign or online UI and releases the lock. Single play first makes player 1 the local
 * player and registers its general.
 */
using UnityEngine;

public class NetWorkSelect : MonoBehaviour
{
    public CutScene cutscene;

    public GameObject NetWorkSelectUI;
    public GameObject CampaignUI;
    public GameObject OnlineUI;

    public exSpriteFont ModeSelect;

    public exSpriteFont SinglePlayBtnText;
    public exSpriteFont MultiPlayBtnText;

    public UIButton SingleBtn;
    public UIButton OnlineBtn;

    void OnEnable()
    {
        ModeSelect.text = StringTable.OnlineModeTitle;        

        SinglePlayBtnText.text = StringTable.SinglePlayerBtn;        
        MultiPlayBtnText.text = StringTable.MultiPlayerBtn;

        SingleBtn.SetInputDelegate(SinglePlayButton);
        OnlineBtn.SetInputDelegate(OnlineButton);
    }

    void SinglePlayButton(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        if (UIInputManager.GetIt().GetLock())
        {
            return;
        }

        UIInputManager.GetIt().Lock("NetWork");


        // Player 1 is fixed as the local player for single play, and its general is registered
        // before the cutscene starts.
        PlayerManager.GetIt().SetLocalPlayer(PlayerIDType.EM_PLAYER_1);
        GeneralMgr.GetIt().RegisterGeneral(PlayerIDType.EM_PLAYER_1);

        cutscene.SetDelegate(DeactiveNetworkUI);
        cutscene.BeginCutScene();


    }

    void DeactiveNetworkUI()
    {
        NetWorkSelectUI.SetActiveRecursively(false);
        CampaignUI.SetActiveRecursively(true);

        UIInputManager.GetIt().UnLock("NetWork");
    }

    void OnlineButton(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        // Tutorial not yet complete
        if( !Profile.isTutorialOnce() ) {
            GUIPopup.GetIt().fail.Popup( MessageBoxType.MB_ONE_BTN );
            GUIPopup.GetIt().fail.SetConfirmMsg( StringTable.DoTutorialFirst );
            GUIPopup.GetIt().fail.SetConfirmDelegate( null , null ,null , null , StringTable.confirmYes , null );
            return;
        }

        // Both buttons use the same NetWork key, so one tap blocks the other until its cutscene
        // callback unlocks.
        if (UIInputManager.GetIt().GetLock())
        {
            return;
        }

        UIInputManager.GetIt().Lock("NetWork");

        cutscene.SetDelegate(ActiveOnlineUI);
        cutscene.BeginCutScene();
    }

    void ActiveOnlineUI()
    {
        NetWorkSelectUI.SetActiveRecursively(false);
        OnlineUI.SetActiveRecursively(true);

        UIInputManager.GetIt().UnLock("NetWork");
    }
}
