/// <summary>
/// Callbacks a shop raises on confirmation, cancellation and in-app purchase.
/// </summary>
public interface IShopCallbacks
{
	void ConfirmationCallback();
	void CancellationCallback();
	void InAppCallback();
}
