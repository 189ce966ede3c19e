/// <summary>
/// Whether an event page's entity stands still or is driven by an EntityAI.
/// </summary>
public enum EEntityBehaviour
{
    Static,
    AI
}
