/*
 * Drives the campaign selection screen for the player's nation. OnEnable reads the saved campaign
 * index, draws its image, name, rank stars and lock badge, and sets up the arrow and pack buttons.
 * The tap handlers move the index within the nation's list and redraw. SelectBattle stores the
 * chosen data file and index and starts loading. Every per-nation choice compares
 * Profile.GetNation() with the three nation IDs, so any other nation matches none of the branches.
 */
using UnityEngine;
using LitJson;

public class CampaignSelect : MonoBehaviour {
	
	public exSprite CampaignImage;
	public exSpriteFont CampaignName;
	public CutScene cutscene;
	public LoadingBar loadBar;
	public exSpriteFont InProgress;
	public exSpriteFont title;
	public UIButton next;
	public UIButton prev;
	public UIButton battle;
	public exSpriteFont btlText;
	public UIButton store;
	public UIButton[] CampaignPack;
	public SpriteText IntroMsg;
    public UIStateToggleBtn[] Rank;
    public UIStateToggleBtn Lock;

	/// <summary>
	/// Position in the current nation's campaign lists; every image, name and data-file lookup
	/// indexes by it, so it has to stay between 0 and that list's length minus 1.
	/// </summary>
	int CampaignIndex;
	AsyncOperation async;
	/// <summary>
	/// Data file names that SelectBattle hands to Campaign, indexed by CampaignIndex; the matching
	/// list's length also bounds the clamps and the next arrow.
	/// </summary>
	public static string[] GermanyCampaignName = new string[] {
		"tutorial",
		"Vulture",
		"Rhine",
		"Danzig",
		"Maginot"
	};
	
	/// <summary>
	/// Atlas sprite names per campaign, looked up by CampaignIndex in SetCampaignImage.
	/// </summary>
	string[] GermanyCampaignImg = new string[] {
		"img_camp_ger_1", 
		"img_camp_ger_2", 
		"img_camp_ger_3",
		"img_camp_ger_5",
		"img_camp_ger_5"
	};

	public static string[] AliCampaignName = new string[] {
		"tutorialali",
		"GermanInvasion",
		"Ardennes",
		"Sedan"
	};
	
	string[] AliCampaignImg = new string[] {
		"img_camp_ger_1", 
		"img_camp_ger_2", 
		"img_camp_ger_3",
		"img_camp_ger_5",
		"img_camp_ger_4",
		"img_camp_ger_6",
		"img_camp_ger_1"
	};
	
	public static string[] SovCampaignName = new string[] {
		"tutorialSov",
		"Finland",
		"Munich",
		"Expansion"
	};
	
	string[] SovCampaignImg = new string[] {
		"img_camp_ger_1", 
		"img_camp_ger_2", 
		"img_camp_ger_3",
		"img_camp_ger_5",
		"img_camp_ger_1",
		"img_camp_ger_2"
	};


