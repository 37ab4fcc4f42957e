/// <summary>
/// An item id with a count, one per group when collected items are grouped by id.
/// </summary>
public class kh<TId, TCount>
{
    public readonly TId ItemId;
    public readonly TCount Count;

    public kh(TId itemId, TCount count)
    {
        ItemId = itemId;
        Count = count;
    }
}
