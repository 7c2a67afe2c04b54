/// <summary>
/// Maps each usage to an integer: GUI at zero, and the rest from sixteen through nineteen.
/// </summary>
internal enum BattleLayerUsage
{
    GUI         = 0,
    Effect      = 16,
    ForeBackground   = 17,
    Character   = 18,
    Background  = 19,
};
