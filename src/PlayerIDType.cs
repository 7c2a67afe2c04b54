/// <summary>
/// Each player value is a distinct single bit, so several players combine into one mask, and zero
/// means none.
/// </summary>
public enum PlayerIDType
{
    EM_PLAYER_NONE = 0,
    EM_PLAYER_1 = 1,
    EM_PLAYER_2 = 2,
    EM_PLAYER_3 = 4,
    EM_PLAYER_4 = 8,
    EM_PLAYER_5 = 16,
    EM_PLAYER_6 = 32,
    EM_PLAYER_7 = 64,
    EM_PLAYER_8 = 128,
}
