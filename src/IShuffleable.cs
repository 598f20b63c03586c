/// <summary>
/// Anything a Deck holds and a fight deck shuffles: cards, items and draft offers.
/// </summary>
public interface IShuffleable
{
    bool IsSame(IShuffleable other);
}
