/*
 * Three entry points into the game, numbered zero to two, beginning with game start.
 */
using UnityEngine;

public enum GameEnterPoint {
    EM_GAME_START,
    EM_CAMPAIGN_SELECT,
    EM_NETMODE_SELECT,
}
