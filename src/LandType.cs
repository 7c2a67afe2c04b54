using UnityEngine;
/// <summary>
/// Flag values meant for OR-combining; a unit spanning land and sea is 0x3.
/// </summary>
public enum LandType
{
    //Ground
    EM_LAND = 0x1,
    EM_MOUNT = 0x8,
    //Sea
    EM_SEA = 0x2,
    //Air
    EM_AIR = 0x4,
}
