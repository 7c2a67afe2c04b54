/*
 * Switches from one UI part to another through a cutscene, but only after the tutorial has been
 * done once. The cutscene calls DeactiveUI, which swaps the parts, despawns all pooled UI items
 * and releases the input lock.
 */
using UnityEngine;

public class GoToStore : MonoBehaviour
{	
	public GameObject ToUIPart;
	public GameObject FromUIPart;
	public CutScene cutscene;
	public exSpriteFont BtnText;
	
	private void ButtonAction()
	{
		if(!Profile.isTutorialOnce())
		{
			GUIPopup.GetIt().fail.Popup(MessageBoxType.MB_ONE_BTN);
			GUIPopup.GetIt().fail.SetConfirmMsg(StringTable.DoTutorialFirst2);
			GUIPopup.GetIt().fail.SetConfirmDelegate(null,null,null,
				null,StringTable.confirmYes, null);
			return;
		}
		if(UIInputManager.GetIt().GetLock()) return;
		// The lock stays held until DeactiveUI releases it, so further presses return early during
		// the cutscene.
		UIInputManager.GetIt().Lock("StoreMenu");
		cutscene.SetDelegate(DeactiveUI);
		cutscene.BeginCutScene();
	}
	
	private void DeactiveUI()
	{
		ToUIPart.SetActiveRecursively(true);
		FromUIPart.SetActiveRecursively(false);
		PoolManager.Pools["UI"].DespawnAll();
		UIInputManager.GetIt().UnLock("StoreMenu");
	}

	void OnEnable()
	{
		BtnText.text = StringTable.ButtonStore;
	}
}
