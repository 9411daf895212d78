using System.Collections.Generic;

public delegate void TimeObjectEventHandler(TimerObject timer);

public delegate void TimerControllerEventHandler(object sender);

public interface ITimeController
{
    void ClearTimers();
    T CreateTimer<T>(double duration, params object[] timerContent) where T : TimerObject, new();
    void AddTimer(TimerObject timerObject);
    void SubscribeToEvent(TimeObjectEventHandler handler);
    void Unsubscribe(TimeObjectEventHandler handler);
    List<TimerObject> GetTimers();
    double GetCurrentTime();
    void SaveTimers();
}
