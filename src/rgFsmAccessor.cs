/*
 * At Start, looks up the GameObject named FsmName and stores its PlayMakerFSM in gmMainFsm for
 * subclasses.
 */
using UnityEngine;

public class rgFsmAccessor : MonoBehaviour 
{
    public PlayMakerFSM gmMainFsm;
    public string       FsmName = string.Empty;

	public virtual void Start()
    {
        GameObject gm_fsm_container = GameObject.Find(FsmName);
        if (gm_fsm_container == null)
        {
            Debug.LogWarning("Could not find fsm machine:"+FsmName);
            // If the object is missing, gmMainFsm keeps its inspector value; if the object is
            // found but has no PlayMakerFSM, gmMainFsm is set to null.
            return;
        }
        gmMainFsm = gm_fsm_container.GetComponent<PlayMakerFSM>();
        if (gmMainFsm == null)
        {
            Debug.LogWarning("There is no PlayMakerFSM on the fsm machine:"+FsmName);
        }     
	}

}
