/// <summary>
/// What starts an event page: the action button, the player stepping on the tile, the player
/// facing it after a step, or Autorun (once the map has loaded; a battle's container when it starts).
/// </summary>
public enum EEventTrigger
{
    ActionButton,
    PlayerStep,
    EventTouch,
    Autorun
}
