/*
 * Base component whose virtual hooks subclasses override. UpdatePause reports the global pause
 * flag, and ColliderMesh calls CollisionCb on trigger enter.
 */
using UnityEngine;

public class rgGameObject : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
	
	}
    public bool UpdatePause()
    {
        if (rgGameRunTimeData.GetPause() == true)
        {
            return true;
        }

        return false;
    }
    public virtual void OnActive()
    {

    }

    public virtual void OnDeactive()
    {

    }

    public virtual void CollisionCb(CommandSystem.colliderPair pair, string otherType)
    {

    }
}
