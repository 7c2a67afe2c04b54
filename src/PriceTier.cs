/// <summary>
/// Eight price tiers numbered zero to seven, so each value is its tier number minus one.
/// </summary>
public enum PriceTier
{
    EM_PRICE_TIER_1 = 0,
    EM_PRICE_TIER_2 = 1,
    EM_PRICE_TIER_3 = 2,
    EM_PRICE_TIER_4 = 3,
    EM_PRICE_TIER_5 = 4,
    EM_PRICE_TIER_6 = 5,
    EM_PRICE_TIER_7 = 6,
    EM_PRICE_TIER_8 = 7,
}
