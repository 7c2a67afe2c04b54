/*
 * Each enable makes this object the cut scene's from target and sends TutorialFSM the
 * ActiveInGameUI event.
 */
using UnityEngine;

public class GUIGame : MonoBehaviour {

	void Start(){
	}
	
	void OnEnable(){
		CutScene.GetIt().from = this.gameObject;
		TutorialFSM.SetEvent("ActiveInGameUI");
	}
}
