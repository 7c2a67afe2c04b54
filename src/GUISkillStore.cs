/*
 * Keeps one static exit callback for the skill store. Screens overwrite it with RegisterExitDel,
 * and the last registration wins, and ExitSkillStore calls it on release.
 */
using UnityEngine;

public class GUISkillStore : MonoBehaviour
{
  public delegate void GoBackFromSkillStore(ref POINTER_INFO ptr);
  private static GUISkillStore sm_store;
  /// <summary>
  /// A single slot, replaced on each registration. A callback must be registered before
  /// ExitSkillStore is called.
  /// </summary>
  private static GoBackFromSkillStore ExitDel;
  
  //=============================================================================
 	void Start() {
		sm_store = this; 
	}
  //=============================================================================
  public static GUISkillStore GetIt() {
		return sm_store;
	}
	//=============================================================================
  public static void RegisterExitDel(GoBackFromSkillStore del) {
    ExitDel = del;
  }
	//=============================================================================
	void OnEnable(){
	}
	//=============================================================================	
	public static void ExitSkillStore(ref POINTER_INFO ptr)
	{
		if(ptr.evt!=POINTER_INFO.INPUT_EVENT.RELEASE)
			return;
    // Forwards the same pointer info by reference, so the callback sees the release event.
    ExitDel.Invoke(ref ptr);
	}
  
}
