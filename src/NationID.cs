/// <summary>
/// Game nation id.
/// </summary>
public enum NationID
{
    /// <summary>
    /// Nation ids.
    /// </summary>
    EM_GER,
    EM_SUV,
    EM_ALI,
    EM_NONE,
}
