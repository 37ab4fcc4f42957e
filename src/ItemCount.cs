/// <summary>
/// An item id with a count, one per group when collected items are grouped by id.
/// </summary>
public class ItemCount<TId, TCount>
{
    public readonly TId ItemId;
    public readonly TCount Count;

    public ItemCount(TId itemId, TCount count)
    {
        ItemId = itemId;
        Count = count;
    }
}
