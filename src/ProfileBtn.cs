/*
 * Drives one save-slot button. When enabled, it shows the slot's nation icon and current campaign
 * name, or the empty-slot label. A tap takes the UI input lock under "ProfileButton" and then
 * takes one of two paths: a used slot with a nation is loaded through Profile.LoadProfile, any
 * other slot is initialised and a cutscene plays. Each path's callback hides the profile UI, opens
 * the next screen and releases the lock.
 */
using UnityEngine;

public class ProfileBtn : MonoBehaviour
{
	public int ProfileIndex;
	public CutScene cutscene;

	public LoadingBar LoadProcess;

	//返回的UI对象
	public GameObject ProfileUI;
	//选择国家的UI
	public GameObject SelectNationUI;
	//选择副本列表
	public GameObject SelectCampaignUI;
	//UI前进返回的结构
	public BackSelect NationUIBack;
	public BackSelect CampaighUIBack;
	public exSprite ProfileNation;
	public exSpriteFont ProfileText;
	public GameObject SelectLight;
	public UIButton Button;

	void OnEnable ()
	{
		if (Profile.IsProfileUsed(ProfileIndex) && Profile.IsNationSelected(ProfileIndex))
		{
			// Used as an index into the nation's campaign name array, so the stored value must
			// fall inside that array.
			int cam = Profile.GetCampaign(ProfileIndex);

			NationID nation = Profile.GetNation(ProfileIndex);
			// A nation other than these three leaves the icon and the text as they were.
			if (nation == NationID.EM_GER)
			{
				int ImgIndex = ProfileNation.atlas.GetIndexByName("img_nation_ger_icon");
				ProfileNation.enabled = true;
				ProfileNation.SetSprite(ProfileNation.atlas, ImgIndex);
				ProfileText.text = StringTable.GermanyCampaignName[cam];
			}
			else if (nation == NationID.EM_ALI)
			{
				int ImgIndex = ProfileNation.atlas.GetIndexByName("img_nation_ali_icon");
				ProfileNation.enabled = true;
				ProfileNation.SetSprite(ProfileNation.atlas, ImgIndex);
				ProfileText.text = StringTable.AliCampaignName[cam];
			}
			else if (nation == NationID.EM_SUV)
			{
				int ImgIndex = ProfileNation.atlas.GetIndexByName("img_nation_sov_icon");
				ProfileNation.enabled = true;
				ProfileNation.SetSprite(ProfileNation.atlas, ImgIndex);
				ProfileText.text = StringTable.SovCampaignName[cam];
			}
		}
		else
		{
			ProfileNation.enabled = false;
			ProfileText.text = StringTable.EmptyProfile;
		}
		SelectLight.active = false;
		Button.SetInputDelegate(ButtonAction);
	}

	void ButtonAction (ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			SelectLight.active = true;
		}
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			SelectLight.active = false;
		}
			
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		// Another button holds the lock, so this tap is dropped until that button calls UnLock.
		if(UIInputManager.GetIt().GetLock())
			return;
		
		UIInputManager.GetIt().Lock("ProfileButton");
		
		if (Profile.IsProfileUsed(ProfileIndex) && Profile.IsNationSelected(ProfileIndex))
		{
			LoadProcess.gameObject.SetActiveRecursively(true);
			LoadingBar.process = 0;
			LoadProcess.SetDelegate(null);
			Profile.SetLoadedDelegate(DeactiveProfileUI_Loading);
			// The coroutine runs on this component. If its GameObject is deactivated before the
			// load ends, the coroutine stops and the callback never fires.
			StartCoroutine(Profile.LoadProfile(ProfileIndex));
		}
		else
		{
			//初试化存档设置，结束时开始清理副本
			Profile.InitProfile(ProfileIndex);
			LoadingBar.process = 0;
			cutscene.SetDelegate(DeactiveProfileUI_CutScene);
			cutscene.BeginCutScene();
		}
	}

	void DeactiveProfileUI_CutScene ()
	{
		ProfileUI.SetActiveRecursively(false);
		SelectNationUI.SetActiveRecursively(true);
		UIInputManager.GetIt().UnLock("ProfileButton");
	}

	void DeactiveProfileUI_Loading ()
	{
		ProfileUI.SetActiveRecursively(false);
		// Both branches hide the loading bar and release the lock. They differ only in which
		// screen opens and which back link points to the profile UI.
		if (!Profile.IsNationSelected(ProfileIndex))
		{
			NationUIBack.ToUIPart = ProfileUI;
			SelectNationUI.SetActiveRecursively(true);
			LoadProcess.gameObject.SetActiveRecursively(false);
			UIInputManager.GetIt().UnLock("ProfileButton");
		}
		else
		{
			CampaighUIBack.ToUIPart = ProfileUI;
			SelectCampaignUI.SetActiveRecursively(true);
			LoadProcess.gameObject.SetActiveRecursively(false);
			UIInputManager.GetIt().UnLock("ProfileButton");
		}
	}

	/// <summary>
	/// Loads the level async.
	/// </summary>
	void LoadCampaign ()
	{
		Debug.LogWarning("Profile process = " + LoadingBar.process);
		// Raises the shared progress by 0.1, e.g. from 0 to 0.1, before it starts loading the
		// Campaign scene asynchronously.
		LoadingBar.process += 0.1f;
		Application.LoadLevelAsync("Campaign");
	}
}
