/// <summary>
/// Three synchronization modes numbered zero to two, so an unset value defaults to Off.
/// </summary>
public enum ViewSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2,
}
