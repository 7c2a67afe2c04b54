/*
 * Five connection lifecycle states, from Disconnected through InitializingApplication, numbered
 * zero to four.
 */
using UnityEngine;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}
