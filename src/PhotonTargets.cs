/// <summary>
/// Five message target choices numbered zero to four, so an unset value defaults to All.
/// </summary>
public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3,
    OthersBuffered = 4,
}
