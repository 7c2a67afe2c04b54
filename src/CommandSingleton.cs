/*
 * Component that forwards collision-rule lookups to the CommandSystem asset loaded from Resources
 * as _CommandSystem, reloading it on each call.
 */
using UnityEngine;
// 方便用的 load command System.
public class CommandSingleton : MonoBehaviour 
{
    public string FindCommandEvent(CommandSystem.CollisionOcurType trigger_type, string type1, string type2)
    {
        CommandSystem cmdsys = (CommandSystem)Resources.Load("_CommandSystem");
        return cmdsys.FindCommandEvent(trigger_type, type1, type2);
    }
}
