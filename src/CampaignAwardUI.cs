/*
 * Shows the end-of-battle award panel and banks the amounts once OK is pressed. Popup stores oil
 * as pay points and money as game points and fills in the texts. The button's release handler
 * hides the panel, adds both amounts to the profile, makes the start scene open on campaign
 * selection, and plays a cutscene with ExitCampaign and SaveProfile registered as its callbacks.
 */
using UnityEngine;

public class CampaignAwardUI : MonoBehaviour {

    public CutScene cutscene;
    public Campaign campaign;
    public UIButton okBtn;
    public exSpriteFont OkText;

    public exSpriteFont Title;
    public exSpriteFont AwardTitle;
    public SpriteText AwardMsg;

    public exSpriteFont MoneyNum;
    public exSpriteFont OilNum;

    int paypoint;
    int gamepoint;

    public void Popup(int money, int oil, string msg, string title)
    {
        GetComponent<UIPanel>().BringIn();

        paypoint = oil;
        gamepoint = money;

        Title.text = title;
        AwardTitle.text = StringTable.AwardTitle;
        AwardMsg.Text = msg;

        MoneyNum.text = "+" + oil.ToString();
        OilNum.text = "+" + money.ToString();
        okBtn.SetInputDelegate(DefaultDelegate);
        OkText.text = StringTable.buttonok;
    }

    /// <summary>
    /// Press events are ignored. Input is locked at the end so nothing else reacts while the
    /// cutscene runs.
    /// </summary>
    void DefaultDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
            return;

        Debug.LogWarning("Click DefaultDelegate");

		this.gameObject.SetActiveRecursively( false );

        Profile.ProfileGamePoints += gamepoint;
        Profile.PlayerPayPoints += paypoint;

        Profile.SetPlayerGamePoints( Profile.ProfileGamePoints );
        Profile.SetPlayerPayPoints( Profile.PlayerPayPoints );

        GameStart.EntryType = GameEnterPoint.EM_CAMPAIGN_SELECT;

        cutscene.SetDelegate(Campaign.ExitCampaign);
        cutscene.AddDelegate(Profile.SaveProfile);
        cutscene.BeginCutScene();

        UIManager.instance.LockInput();
    }
}