	void OnEnable()
	{
		// Starts from the saved campaign index and draws it before any button is configured.
		CampaignIndex = Profile.GetCampaign();
		SetCampaignImage();
		next.SetInputDelegate(SelectNext);
		prev.SetInputDelegate(SelectPrevious);
		
		// Both arrows start enabled; the branches below disable whichever one sits at a bound.
		next.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		InProgress.gameObject.active = false;

		// With a campaign already selected, the choice is fixed: the in-progress label shows and
		// both arrows are disabled.
		if(Profile.IsCampaignSelected())
		{
			Debug.Log("CampaignSelected");
			InProgress.gameObject.active = true;
			next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			prev.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			CampaignIndex = Profile.GetCampaign();
			SetCampaignImage();
		}	
		else if(CampaignIndex == 0)
		{
			// Index 0 has nothing before it; being part of the else-if chain, this case skips the
			// last-index checks below.
			prev.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else if(Profile.GetNation() == NationID.EM_GER)
		{
			// At the last index, for example 4 of the five German entries, there is nothing to go
			// forward to.
			if(CampaignIndex >= GermanyCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			if(CampaignIndex >= AliCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			if(CampaignIndex >= SovCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}

		btlText.text = StringTable.ButtonBattle;
		title.text = StringTable.CampaignTitle;
		battle.SetInputDelegate(SelectBattle);

		// Only the first campaign pack is filled in; packs 1 to 3 are shown disabled.
		if(Profile.GetNation() == NationID.EM_GER)
		{
			CampaignPack[0].Text = StringTable.GerCampaignPack[0];
		    CampaignPack[0].SetInputDelegate(SelectCampaignPack);
			IntroMsg.Text = StringTable.GerCampaignPackIntro[0];
			// SelectCampaignPack reads this value back from the tapped button to pick the intro
			// text.
			CampaignPack[0].data = 0;
			CampaignPack[1].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[2].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[3].SetState((int)UIButton.CONTROL_STATE.DISABLED);

		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			CampaignPack[0].Text = StringTable.AliCampaignPack[0];
			IntroMsg.Text = StringTable.AliCampaignPackIntro[0];
			CampaignPack[1].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[2].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[3].SetState((int)UIButton.CONTROL_STATE.DISABLED);

		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			CampaignPack[0].Text = StringTable.SovCampaignPack[0];
			IntroMsg.Text = StringTable.SovCampaignPackIntro[0];
			CampaignPack[1].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[2].SetState((int)UIButton.CONTROL_STATE.DISABLED);
			CampaignPack[3].SetState((int)UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	/// <summary>
	/// The tapped button's Data value picks the intro text; only index 0 has a text here, and any
	/// other value leaves the message unchanged.
	/// </summary>
	void SelectCampaignPack(ref POINTER_INFO ptr)
	{
		// Every pointer event other than a tap is ignored, as in the other handlers below.
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		int index = (int)ptr.targetObj.Data;
		if(Profile.GetNation() == NationID.EM_GER)
		{
			if(index == 0)
			{
				IntroMsg.Text = StringTable.GerCampaignPackIntro[0];
			}
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			if(index == 0)
			{
				IntroMsg.Text = StringTable.AliCampaignPackIntro[0];
			}
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			if(index == 0)
			{
				IntroMsg.Text = StringTable.SovCampaignPackIntro[0];
			}
		}


	}
	

	/// <summary>
	/// Redraws everything tied to CampaignIndex: sprite, name, rank stars and lock badge. Callers
	/// set and clamp the index first, since it indexes the arrays directly.
	/// </summary>
	void SetCampaignImage()
	{
		string ImgName = string.Empty;
		if(Profile.GetNation() == NationID.EM_GER)
		{
			ImgName = GermanyCampaignImg[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			ImgName = AliCampaignImg[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			ImgName = SovCampaignImg[CampaignIndex];
		}

		// Finds the sprite by name in the image's current atlas and swaps it in.
		int index = CampaignImage.atlas.GetIndexByName(ImgName);
		CampaignImage.SetSprite(CampaignImage.atlas, index);
	
		
		if(Profile.GetNation() == NationID.EM_GER)
		{
			CampaignName.text = StringTable.GermanyCampaignName[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			CampaignName.text = StringTable.AliCampaignName[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			CampaignName.text = StringTable.SovCampaignName[CampaignIndex];
		}
		
		// The lock is looked up through the mission id mapped from nation and index, while the
		// rank is looked up by the index alone.
		int MissionId = CampaignInfo.GetCampaignId(Profile.GetNation(),CampaignIndex);
        bool locked = Profile.IsCampaignLock(MissionId);
        int rank = Profile.GetCampaignRank(CampaignIndex);
        // Lights the first rank toggles and dims the rest: with 3 toggles and rank 2, toggles 0
        // and 1 show "Rank" and toggle 2 shows "UnRank".
        for (int i = 1; i <= Rank.Length; i++)
        {
            if(i <= rank){
                Rank[i-1].SetToggleState("Rank");
            }else{
                Rank[i-1].SetToggleState("UnRank");
            }
        }
        // When unlocked, the badge is hidden entirely rather than switched to another state.
        if (locked)
        {
            Lock.gameObject.active = true;
            Lock.SetToggleState("Lock");
        }
        else
        {
            Lock.gameObject.active = false;
        }
	}
	
	void SelectPrevious(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		// Steps back and clamps to the nation's range, then redraws. The prev arrow is disabled at
		// 0 and next is re-enabled; for example, going back from 1 lands on 0 and disables prev.
		CampaignIndex --;
		
		if(Profile.GetNation() == NationID.EM_GER)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, GermanyCampaignName.Length - 1);
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, AliCampaignName.Length - 1);
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, SovCampaignName.Length - 1);
		}
		
		SetCampaignImage();
		
		if(CampaignIndex == 0)
		{
			prev.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		next.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	}
	
	void SelectNext(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		// Steps forward and clamps, so a tap at the last index keeps it there. With the four
		// Allied entries, going from 2 to 3 reaches the end and disables next.
		CampaignIndex ++;
		
		if(Profile.GetNation() == NationID.EM_GER)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, GermanyCampaignName.Length - 1);

			if(CampaignIndex == GermanyCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, AliCampaignName.Length - 1);
			if(CampaignIndex == AliCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			CampaignIndex = Mathf.Clamp(CampaignIndex, 0, SovCampaignName.Length - 1);
			if(CampaignIndex == SovCampaignName.Length - 1)
			{
				next.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			else
			{
				prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
		
		SetCampaignImage();
		
		// Any index past 0 re-enables prev, which the branches above do only when next stays
		// enabled.
		if(CampaignIndex > 0)
		{
			prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		
	}
	
	/// <summary>
	/// Starts the selected campaign. The global input lock blocks a second start while loading, and
	/// it is released again when the campaign is locked so the screen stays usable.
	/// </summary>
	void SelectBattle(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}

		if(UIInputManager.GetIt().GetLock())
		{
			return;
		}
		UIInputManager.GetIt().Lock("Battle");

		// Same lock check as the badge in SetCampaignImage, so a locked campaign never reaches
		// LoadCampaign here.
		int MissionId = CampaignInfo.GetCampaignId(Profile.GetNation(),CampaignIndex);
		bool locked = Profile.IsCampaignLock(MissionId);
		if(locked)
		{
			UIInputManager.GetIt().UnLock("Battle");
			return;
		}

		// Sets the data file name and saves the index before LoadCampaign runs.
		if(Profile.GetNation() == NationID.EM_GER)
		{
			Campaign.DataFile = GermanyCampaignName[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_ALI)
		{
			Campaign.DataFile = AliCampaignName[CampaignIndex];
		}
		else if(Profile.GetNation() == NationID.EM_SUV)
		{
			Campaign.DataFile = SovCampaignName[CampaignIndex];
		}
		Profile.SetCampaign(CampaignIndex);
		// Shows and resets the loading bar before loading starts.
		loadBar.gameObject.SetActiveRecursively(true);
		loadBar.Reset();
		Campaign.LoadCampaign();
	}

	/// <summary>
	/// Tap handler that starts a purchase of the "RegisterGame" item.
	/// </summary>
	void BuyFullVersion(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			PayPointItem.Purchase("RegisterGame");
		}
	}

	/// <summary>
	/// Tap handler that hides the popup's fail message box with no delay.
	/// </summary>
	void HideMsgBox(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			GUIPopup.GetIt().fail.DelayDeactive(0f);
		}
	}
}
