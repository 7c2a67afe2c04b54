/*
 * Destroys its own object on landing and releases the AirBorne input lock.
 */
using UnityEngine;

public class AirBorne:MonoBehaviour
{
    void Landing()
    {
        Destroy(this.gameObject);
        UIInputManager.GetIt().UnLock("AirBorne");
    }
}
