/// <summary>
/// Three log verbosity levels, from errors only through full, numbered zero to two.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}
