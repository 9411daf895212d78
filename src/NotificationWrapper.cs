/*
 * Builds localized flight reminder notifications from a flight record and hands them to
 * LocalNotification. The delay is the number of seconds until the flight. The two entry points
 * differ in title key, delay source and the key tag passed on. Both fill the shared body format
 * with the flight name and the current passenger count.
 */
namespace Dordevel
{
    using UnityEngine;
    
    public class NotificationWrapper : Singleton<NotificationWrapper>
    {
        private const string HightlyLoadedFlightReminder_TitleID = "txtHightlyLoadedFlightReminder_Title";
        private const string FlightReminder_TitleID = "txtFlightReminder_Title";
        private const string FormattedNotificationBody = "txtFlightReminder_Body";

        [Header("General settings")]
        [SerializeField] private Texture2D bigIcon;

        private void Start()
        {
            AcceptAnalytics.Instance.Notifications();
        }

        /// <summary>
        /// A delay of 0 or less, as for a flight whose time has already passed, schedules nothing.
        /// The flight record's ID serves as the notification id.
        /// </summary>
        public void AddNotification(int aId, long aDelayInSec, string aTitle, string aMessage, string key)
        {
            if (aDelayInSec <= 0)
            {
                return;
            }

            // The small icon is always the Plane constant, and the large icon is the texture set
            // in the inspector.
            LocalNotification.SendNotification(
                aId,
                aDelayInSec,
                aTitle,
                aMessage,
                LocalNotification.AndroidSmallIcon.Plane,
                bigIcon,
                key,
                true,
                false
            );
        }

        public void CreateHightlyLoadedFlightReminder(FlightScheduleRecord forFlightRecord)
        {
            if(forFlightRecord == null)
            {
                // A null record is ignored here; CreateFlightReminder has no such check.
                return;
            }

            AddNotification(
                forFlightRecord.ID,
                (long) GameInstance.Instance.TimeController.GetSecondsToFlight(forFlightRecord),
                Localizator.localized(HightlyLoadedFlightReminder_TitleID),
                string.Format(
                    Localizator.localized(FormattedNotificationBody),
                    forFlightRecord.Name,
                    forFlightRecord.CurrentPassengersCount),
                "Auto-Notification"
            );
        }

        public void CreateFlightReminder(FlightScheduleRecord forFlightRecord)
        {
            // The record is flagged even when its remaining time is not positive and
            // AddNotification schedules nothing.
            forFlightRecord.EnabledNotifications = true;

            AddNotification(
                forFlightRecord.ID,
                (long) forFlightRecord.RemainingSecondsToFlight,
                Localizator.localized(FlightReminder_TitleID),
                string.Format(
                    Localizator.localized(FormattedNotificationBody),
                    forFlightRecord.Name,
                    forFlightRecord.CurrentPassengersCount),
                "User Notification"
            );
        }
    }
}
