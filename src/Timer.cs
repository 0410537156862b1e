/*
 * Measures progress toward a duration on Unity's Time.time, with pause support. Pause records
 * PauseTime; while paused, StartTime shifts forward so elapsed time stays frozen, and Resume
 * stores that shifted start.
 */
using UnityEngine;


public class Timer
{
    float           startTime;

    float           Duration;

    float           PauseTime;

    public bool     Paused      { get; private set; }

    /// <summary>
    /// Start 10, paused at 14, now 20: StartTime is 20 - 4 = 16, so elapsed stays 4.
    /// </summary>
    float           StartTime   { get { return Paused == false ? startTime : (Time.time - (PauseTime - startTime)); } }

    public void Start(float duration)
    {
        startTime = Time.time;
        Duration = duration;
        Paused = false;
    }

    public void Pause()
    {
        if(Paused)
        {
            return;
        }

        Paused = true;
        PauseTime = Time.time;
    }

    public void Resume()
    {
        if(!Paused)
        {
            return;
        }

        startTime = StartTime;
        Paused = false;
    }

    public float GetCompletionPercentage()
    {
        // A zero or negative duration reports 0 here, while Finished reports true for it.
        if(Duration <= 0)
        {
            return 0f;
        }

        float timePassed = Time.time - StartTime;
        float percentage = timePassed / Duration;

        if(percentage >= 1f)
        {
            return 1f;
        }

        return percentage;
    }

    public bool Finished
    {
        get
        {
            return (Time.time - StartTime) >= Duration;
        }
    }

    public void Reset()
    {
        startTime = 0f;
        Duration = 0f;
        PauseTime = 0f;
        Paused = false;
    }
}
