/*
 * Sets up timers when the scene starts and reacts to their end events. Plain timers are stopped,
 * while a custom timer carrying an extra integer is marked as waiting on its first end and ignored
 * after that. Both paths save all timers.
 */
using UnityEngine;

public class Example : MonoBehaviour
{
    public ITimeController TimeController;
    private void Start()
    {
        TimeController = FindObjectOfType<Dordevel.Schedule.FlightScheduleTimeController>();

        var currentTime = TimeController.GetCurrentTime();

        var timerObject = TimeController.CreateTimer<TimerObject>(10);
        var timers = TimeController.GetTimers();
        
        // The one-element array is passed to Initialize as timerContent, so this timer stores 777
        // in AdditionalInformation.
        var customTimerObject = TimeController.CreateTimer<CustomTimerObject>(50, new object[1]{777});

        TimeController.SubscribeToEvent(TimerEndHandler);
    }

    private void TimerEndHandler(TimerObject timer)
    {
        if (timer is CustomTimerObject) //just an example, another way to handle different objects
        {
            CustomTimerObject ct = timer as CustomTimerObject;
            // Once a timer is marked as waiting, later end events for it return here without
            // saving again.
            if (ct.IsWaiting)
                return;
            ct.Wait();
            Debug.Log("Custom timer handled");
            TimeController.SaveTimers();
            return;
        }

        timer.Stop();
        TimeController.SaveTimers();
    }

    [System.Serializable]
    private class CustomTimerObject : TimerObject
    {
        public bool IsWaiting { get; private set; }

        public int AdditionalInformation;
        public override string Serialize()
        {
            return JsonUtility.ToJson(this);
        }

        public override void Deserialize(System.Collections.Generic.Dictionary<string, object> parsedJsonObject)
        {
            // Restores the extra field before the base fields are read.
            AdditionalInformation = (int) parsedJsonObject[nameof(AdditionalInformation)];
            base.Deserialize(parsedJsonObject);
        }

        public override void Initialize(double timeStart, double timeEnd, object[] timerContent)
        {
            base.Initialize(timeStart, timeEnd, timerContent);
            // Runs after base initialization and needs timerContent[0] to hold a boxed int.
            AdditionalInformation = (int)timerContent[0];
        }

        public void Wait()
        {
            IsWaiting = true;
        }
    }
}
