using System;

using UnityEngine;

/// <summary>
/// Numeric codes for why a connection ended.
/// </summary>
public enum DisconnectCause
{
    /// <summary>Exception on connecting (possibe cause: Server not running).</summary>
    ExceptionOnConnect = 1023,
    /// <summary>Connection timed out.</summary>
    TimeoutDisconnect = 1040,
    /// <summary>Exception in the receive-loop.</summary>
    InternalReceiveException = 1039,

    /// <summary>Disconnected by server.</summary>
    DisconnectByServer = 1041,
    /// <summary>Disconnected by server to release inactive users / can't find server to process own request in a game.</summary>
    DisconnectByServerLogic = 1043,
    
    
    /// <summary>Disconnect by server due to concurrent user limit reached (limit is per application and by default 100 CCU / free).</summary>
    DisconnectByServerUserLimit = 1042,

    /// <summary>Some exception caused the connection to close.</summary>
    Exception = 1026,
}
