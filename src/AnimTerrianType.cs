/*
 * Lists two values: FIRE, fixed at zero, and FIRESMOKE, which follows at one.
 */
using UnityEngine;

public enum AnimTerrianType
{
	FIRE = 0,
    FIRESMOKE,
}
