using System;

using UnityEngine;

/// <summary>
/// Client connection states from the first connection through joining, leaving a game and returning
/// to the master server.
/// </summary>
public enum PeerState
{
    Uninitialized, //Only when creating not connecting
    PeerCreated, //Peer Object Created，OnStatusChanged method 的狀態
    Connecting, //connecting，OnStatusChanged method 的狀態
    Connected, //connected，OnStatusChanged method 的狀態
    Queued, //Called OpAuth already; working on authentication，OnStatusChanged method 的狀態
    Authenticated, //Server confirmed OpAuth，OnStatusChanged method 的狀態
    JoinedLobby, //Server confirmed Lobby Auth，OnStatusChanged method 的狀態
    DisconnectingFromMasterserver, //Called OpStop; disconnects from Master server，OnStatusChanged method 的狀態
    /// <summary>
    /// Disconnects from the master before connecting to the game server.
    /// </summary>
    ConnectingToGameserver, //Called OpGetGameServer confirm; Call Peer.Disconnect, 連結到 GameServer，OnStatusChanged method 的狀態
    ConnectedToGameserver, //Call Authenticate，OnStatusChanged method 的狀態
    Joining, //called JoinGame，OnStatusChanged method 的狀態
    Joined, //server confirmed join a game，OnStatusChanged method 的狀態
    Leaving, //called OpLeave，OnStatusChanged method 的狀態
    /// <summary>
    /// Leaving the game server, after which the client reconnects to the master server.
    /// </summary>
    DisconnectingFromGameserver, //called OpStop ; Deisconnect from Gameserver, hopefully active new master client.
    ConnectingToMasterserver, //back to master from Gameserver，OnStatusChanged method 的狀態
    ConnectedComingFromGameserver, //connect success，OnStatusChanged method 的狀態
    QueuedComingFromGameserver, //Like queue state 2，OnStatusChanged method 的狀態
    Disconnecting, //Gets on Peer Disconnect
    Disconnected, //Server: wait for gamestarts to dequeue start clients.    ,OnStatusChanged method 的狀態
    ConnectedToMaster, //Server: Game start cause disconnect, OnStatusChanged method 的狀態
}
