using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Scaled game time: a pause scale, total played time, session start and a turn counter.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    private float m_totalPlayedTime = 0;
    private bool m_updatePlayedTime = false;
    private DateTime m_sessionStartTime;

    [Header("Ticks")]
    [SerializeField] int _ticks;

    [Header("Pause/Unpause")]
    [SerializeField] [Range(0, 1)] float _timeScale = 1;
    [SerializeField] PauseEvent _onPause = new PauseEvent();
    [SerializeField] PauseEvent _onUnpause = new PauseEvent();
    [SerializeField] TickEvent _onTick = new TickEvent();

    /// <summary> Get's time could have passed since last frame</summary>
    /// <remarks> Takes into account the time scale by multiplying it, so during Slomo, 
    /// this will be smaller and less and less frames (since you are unpausing every frame </remarks>
    public float DeltaTime
    {
        get
        {
            // Returns 0 while paused, so anything driven by this value stops.
            return Time.deltaTime * _timeScale;
        }
    }

    public float FixedDeltaTime
    {
        get
        {
            return Time.fixedDeltaTime * _timeScale;
        }
    }

    public PauseEvent OnPause { get { return _onPause; } }
    public PauseEvent OnUnpause { get { return _onUnpause; } }



    /// <summary>
    /// Total played time in seconds
    /// </summary>
    public float TotalPlayedTime
    {
        get
        {
            // It accumulates DeltaTime, which Unity gives in seconds, and it grows only while
            // updating is on and the game is not paused.
            return m_totalPlayedTime;
        }
    }

    /// <summary>
    /// Total played time in seconds
    /// </summary>
    public float TotalPlayedTimeInSeconds
    {
        get
        {
            // Rounds the stored total; RoundToInt rounds half to even, so 2.5 gives 2.
            return Mathf.RoundToInt(m_totalPlayedTime);
        }
    }

    public bool UpdatePlayedTime
    {
        get
        {
            return m_updatePlayedTime;
        }
    }

    public DateTime SessionStartTime
    {
        get
        {
            return m_sessionStartTime;
        }

    }

    protected override void Init()
    {
        base.Init();
        InitializeSessionTime();
    }

    void Update()
    {
        if (m_updatePlayedTime)
            m_totalPlayedTime += DeltaTime;
    }

    public void SetUpdatePlayedTime(bool shouldUpdate)
    {
        m_updatePlayedTime = shouldUpdate;
    }

    public void InitializeSessionTime()
    {
        m_sessionStartTime = DateTime.Now;
    }

    /// <summary>
    /// Paused only when the scale is exactly 0; any other value in the range counts as running.
    /// </summary>
    public bool IsOnPause { get { return _timeScale == 0; } }

    public void Pause()
    {
        _timeScale = 0;
        if (OnPause != null) OnPause.Invoke(true);
    }
    public void UnPause()
    {
        // Always resets the scale to 1 and discards any slower scale set in the inspector.
        _timeScale = 1;
        if (OnUnpause != null) OnUnpause.Invoke(false);
    }

    /// <summary>
    /// How many Turns have happened. Players will usually zero this when the level loads
    /// </summary>
    public int Ticks { get { return _ticks; } }
    public TickEvent OnTick { get { return _onTick; } }

    /// <summary>
    /// Counts up with no upper check; handlers receive the new count.
    /// </summary>
    public void Tick()
    {
        _ticks++;
        if (OnTick != null) OnTick.Invoke(_ticks);
    }

    /// <summary>E_Event that can be triggered when the timescale changes. Bool representing it paused</summary>
    /// <remarks> This also lets players subscribe to Pause and Unpause, as actualy functions with intellisense and clarity</remarks>
    [Serializable]
    public class PauseEvent : UnityEvent<bool> { }
    [Serializable]
    public class TickEvent : UnityEvent<int> { }
}
