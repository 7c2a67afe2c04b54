/*
 * Drives one nation button on the nation-pick screen. OnEnable labels the button, picks the
 * profile slot for its nation and hooks the tap handler. A tap locks input, loads or creates that
 * slot's profile, then plays a cutscene whose end callback swaps to the network-select UI and
 * releases the lock. A separate tap path buys the nation with pay points and hides the lock
 * overlay.
 */
using UnityEngine;

public class NationSelect : MonoBehaviour {
    public NationID nation;

    public GameObject NationSelectUI;
    public GameObject NetworkSelectUI;
    public GameObject CampaignUI;

    public CutScene cutscene;

    public GameObject SelectLight;

	public UIRadioBtn Button;

	public exSpriteFont NationName;

	public UIStateToggleBtn lock_;

    /// <summary>
    /// Profile slot for this nation: Germany 1, Allies 2, Soviet 3, set in OnEnable; any other
    /// nation leaves it at 0.
    /// </summary>
    private int ProfileIndex;

	void OnEnable(){    

        GetComponent<UIRadioBtn>().SetState(1);

		if(nation == NationID.EM_ALI)
		{
			NationName.text = StringTable.SelectAli;
		}

		else if (nation == NationID.EM_GER)
		{
			NationName.text = StringTable.SelectGer;
		}

		else if (nation == NationID.EM_SUV)
		{
			NationName.text = StringTable.SelectSov;
		}
        

        SelectLight.active = false;

        Button.SetInputDelegate(ButtonAction);


        if (nation == NationID.EM_GER)
        {
            ProfileIndex = 1;
        }

        else if (nation == NationID.EM_ALI)
        {
            ProfileIndex = 2;
        }

        else if (nation == NationID.EM_SUV)
        {
            ProfileIndex = 3;
        }

        UnLockNation("RegisterGame");        
	}

    void ButtonAction(ref POINTER_INFO ptr)
    {
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		// The highlight turns on before the lock check, so it lights even when another handler
		// already holds the input lock.
		SelectLight.active = true;

		if (UIInputManager.GetIt().GetLock())
		{
			return;
		}

		UIInputManager.GetIt().Lock("NationButton");

        // A slot that is in use and already has a nation chosen is loaded by coroutine; otherwise
        // the slot is initialized, and this nation is activated and selected in it.
        if (Profile.IsProfileUsed(ProfileIndex) && Profile.IsNationSelected(ProfileIndex))
        {
            Profile.SetLoadedDelegate(null);
            StartCoroutine(Profile.LoadProfile(ProfileIndex));
        } 

        else 
        {
            Profile.InitProfile(ProfileIndex);
            Profile.NationActive(nation, true);
            Profile.NationSelect(nation);
        }

        // The NationButton lock taken above is released only in DeactiveNationUI, once the
        // cutscene ends.
        cutscene.SetDelegate(DeactiveNationUI);
        cutscene.BeginCutScene();

    }

	void DeactiveNationUI()
	{
		NationSelectUI.SetActiveRecursively(false);
		NetworkSelectUI.SetActiveRecursively (true);

        UIInputManager.GetIt ().UnLock ("NationButton");
    }

	void UnLockNation(string id)
	{
		if(id=="RegisterGame" && lock_ != null)
		{
			lock_.gameObject.SetActiveRecursively(false);
		}
	}


    void OnDisable()
    {

    }

    void ActiveNation(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Invoke finds the method by name, so renaming BuyNation silently stops the purchase.
            Invoke("BuyNation", 0.1f);
        }
    }

    void BuyNation()
    {

        // The cost is PayPointItem.UNLOCK_NATION_COST (20); with 25 points the else branch saves 5
        // and unlocks the nation.
        if (Profile.PayPoint < PayPointItem.UNLOCK_NATION_COST)
        {
            GUIPopup.GetIt().ConfirmPanel.Popup(MessageBoxType.MB_ONE_BTN);
            GUIPopup.GetIt().ConfirmPanel.SetConfirmDelegate("", null, "", null, StringTable.confirmYes, HideMsgBox);
            GUIPopup.GetIt().ConfirmPanel.SetConfirmMsg(StringTable.notenoughgoldupTech);
        }

        else 
        {
			Profile.ForceSavePayPoint( Profile.PayPoint - PayPointItem.UNLOCK_NATION_COST);
            Profile.NationActive(nation, true);
            UnLockNation("RegisterGame");
        }
        
    }

    void HideMsgBox(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GUIPopup.GetIt().ConfirmPanel.DelayDeactive(0);
        }
    }
}
