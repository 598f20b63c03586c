using UnityEngine;

/// <summary>
/// One draft choice of any kind. IsSame compares references, so only the same object counts as a
/// match.
/// </summary>
public class DraftItem : IShuffleable {
    public enum Type {ITEM, CARD, MONEY, EXP, PLAYER}
    public Type contentType;

    public Item item;
    public Card card;
    
    public int money;
    public int exp;
    public int index;

    public bool IsSame(IShuffleable other) {
        return this == other;
    }
}
