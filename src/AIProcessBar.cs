/*
 * Shows load progress from the static process value (0 to 1), which every bar shares. Below 1 it
 * widens the bar sprite and shows a rounded-up percent. At 1 or above it sets full width and calls
 * the registered delegate once, then stops until re-enabled.
 */
using UnityEngine;

public class AIProcessBar : MonoBehaviour {
	protected	LoadCompleteDelegate	loadCompleteDelegate;
	public exSpriteBorder	BarSprite;
	public exSpriteFont		PercentInfo;

	private bool loadComplete = false;
	public static float process = 0;

	void Update () {
		if (loadComplete)
			return;
		if (process >= 1.0f) {
			BarSprite.width = 338;
			loadComplete = true;
			if (loadCompleteDelegate != null)
				loadCompleteDelegate();
			PercentInfo.text = "100%";
		} else {
			// Width runs from 48 at 0 to 338 at 1; e.g. process 0.5 gives 48 + 145 = 193 and shows
			// 50%.
			BarSprite.width = (48.0f) + (290.0f * process);
			int percent = Mathf.CeilToInt(process * 100);
			PercentInfo.text = percent + "%";
		}
	}

	public void SetDelegate(LoadCompleteDelegate del){
		loadCompleteDelegate = del;
	}
	
	void OnEnable(){
		loadComplete = false;
	}

	public void Reset(){
		process = 0.0f;
		BarSprite.width = (48.0f) + (290.0f * process);
		int percent = Mathf.CeilToInt(process * 100);
		PercentInfo.text = percent + "%";
	}
}
