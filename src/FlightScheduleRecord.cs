/*
 * Holds one flight schedule entry: a route between two airports, passenger counts, reward and
 * unlock level, level parameters and a departure timestamp. A new entry is made by copying a
 * template with the copy constructor and then calling Init, which gives it a random id and
 * passenger count and sets its departure. Readiness compares the seconds left, taken from
 * GameInstance's time controller, with secondsToBeginMission.
 */
using UnityEngine;
using Dordevel.LevelManagment;

namespace Dordevel
{
    [System.Serializable]
    public class FlightScheduleRecord
    {
        #region Serialized Members
        [Header("General settings")]
        [SerializeField] private int id;
        [SerializeField] private int requiredLevelToUnlock;
        [SerializeField] private int rewardValue;

        [Header("Locations settings")]
        [SerializeField] private EAvailibleAirports departureId;
        [SerializeField] private EAvailibleAirports destinationId;

        [Header("Passengers settings")]
        [SerializeField] private int currentPassengersCount;
        [SerializeField] private int maxPassengersCount;

        [Header("Flight Parameters")]
        [SerializeField] private PlayableLevelParameters flightParameters;

        [Header("Debug: ")]
        [SerializeField] private bool enabledNotification;
        /// <summary>
        /// This value is passed unchanged to TimeController.GetSecondsToFlight, which defines its
        /// unit.
        /// </summary>
        [SerializeField] private double departureTime;
        /// <summary>
        /// The copy constructor does not copy this field, so every copy keeps the initializer value
        /// of 120.
        /// </summary>
        [SerializeField] private float secondsToBeginMission = 120;

        #endregion

        private float secondsRemained;

        #region Properties

        public bool EnabledNotifications
        {
            get { return enabledNotification; }
            set { enabledNotification = value; }
        }

        /// <summary>
        /// Names are looked up with keys built from the enum names, as in txtIslandName_ followed
        /// by the airport name.
        /// </summary>
        public string Name => $"{DepartureLocalizedName} - {DestinationLocalizedName}";
        public string DepartureLocalizedName => Localizator.localized($"txtIslandName_{DepartureId.ToString()}");
        public string DestinationLocalizedName => Localizator.localized($"txtIslandName_{DestinationId.ToString()}");
        /// <summary>
        /// The 000 format pads to three digits; for example, 7 of 120 becomes "007 / 120".
        /// </summary>
        public string PassengersCountString => $"{CurrentPassengersCount:000} / {MaxPassengersCount:000}";
        /// <summary>
        /// Hours go past 24, so 26.5 hours left reads "26:30:00".
        /// </summary>
        public string RemainingTimeString
        {
            get
            {
                var timeSpan = System.TimeSpan.FromSeconds(RemainingSecondsToFlight);
                return string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }

        public int ID => id;
        public EAvailibleAirports DepartureId => departureId;
        public EAvailibleAirports DestinationId => destinationId;
        public int RequiredLevelToUnlock => requiredLevelToUnlock;
        public int MaxPassengersCount => maxPassengersCount;
        public int RewardValueId => rewardValue;
        public int CurrentPassengersCount => currentPassengersCount;

        public double DepartureTime => departureTime;
        public double RemainingSecondsToFlight => GameInstance.Instance.TimeController.GetSecondsToFlight(departureTime);
        /// <summary>
        /// For example, with 90 seconds left and the default 120, the flight counts as ready.
        /// </summary>
        public bool IsReadyToStart => RemainingSecondsToFlight <= secondsToBeginMission;

        public PlayableLevelParameters FlightParameters => flightParameters;

        #endregion

        /// <summary>
        /// Copies every serialized value except secondsToBeginMission, including the template's id
        /// and departure time, which Init then replaces.
        /// </summary>
        public FlightScheduleRecord(FlightScheduleRecord newValue)
        {
            id = newValue.ID;
            requiredLevelToUnlock = newValue.RequiredLevelToUnlock;
            rewardValue = newValue.rewardValue;
            departureId = newValue.DepartureId;
            destinationId = newValue.DestinationId;
            currentPassengersCount = newValue.CurrentPassengersCount;
            maxPassengersCount = newValue.MaxPassengersCount;
            departureTime = newValue.DepartureTime;
            flightParameters = newValue.FlightParameters;
            EnabledNotifications = newValue.EnabledNotifications;
        }

        public void Init(double newDepartureTime)
        {
            // The id is random in 0..99999, and nothing here checks it against other records.
            id = Random.Range(0, 100000);
            departureTime = newDepartureTime;
            // The upper bound of the integer Range is exclusive, so the +1 lets the count reach
            // the maximum; for a maximum of 120 the count is 12..120, and for a maximum of 0 it is
            // always 0.
            currentPassengersCount = Random.Range(maxPassengersCount / 10, maxPassengersCount + 1);
            EnabledNotifications = false;
        }
    }
}
