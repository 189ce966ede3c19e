/*
 * Sends Unity Analytics custom events named after EAnalyticsKeys values. It also carries a summary
 * of the previous session across launches through PlayerPrefs. On quit, GameSessionEnd stores the
 * session length in whole minutes, the last started event container name and the current level ID.
 * On the next Start, TrySendLastSessionEvent sends them as last_session_info if all three keys
 * exist. The quest methods wrap SendEvent with a single QuestName field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Manager to controll sessions and all the events related to analytics
/// </summary>
public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
    /// <summary>
    /// These strings are the PlayerPrefs keys; renaming one stops data saved by earlier runs from
    /// being found.
    /// </summary>
    public const string LastSessionTimeMinutes = "LastSessionTime";
    public const string LastSessionEvent = "LastSessionEvent";
    public const string LastSessionLevel = "LastSessionLevel";

    protected override void Init()
    {
        base.Init();
    }

    private void Start()
    {
        TrySendLastSessionEvent();
    }

    #region Unity Analytics
    public void SendEvent(EAnalyticsKeys eventKey)
    {
        // The AnalyticsResult is stored but never checked.
        AnalyticsResult analyticsResult = Analytics.CustomEvent(eventKey.ToString());
    }

    public void SendEvent(EAnalyticsKeys eventKey, IDictionary<string, object> data)
    {
        AnalyticsResult analyticsResult = Analytics.CustomEvent(eventKey.ToString(), data);
    }
    #endregion

    private void OnApplicationQuit()
    {
        GameSessionEnd();
    }

    public void TrySendLastSessionEvent()
    {
        // On a first launch none of the keys exist, so nothing is sent. The keys are not deleted
        // afterwards, so the stored summary is sent again on each launch until a quit overwrites
        // it.
        if (PlayerPrefs.HasKey(LastSessionTimeMinutes) && PlayerPrefs.HasKey(LastSessionEvent) && PlayerPrefs.HasKey(LastSessionLevel))
        {
            int time = PlayerPrefs.GetInt(LastSessionTimeMinutes);
            string lastEvent = PlayerPrefs.GetString(LastSessionEvent);
            string lastLevel = PlayerPrefs.GetString(LastSessionLevel);
            SendEvent(EAnalyticsKeys.last_session_info, new Dictionary<string, object>
            {
                { "Duration", time },
                { "EventContainer", lastEvent},
                { "Level", lastLevel }
            });
        }
    }

    public void QuestStarted(string name)
    {
        SendEvent(EAnalyticsKeys.quest_started, new Dictionary<string, object>
        {
            { "QuestName", name }
        });
    }

    public void QuestProgress(string name)
    {
        SendEvent(EAnalyticsKeys.quest_progress, new Dictionary<string, object>
        {
            { "QuestName", name }
        });
    }

    public void QuestCompleted(string name)
    {
        SendEvent(EAnalyticsKeys.quest_completed, new Dictionary<string, object>
        {
            { "QuestName", name }
        });
    }

    public void GameSessionEnd()
    {
        DateTime startTime = MonoSingleton<TimeManager>.Instance.SessionStartTime;
        // The session length is measured from TimeManager's SessionStartTime to the local clock at
        // quit.
        TimeSpan sessionTime = DateTime.Now.Subtract(startTime);

        // Example: a session of 95 seconds is 1.583 minutes, which is stored as 2.
        PlayerPrefs.SetInt(LastSessionTimeMinutes, Mathf.RoundToInt(Convert.ToSingle(sessionTime.TotalMinutes)));
        PlayerPrefs.SetString(LastSessionEvent, MonoSingleton<ActionEventManager>.Instance.LastRunningEventName);

        // The Unity object truth test yields "None" when no location data is set.
        string levelName = MonoSingleton<LevelManager>.Instance.CurrentLocationData ?
            MonoSingleton<LevelManager>.Instance.CurrentLocationData.ID
            : "None";
        PlayerPrefs.SetString(LastSessionLevel, levelName);
    }
}
