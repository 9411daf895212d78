/*
 * Keeps a persisted list of upcoming flights. OnEnable loads it from PlayerPrefs, drops flights
 * that departed more than six hours ago, and tops it up to targetFlightsCount with random copies
 * from the source database. The list is sorted by departure. It is saved on disable and when focus
 * is lost; losing focus also schedules reminders through NotificationWrapper, and regaining focus
 * cancels all pending notifications. All time values come from the GameInstance time controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.Schedule
{
    [RequireComponent(typeof(GameInstance))]
    public class FlightScheduleManager: MonoBehaviour
    {
        [Header("General settings")] 
        [SerializeField] private FlightScheduleScriptableObject sourceDB;
        [Tooltip("Schedule size, in hours")] [SerializeField] private float scheduleTimeSize = 36f;
        [SerializeField] private int targetFlightsCount = 20;
        
        [Header("Debug")] 
        [SerializeField] private FlightScheduleRecord[] scheduleArray;

        private ITimeController timeController;
        
        /// <summary>
        /// Returns a new List each call, so adding to or removing from it does not change the
        /// schedule; use Remove for that.
        /// </summary>
        public List<FlightScheduleRecord> ScheduleList => scheduleArray.ToList();
        public float ScheduleTimeSize => scheduleTimeSize;
        
        public float ScheduleTimeSizeMinutes => ScheduleTimeSize * 60f;
        /// <summary>
        /// With the default of 36 hours this is 2160 minutes, or 129600 seconds.
        /// </summary>
        public float ScheduleTimeSizeSeconds => ScheduleTimeSizeMinutes * 60f;
        
        #region Built-in Methods

        private void OnEnable()
        {
            // The controller must be set before Load, because expiry and new departure times both
            // read the current time from it.
            timeController = Singleton<GameInstance>.Instance.TimeController;
            scheduleArray = Load();
        }

        private void OnDisable()
        {
            Save();
        }

        public void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                Save();
                RestoreNotifications();
                return;
            }

            // Regaining focus clears pending notifications; any exception from the call is
            // swallowed.
            try
            {
                LocalNotification.CancelAllNotifications();
            }
            catch
            {
                // ignored
            }
        }

        #endregion


        #region Schedule Data Manipulation

        private void Save()
        {
            // Stored as one JSON string under the "Schedule" key and written to disk immediately.
            var scheduleJson = JsonArrayUtility.ToJson(scheduleArray.ToArray());
            
            PlayerPrefs.SetString("Schedule", scheduleJson);
            PlayerPrefs.Save();
        }

        private void RestoreNotifications()
        {
            // An empty schedule schedules no reminders.
            if (scheduleArray == null || scheduleArray.Length == 0)
            {
                return;
            }
            
            // The flight with the most passengers always gets its own reminder, whether or not its
            // notifications are enabled.
            var highlyLoadedFlight = GetHighlyLoadedFlight(scheduleArray);
            Singleton<NotificationWrapper>.Instance.CreateHightlyLoadedFlightReminder(highlyLoadedFlight);
            
            // Per-flight reminders only go to records with EnabledNotifications set.
            var targetFlights = scheduleArray.Where(x => x.EnabledNotifications);
            foreach (var flightRecord in targetFlights)
            {
                Singleton<NotificationWrapper>.Instance.CreateFlightReminder(flightRecord);
            }
        }

        private FlightScheduleRecord[] Load()
        {
            var result = new FlightScheduleRecord[0];
            
            var jsonString = PlayerPrefs.GetString("Schedule");
            
            // A missing key yields an empty string, which keeps result as the empty array.
            if (!string.IsNullOrEmpty(jsonString))
            {
                result = JsonArrayUtility.FromJson<FlightScheduleRecord>(jsonString);
            }

            if (result.Length != 0)
            {
                // Keeps flights whose departure is later than six hours (21600 seconds) before
                // now.
                result = ClearExpiredRecords(result);
            }
            
            if (result.Length < targetFlightsCount)
            {
                // Adds only the shortfall: if 14 records survive and the target is 20, six new
                // flights are appended.
                result = result.Concat(GetNewScheduleList(sourceDB.RecordsList, result.Length)).ToArray();
            }

            // New flights get random times, so sorting here puts the whole list in departure
            // order.
            return result.OrderBy(x => x.DepartureTime).ToArray();
        }

        public void Remove(FlightScheduleRecord currentFlight)
        {
            // Matches by reference, so only that exact record instance is removed; an equal copy
            // would stay.
            scheduleArray = scheduleArray.Where(x => !ReferenceEquals(x, currentFlight)).ToArray();
        }
        

        private FlightScheduleRecord[] GetNewScheduleList(List<FlightScheduleRecord> sourceRecords, int existingRecordsCount)
        {
            var result = new List<FlightScheduleRecord>();
            // The integer Range overload excludes its upper bound, so the first new flight leaves
            // 360 to 599 seconds from now.
            var lastCreatedFlightTime = (float)timeController.GetCurrentTime() + Random.Range(360, 600);
            
            for (var i = existingRecordsCount; i < targetFlightsCount; i++)
            {
                var newRecord = new FlightScheduleRecord(GetRandomRecord(sourceRecords));
                newRecord.Init(lastCreatedFlightTime);
                result.Add(newRecord);

                // Each later flight is placed independently between 60 seconds and the schedule
                // size from now, not after the previous one; Load's sort fixes the order.
                lastCreatedFlightTime = (float)timeController.GetCurrentTime() + Random.Range(60f, ScheduleTimeSizeSeconds);
            }

            return result.ToArray();
        }

        private FlightScheduleRecord[] ClearExpiredRecords(FlightScheduleRecord[] fromArray)
        {
            return fromArray
                .Where(x => x.DepartureTime > timeController.GetCurrentTime() - 21600d)
                .ToArray();
        }

        private FlightScheduleRecord GetRandomRecord(List<FlightScheduleRecord> fromList)
        {
            // The upper bound is exclusive, so any index is valid for a non-empty list; an empty
            // list throws.
            return fromList[Random.Range(0,  fromList.Count)];
        }
        
        private FlightScheduleRecord GetHighlyLoadedFlight(FlightScheduleRecord[] fromArray)
        {
            // First throws on an empty array, which is why RestoreNotifications returns early. On
            // ties, the earliest record in array order wins because the sort is stable.
            return fromArray
                .OrderByDescending(x => x.CurrentPassengersCount)
                .First();
        }

        #endregion
    }
}
