/// <summary>
/// Six point kinds numbered zero to five, with EM_NONE last at five rather than zero.
/// </summary>
public enum StrongPointType
{
    EM_AIRPORT = 0,
    EM_STRONGHOLD = 1,
    EM_HARBOR = 2,
    EM_FORTRESS = 3,
    EM_DEPLOY = 4,
    EM_NONE = 5,
}
