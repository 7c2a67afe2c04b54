using UnityEngine;

/// <summary>
/// Loading progress bar. Loaders add to the static process (0..1); at 1 the bar fires its delegate
/// once. The object keeps itself across scene loads, so the bar started on the campaign select
/// screen is the "LoadBar" that the campaign scene finds; leaving the campaign destroys it.
/// Modelled on AIProcessBar but kept apart from it: the AI bar resets its own process every enemy
/// turn.
/// </summary>
public class LoadingBar : MonoBehaviour {
	protected	LoadCompleteDelegate	loadCompleteDelegate;
	public exSpriteBorder	BarSprite;
	public exSpriteFont		PercentInfo;

	private bool loadComplete = false;
	private bool selfProcess = false;
	private float idle, lastProcess = -1;
	public static float process = 0;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		if (loadComplete)
			return;
		// In self mode the bar takes the last step itself once the loader has stopped moving it
		// for half a second (each loader step yields a frame and caps process at 0.99).
		if (selfProcess) {
			idle = (process == lastProcess) ? idle + Time.deltaTime : 0;
			lastProcess = process;
			if (idle >= 0.5f)
				process = 1.0f;
		}
		if (process >= 1.0f) {
			BarSprite.width = 338;
			PercentInfo.text = "100%";
			loadComplete = true;
			selfProcess = false;
			if (loadCompleteDelegate != null)
				loadCompleteDelegate();
		} else {
			Draw();
		}
	}

	/// <summary>
	/// Width runs from 48 at 0% to 338 at 100%, as on the AI bar. The percentage rounds down, so
	/// "100%" appears only once the load is complete.
	/// </summary>
	void Draw () {
		BarSprite.width = (48.0f) + (290.0f * process);
		PercentInfo.text = Mathf.FloorToInt(process * 100) + "%";
	}

	public void SetDelegate(LoadCompleteDelegate del){
		loadCompleteDelegate = del;
	}

	/// <summary>
	/// Takes the last step itself: used where the loader caps process at 0.99.
	/// </summary>
	public void SelfProcess(){
		selfProcess = true;
	}

	void OnEnable(){
		loadComplete = false;
	}

	public void Reset(){
		process = 0.0f;
		selfProcess = false;
		Draw();
	}
}
