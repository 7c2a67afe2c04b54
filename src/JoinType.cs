using ExitGames.Client.Photon;

using UnityEngine;

/// <summary>Describes the types of room joins and room creations available.</summary>
enum JoinType
{
    /// <summary>
    /// Create or join a room.
    /// </summary>
    CreateGame,
    JoinGame,
    JoinRandomGame
}
