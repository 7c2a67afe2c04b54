/// <summary>
/// Five player control kinds numbered zero to four, so an unset value defaults to AI_PLAYER.
/// </summary>
public enum PlayerControl
{
    AI_PLAYER = 0,
    LOCAL_PLAYER = 1,
    LAN_PLAYER = 2,
    WAN_PLAYER = 3,
    NONE_PLAYER = 4,
}
