/*
 * On click, sends fsmEvent to the PlayMakerFSM that the base Start found by name.
 */
using UnityEngine;

[AddComponentMenu("RegionSDK/GUI/rgStateControlBtn")]
public class rgStateControlBtn : rgFsmAccessor
{
    public string   fsmEvent = string.Empty;

    public override void Start()
    {
        //找到fsm对象，并将它记录在gmMainFsm中
        base.Start();
    }

    void Update()
    {

    }
	
	public void ButtonAction()
    {
        // Skips the event when the base lookup failed and no machine was assigned.
        if (gmMainFsm == null)
            return;
        gmMainFsm.Fsm.Event(fsmEvent);
	}
}
