/*
 * Plays the FadeIn clip of this object's Animation, calls the delegate once it stops, then plays
 * FadeOut. The last instance to wake is reachable through GetIt. DeactiveUI can serve as the
 * delegate: it hides from, shows to and swaps the two references, so successive calls toggle
 * between them.
 */
using UnityEngine;

public class CutScene : MonoBehaviour {
	protected	CutSceneDelegate	cutsceneDelegate;
	private static	CutScene			sm_cutscene;
	
	private bool			BeginUpdate;
	private int				anim_counter;
	
	public GameObject from;
	public GameObject to;

	void Awake(){
		sm_cutscene = this;
	}

	public static CutScene GetIt(){ return sm_cutscene;}

	void Update(){
		if (!BeginUpdate)
			return;

		if (anim_counter == 0 && !this.animation.IsPlaying("FadeIn")) {
			if (cutsceneDelegate != null)
				cutsceneDelegate();
			this.animation.Rewind("FadeIn");
			anim_counter = 1;
		}
		
		// Once anim_counter is 2 neither check matches, so Update does nothing until BeginCutScene
		// sets it back to 0.
		if (anim_counter == 1 && !this.animation.IsPlaying("FadeOut")) {
			this.animation.Play("FadeOut");
			this.animation.Rewind("FadeOut");
			anim_counter = 2;
		}
	}
	
	public void BeginCutScene(){
		BeginUpdate = true;
		this.animation.Play("FadeIn");
		anim_counter = 0;
	}
	
	public void SetDefaultDelegate(){
		cutsceneDelegate = DeactiveUI;
	}
	
	public void SetDelegate(CutSceneDelegate del){
		cutsceneDelegate = del;
	}

	public void AddDelegate(CutSceneDelegate del){
		cutsceneDelegate += del;
	}
	
	public void DeactiveUI(){
		from.SetActiveRecursively(false);
		to.SetActiveRecursively(true);
		
		GameObject temp = from;
		from = to;
		to = temp;
	}
}
