/*
 * Handles the back button. If input is enabled and the shared UI input lock is free, it takes the
 * "Back" lock and starts the cut scene. Once the cut scene has faded in, it despawns the UI pool,
 * swaps FromUIPart for ToUIPart and releases the lock.
 */
using UnityEngine;

public class BackSelect : MonoBehaviour {
	public GameObject ToUIPart;
	public GameObject NetWorkSelectUI;
	public GameObject NationSelectUI;
	public GameObject FromUIPart;
	public CutScene	cutscene;
	public exSpriteFont BackText;

	void ButtonAction () {
		UIInputKey uiInput = GetComponent<UIInputKey>();
		if (uiInput != null)
			if(!uiInput.EnableInput()) return;
		if (UIInputManager.GetIt().GetLock()) return;
		
		UIInputManager.GetIt().Lock("Back");
		
		if (cutscene != null) {
			cutscene.SetDelegate(DeactiveUI);
			cutscene.BeginCutScene();
		}


	}

	void DeactiveUI(){
		PoolManager.Pools["UI"].DespawnAll();
		FromUIPart.SetActiveRecursively(false);
		ToUIPart.SetActiveRecursively(true);
		
		UIInputManager.GetIt().UnLock("Back");
	}

	void OnEnable ()
	{
		BackText.text = StringTable.ButtonBack;
	}

}
