/// <summary>
/// Implemented by data objects to release their contents, as GiftCategory clears its items.
/// </summary>
public interface IDestroyable
{
	void Destroy();
}
