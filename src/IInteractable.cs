/// <summary>
/// Contract for objects the player can aim at: an action plus hover text.
/// </summary>
public interface IInteractable
{
    void Interact();
    string GetDescription();
}
