/*
 * Finds the LogoSceneFSM object at start. It then sends that object's state machine the
 * FinishLogoScene event on every frame in which this object's animation is not playing, and also
 * whenever ButtonAction is invoked.
 */
using UnityEngine;

public class LogoFSMDebug : MonoBehaviour
{
    private PlayMakerFSM LogoFsm;
    private void Start()
    {
        GameObject LogoFsmObj = GameObject.Find("LogoSceneFSM");
        if (LogoFsmObj == null)
        {
            Debug.LogError("Didn't find LogoFSM!");
        }
        LogoFsm = LogoFsmObj.GetComponent<PlayMakerFSM>();
    }

    private void Update()
    {
        if (animation.isPlaying == false)
        {
            LogoFsm.Fsm.Event("FinishLogoScene");
        }
    }

    private void ButtonAction()
    {
        LogoFsm.Fsm.Event("FinishLogoScene");
    }
}
