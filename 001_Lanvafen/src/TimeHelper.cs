/*
 * Timer that raises TimeOutEvent every intervalTime seconds while the left mouse button is not
 * held. The owner must call OnUpdate once per frame for it to do anything. A press pauses the
 * timer, and a release restarts counting from the moment of release. The constructor starts timing
 * at once.
 */
using UnityEngine;

public class TimeHelper
{
    private float intervalTime;
    public System.Action TimeOutEvent;

    private bool estimateTime;
    private float currentTime;

    public TimeHelper(float intervalTime = 5f)
    {
        this.intervalTime = intervalTime;
        StartTimer();
    }

    public float IntervalTime
    {
        get { return intervalTime; }
        set { intervalTime = value; }
    }

    public void OnUpdate()
    {
        if (estimateTime)
        {
            // The comparison is strict and the start time is reset on firing, so the event
            // repeats. For example, with interval 5 started at t=10, it fires on the first frame
            // after t=15, then again after t=20.
            if (Time.time - currentTime > intervalTime)
            {
                currentTime = Time.time;
                if (TimeOutEvent != null)
                {
                    TimeOutEvent();
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            StopTimer();
        }

        if (Input.GetMouseButtonUp(0))
        {
            StartTimer();
        }
    }

    public void StartTimer()
    {
        currentTime = Time.time;
        estimateTime = true;
    }

    public void StopTimer()
    {
        estimateTime = false;
    }
}
