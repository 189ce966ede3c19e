/// <summary>
/// Analytics custom events; the name of each value is the event name sent.
/// </summary>
public enum EAnalyticsKeys
{
    game_start,
    quest_started,
    quest_progress,
    quest_completed,
    last_session_info
}
