/// <summary>
/// Thirteen terrain kinds numbered zero to twelve; None is last at twelve, so an unset value
/// defaults to River.
/// </summary>
public enum TerrianType
{
    River = 0,
    Grass = 1,
    Frozen = 2,
    Desert = 3,
    Pit = 4,
    Road = 5,
    DirtRoad = 6,
    SeaBeach = 7,
    Sandy = 8,
    SnowRoad = 9,
    SnowPit = 10,
    SnowRiver = 11,
    None = 12,
}
