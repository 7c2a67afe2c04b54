/*
 * Singleton that records who controls each of eight player slots, plus which player is local and
 * whose turn it is. Initial must run before GetIt, which otherwise returns null. Initial replaces
 * the instance, making player 1 locally controlled and every other slot empty. LastPlayer reports
 * whether the current player's slot has no controller.
 */
using System.Collections.Generic;

public class PlayerManager
{
    static PlayerManager sm_mgr;

    // 此场戏玩家控制类型
    Dictionary<PlayerIDType, PlayerControl> playerControl = new Dictionary<PlayerIDType, PlayerControl>();
    // 此场本地玩家ID
    PlayerIDType LocalPlayer = PlayerIDType.EM_PLAYER_1;
    // 目前行动玩家ID
    PlayerIDType CurrentPlayer = PlayerIDType.EM_PLAYER_1;

    // 初始化FSM数据
    public static void Initial()
    {
        // A new instance discards any earlier local and current player settings, resetting both to
        // player 1.
        sm_mgr = new PlayerManager();

        sm_mgr.playerControl.Clear();
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_1, PlayerControl.LOCAL_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_2, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_3, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_4, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_5, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_6, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_7, PlayerControl.NONE_PLAYER);
        sm_mgr.playerControl.Add(PlayerIDType.EM_PLAYER_8, PlayerControl.NONE_PLAYER);
    }
    /// <summary>
    /// Returns whatever Initial last created, so all callers share one set of player data.
    /// </summary>
    public static PlayerManager GetIt()
    {
        return sm_mgr;
    }

    public PlayerIDType GetLocalPlayer()
    {
        return LocalPlayer;
    }

    public void SetLocalPlayer(PlayerIDType id)
    {
        LocalPlayer = id;
    }

    public PlayerIDType GetCurrentPlayer()
    {
        return CurrentPlayer;
    }

    public void SetCurrentPlayer(PlayerIDType id)
    {
        CurrentPlayer = id;
    }

    public void SetPlayerControl(PlayerIDType PlayerID, PlayerControl PlayerType)
    {
        // Indexer assignment adds or overwrites, so this accepts ids that were not added in
        // Initial.
        playerControl[PlayerID] = PlayerType;
    }
    public PlayerControl GetPlayerControl(PlayerIDType PlayerID)
    {
        // Throws KeyNotFoundException for an id that is absent from the dictionary.
        return playerControl[PlayerID];
    }
	/// <summary>
	/// Reads the slot of whichever player SetCurrentPlayer last named.
	/// </summary>
	public PlayerControl GetCurrentPlayerControl()
	{
		return playerControl[CurrentPlayer];
	}

    /// <summary>
    /// True only when the current player's slot is NONE_PLAYER. After Initial, it returns true with
    /// the current player set to 2 and false with the current player set to 1.
    /// </summary>
    public bool LastPlayer()
    {
        foreach (KeyValuePair<PlayerIDType, PlayerControl> item in playerControl)
        {
            if (item.Value == PlayerControl.NONE_PLAYER && item.Key == CurrentPlayer)
                return true;
        }
        return false;
    }
}
