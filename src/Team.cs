/// <summary>
/// A card's team; values run from 0 with no gaps, as lists are indexed by the enum value.
/// </summary>
public enum Team
{
    NONE,
    RED,
    BLUE,
    GREEN,
    YELLOW,
}
