/// <summary>
/// Wraps an ItemData; IsSame matches items whose data compare equal with ==.
/// </summary>
public class Item : IShuffleable {
    public ItemData data;
    public bool isDisabled;
    public Item(ItemData data) {
        this.data = data;
    }
    public bool IsSame(IShuffleable other) {
        // A non-Item argument throws InvalidCastException here.
        Item otherItem = (Item)other;
        return data == otherItem.data;
    }
}
