/*
 * Counts a TimeSpan down in half-second steps on a Unity coroutine, calling the tick listeners
 * with the remaining time and then the end callback once it reaches zero or less. Init sets the
 * time and callbacks and clears the started flag. StartCountDown runs once per Init or Reset, and
 * only while the object is active in the hierarchy. Stop halts the coroutine and keeps the
 * remaining time, and Resume continues from that time only if the countdown was started.
 */
using System;
using System.Collections;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    private TimeSpan duration;
    private WaitForSeconds WaitHalfSecond = new WaitForSeconds(0.5f);
    private Action<TimeSpan> OnTickCallback;
    private Action OnEndCallback;
    private TimeSpan timeLeft;
    private TimeSpan halfSecond = new TimeSpan(0, 0, 0, 0, 500);
    private Func<int> timeFunction;
    private bool started = false;
    private float currentTime;

    public void Init(TimeSpan duration, Action<TimeSpan> OnTickCallback = null, Action OnEndCallback = null)
    {
        this.duration = duration;
        // The remaining time is a separate value built from the duration's ticks, so the ticks
        // lower timeLeft while duration stays as given.
        this.timeLeft = new TimeSpan(duration.Ticks);
        AddOnTickListener(OnTickCallback);

        if (OnEndCallback != null)
        {
            this.OnEndCallback = OnEndCallback;
            // Sends the current time to any registered tick callback; without one, nothing is sent.
            if (this.OnTickCallback != null) this.OnTickCallback(timeLeft);
        }

        started = false;
    }

    public void AddOnTickListener(Action<TimeSpan> OnTickCallback)
    {
        if (OnTickCallback != null)
        {
            this.OnTickCallback += OnTickCallback;
            // This invokes the whole combined delegate, so listeners added earlier are also called
            // again with the current time.
            this.OnTickCallback(timeLeft);
        }
    }

    public void RemoveOnTickListener(Action<TimeSpan> OnTickCallback)
    {
        if (OnTickCallback != null)
        {
            this.OnTickCallback -= OnTickCallback;
        }
    }

    public void RemoveOnEndCallback(Action OnEndCallback)
    {
        this.OnEndCallback -= OnEndCallback;
    }

    public void StartCountDown()
    {
        if (started || !gameObject.activeInHierarchy) return;
        started = true;
        StartCoroutine(DoTicks());
    }

    private IEnumerator DoTicks()
    {
        // Example: with 1.2 s, ticks report 1.2, 0.7 and 0.2, then the time drops to -0.3 and the
        // loop ends.
        while (timeLeft.Ticks > 0)
        {
            if (OnTickCallback != null) OnTickCallback(timeLeft);

            yield return WaitHalfSecond;

            timeLeft = timeLeft.Subtract(halfSecond);
        }

        // Reached only when the loop finishes by itself; Stop ends the coroutine before this line.
        if (OnEndCallback != null) OnEndCallback();
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    public void Reset()
    {
        started = false;
    }

    public void Resume()
    {
        if (!started) return;
        StartCoroutine(DoTicks());
    }
}
