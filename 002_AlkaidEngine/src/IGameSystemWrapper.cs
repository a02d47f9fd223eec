/// <summary>
/// Lets callers check an item count with HasEnoughItem before RemoveItem takes it.
/// </summary>
public interface IGameSystemWrapper
{
    bool HasEnoughItem(int itemID, int count);
    void RemoveItem(int itemID, int count);
}
