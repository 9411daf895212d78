/*
 * One row of the flight schedule, showing a record's name, passenger count, readiness icon and
 * countdown. Init stores the record and its timer and draws the row at once. After that, the row
 * redraws on every TimeController tick for as long as it is enabled. The info button opens the
 * main menu's flight confirmation panel for this row's timer.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.MainMenu;

namespace Dordevel.UserInterface
{
    public class FlightSelectionItem : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private Image statusImage = default;
        [SerializeField]
        private Text nameText = default;
        [SerializeField]
        private Text passengerText = default;
        [SerializeField]
        private Text countdownText = default;
        [SerializeField]
        private Button infoButton = default;

        [Header("View Settings")]
        [SerializeField]
        private Sprite inprocessSprite = default;
        [SerializeField]
        private Sprite isReadySprite = default;

        [Header("Debug Model")]
        [SerializeField]
        private FlightScheduleRecord currentRecord = default;
        [SerializeField]
        private TimerObject currentTimerObject = default;



        public FlightScheduleRecord ScheduleRecord
        {
            get { return currentRecord; }
        }

        /// <summary>
        /// When GameInstance or its TimeController is missing, this returns early, so neither the
        /// tick handler nor the button listener is attached.
        /// </summary>
        void OnEnable()
        {
            if(Singleton<GameInstance>.Instance == null || Singleton<GameInstance>.Instance.TimeController == null)
            {
                return;
            }

            Singleton<GameInstance>.Instance.TimeController.TickEvent += UpdateView;

            if (infoButton != null)
            {
                infoButton.onClick.AddListener(InfoButtonClicked);
            }
        }

        void OnDisable()
        {
            if (Singleton<GameInstance>.Instance == null || Singleton<GameInstance>.Instance.TimeController == null)
            {
                return;
            }

            Singleton<GameInstance>.Instance.TimeController.TickEvent -= UpdateView;

            if (infoButton != null)
            {
                infoButton.onClick.RemoveListener(InfoButtonClicked);
            }
        }

        /// <summary>
        /// UpdateView is called directly so the row shows its data right away instead of waiting
        /// for the next tick.
        /// </summary>
        public void Init(FlightScheduleRecord newRecord, TimerObject newTimer)
        {
            currentRecord = newRecord;
            currentTimerObject = newTimer;

            nameText.text = newRecord.Name;
            UpdateView(null);
        }

        /// <summary>
        /// Passenger text, status sprite and countdown are all read fresh from the record on each
        /// call. With no record, which is the case after Clear, it does nothing, so the placeholder
        /// text stays.
        /// </summary>
        void UpdateView(object sender)
        {
            if(currentRecord == null)
            {
                return;
            }

            passengerText.text = currentRecord.PassengersCountString;

            if(currentRecord.IsReadyToStart)
            {
                statusImage.sprite = isReadySprite;
            }
            else
            {
                statusImage.sprite = inprocessSprite;
            }

            countdownText.text = currentRecord.RemainingTimeString;
        }

        /// <summary>
        /// Drops the record before writing placeholders, so later ticks leave the placeholder text
        /// in place.
        /// </summary>
        public void Clear()
        {
            currentRecord = null;
            SetDefault();
        }

        void SetDefault()
        {
            nameText.text = "Name - Name";
            passengerText.text = "000 / 000";
            countdownText.text = "00:00:00";
        }

        /// <summary>
        /// Hands over the stored timer object, not the record. This does nothing when no
        /// MainMenuUiController instance exists.
        /// </summary>
        void InfoButtonClicked()
        {
            if (Singleton<MainMenuUiController>.Instance == null)
            {
                return;
            }

            Singleton<MainMenuUiController>.Instance.OpenFlightConfirmationPanel(currentTimerObject);
        }
    }
}
