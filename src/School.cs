/// <summary>
/// A card's school; values run from 0 with no gaps, as lists are indexed by the enum value, and
/// TEACHER is 14, the school index that SynergyUI scales.
/// </summary>
public enum School
{
    NONE,
    FIRE,
    WATER,
    EARTH,
    AIR,
    LIGHT,
    SHADOW,
    NATURE,
    METAL,
    ICE,
    STORM,
    BLOOD,
    MIND,
    SPIRIT,
    TEACHER,
}
