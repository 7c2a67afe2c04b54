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
	public static float process = 0;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		if (loadComplete)
			return;
		// In self mode the bar creeps on by 1% a second. Every loader step clamps process back to
		// 0.99, so the bar reaches 100% only about a second after the loader's last step.
		if (selfProcess)
			process = Mathf.Min(1.0f, process + 0.01f * Time.deltaTime);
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
