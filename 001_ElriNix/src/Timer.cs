/*
 * Polled interval timer that measures Core.getTime() in milliseconds against timeInterval in
 * seconds. Both constructors leave it stopped, so StartTimer must be called before itsTime
 * reports; in single-shot mode it reports once and then stays silent until restarted.
 */
using UnityEngine;

public class Timer
{

    public Timer(float _timeInterval)
    {
        timeInterval = _timeInterval;
        StopTimer();
    }

    public Timer()
    {
        timeInterval = 0.0f;
        StopTimer();
    }

    public bool itsTime()
    {
        return this.itsTime(Core.getTime());
    }

    private bool oneShot;

    public bool itsTime(double curTime)
    {
        if (singleShot && oneShot) return false;

        // Fires only when strictly past the interval and restarts from curTime, keeping the
        // overshoot in deltaTime: interval 2 s, last 1000, now 3500 gives 2.5 s and deltaTime 0.5.
        if ((curTime - lastShotTime) / 1000.0 > timeInterval)
        {
            deltaTime = ((float)(curTime - lastShotTime) / 1000.0f) - timeInterval;
            lastShotTime = curTime;
            oneShot = true;
            return true;
        }

        return false;
    }

    public void StartTimer()
    {
        if (timeInterval == 0)
        {
            ESDebug.LogError("Timer::StartTimer() timeInterval = 0.0f you mast create call constructor whith parametr");
        }
        lastShotTime = Core.getTime();
        oneShot = false;
        singleShot = false;
    }

    public void StartTimer(float _timeInterval, bool _singleShot = false)
    {
        timeInterval = _timeInterval;
        singleShot = _singleShot;
        lastShotTime = Core.getTime();
        oneShot = false;
    }

    public void StopTimer()
    {
        oneShot = true;
        singleShot = true;
    }

    double lastShotTime;
    float timeInterval;
    bool singleShot;

    public float deltaTime;
}
