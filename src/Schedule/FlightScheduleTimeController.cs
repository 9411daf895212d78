/*
 * Keeps a list of timers measured against a SynchronizedTime clock, which it adds to this object
 * when needed. Awake restores saved timers and starts a one-second coroutine tick. Each tick
 * removes timers marked done, raises TimeUpEvent for every expired timer still pending, and then
 * raises TickEvent. Timers are persisted to PlayerPrefs as indexed JSON strings plus a count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.Schedule
{
    [RequireComponent(typeof(GameInstance))]
    public class FlightScheduleTimeController: MonoBehaviour, ITimeController
    {
        [Header("General settings")]
        [SerializeField] private List<TimerObject> timers = new List<TimerObject>();
        /// <summary>
        /// Loop flag for TickRoutine; set true when the routine starts, and the loop ends once it
        /// is false.
        /// </summary>
        [SerializeField] private bool inProcess;
        

        public event TimeObjectEventHandler TimeUpEvent;
        public event TimerControllerEventHandler TickEvent;

        private SynchronizedTime syncTime;
        private Coroutine tickCoroutine;
        
        private void Awake()
        {
            // The clock is created lazily here and in CreateTimer and GetCurrentTime, so those
            // calls work even if they run before Awake.
            if (syncTime == null)
            {
                syncTime = gameObject.AddComponent<SynchronizedTime>();
            }
                
            // Saved timers are loaded before the tick starts, so restored timers are checked on
            // the first pass.
            LoadTimers();
                
            if (tickCoroutine != null)
            {
                // Stops an earlier tick so only one routine runs at a time.
                StopCoroutine(tickCoroutine);
            }
                
            tickCoroutine = StartCoroutine(TickRoutine());
        }
        
        public float GetSecondsToFlight(TimerObject fromTimeObject)
        {
            // Negative results clamp to zero: a timer that ended 100 seconds ago reports 0.
            return Mathf.Clamp((float)(fromTimeObject.TimeEnd - ((ITimeController) this).GetCurrentTime()), 0, float.MaxValue);
        }
        
        public float GetSecondsToFlight(double departureTime)
        {
            return Mathf.Clamp((float)(departureTime - ((ITimeController) this).GetCurrentTime()), 0, float.MaxValue);
        }
        
        public double GetSecondsToFlight(FlightScheduleRecord fromRecord)
        {
            // Computed and clamped as float and then widened to double, so it carries float
            // precision only.
            return Mathf.Clamp((float)(fromRecord.DepartureTime - ((ITimeController) this).GetCurrentTime()), 0, float.MaxValue);
        }

        private IEnumerator TickRoutine()
        {
            inProcess = true;

            while (inProcess)
            {
                for (var i = 0; i < timers.Count; i++)
                {
                    // Done timers are removed and i is stepped back so the element shifted into
                    // this slot is not skipped.
                    if (timers[i].Done)
                    {
                        timers[i] = null;
                        timers.RemoveAt(i);
                        i--;
                    }
                    else if (timers[i].TimeEnd < syncTime.CurrentTime)
                    {
                        // An expired timer not yet marked done raises TimeUpEvent again on every
                        // tick until a handler marks it done.
                        TimeUpEvent?.Invoke(timers[i]);
                    }
                }

                TickEvent?.Invoke(this);
                // Real-time spacing of one second between ticks, scaled by Unity's time scale.
                yield return new WaitForSeconds(1f);
            }
        }

        void ITimeController.ClearTimers()
        {
            timers.Clear();
        }

        T ITimeController.CreateTimer<T>(double duration, object[] timerContent)
        {
            if (syncTime == null)
            {
                syncTime = gameObject.AddComponent<SynchronizedTime>();
            }

            var result = new T();
            
            // The timer starts at the current synchronized time and ends duration seconds later.
            result.Initialize(syncTime.CurrentTime, syncTime.CurrentTime + duration, timerContent);
            timers.Add(result);

            return result;
        }

        void ITimeController.AddTimer(TimerObject timerObject)
        {
            timers.Add(timerObject);
        }
        
        void ITimeController.SubscribeToEvent(TimeObjectEventHandler handler)
        {
            TimeUpEvent += handler;
        }
        
        void ITimeController.Unsubscribe(TimeObjectEventHandler handler)
        {
            TimeUpEvent -= handler;
        }

        List<TimerObject> ITimeController.GetTimers()
        {
            // Returns the live list, so changes by callers alter what the tick processes.
            return timers;
        }

        double ITimeController.GetCurrentTime()
        {
            if (syncTime == null)
            {
                syncTime = gameObject.AddComponent<SynchronizedTime>();
            }
            
            return syncTime.CurrentTime;
        }

        void ITimeController.SaveTimers()
        {
            var count = 0;
            
            // Clears slots 0 to 9 before rewriting, so fewer timers than before leave no old
            // entries in that range.
            for(var i = 0; i < 10; i++)
            {
                PlayerPrefs.DeleteKey("Timer " + i);
            }
            
            for (var j = 0; j < timers.Count; j++)
            {
                // Only pending timers are written, compacted into slots 0 to count-1 regardless of
                // their position in the list.
                if (timers[j] != null && !timers[j].Done)
                {
                    PlayerPrefs.SetString("Timer " + count, timers[j].Serialize());
                    count++;
                }
            }

            PlayerPrefs.SetInt("Timer Count", count);
        }

        private void LoadTimers()
        {
            TimerObject obj = null;
            // With no saved count nothing is loaded.
            var count = PlayerPrefs.GetInt("Timer Count", 0);
            
            for (var i = 0; i < count; i++)
            {
                var jsonString = PlayerPrefs.GetString("Timer " + i, "");

                if (jsonString != "")
                {
                    // Entries that are empty or that the factory cannot turn into a timer are
                    // skipped without error.
                    obj = TimerObjectFactory.Deserialize(jsonString);
                    
                    if (obj != null)
                    {
                        ((ITimeController) this).AddTimer(obj);
                    }
                }
            }
        }
    }
}
