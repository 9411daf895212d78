/*
 * Shows one scheduled flight's name, countdown, passengers and reward, and lets the player turn on
 * notifications or start the flight. Init takes the first item of the given timer object's content
 * as the flight. While the panel is enabled, it redraws on every TimeController tick so the
 * countdown stays current. Starting applies the flight's parameters to the game state, removes the
 * flight from the schedule and loads the playable scene. Init must run before the first tick or
 * button press, because the view reads currentFlight without a null check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    public class FlightConfirmationPanel : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Text headerText;
        [SerializeField] private Text countdownValueText;
        [SerializeField] private Text passengersValueText;
        [SerializeField] private Text rewardValueText;
        [Header("Buttons")]
        [SerializeField] private Button beginButton;
        [SerializeField] private Button notificationButton;

        private FlightScheduleRecord currentFlight;

        private void OnEnable()
        {
            if (GameInstance.Instance == null || GameInstance.Instance.TimeController == null)
            {
                // Returning here also skips adding the button listeners, so the buttons get no
                // handlers from this code in that case.
                return;
            }
            GameInstance.Instance.TimeController.TickEvent += UpdatePanelView;

            if (beginButton != null)
            {
                beginButton.onClick.AddListener(BeginMission);
            }
            if (notificationButton != null)
            {
                // An anonymous delegate cannot be removed by reference, which is why OnDisable
                // clears this button with RemoveAllListeners; that call removes only listeners
                // added from code, not ones set in the inspector.
                notificationButton.onClick.AddListener(delegate 
                {
                    currentFlight.EnabledNotifications = true;
                    // Redraws at once so the notification button becomes non-interactable without
                    // waiting for the next tick.
                    UpdatePanelView(this);
                });
            }
        }

        private void OnDisable()
        {
            if (GameInstance.Instance == null || GameInstance.Instance.TimeController == null)
            {
                return;
            }
            GameInstance.Instance.TimeController.TickEvent -= UpdatePanelView;

            if (beginButton)
            {
                beginButton.onClick.RemoveListener(BeginMission);
            }
            if (notificationButton != null)
            {
                notificationButton.onClick.RemoveAllListeners();
            }
        }

        public void Init(TimerObject displayingTimeObject)
        {
            // First() throws on empty content, and the cast requires the first item to be a
            // FlightScheduleRecord.
            currentFlight = (FlightScheduleRecord) displayingTimeObject.TimerContent.First();
            UpdatePanelView(this);
        }

        /// <summary>
        /// The sender parameter is unused; it exists to match the TickEvent handler signature.
        /// </summary>
        private void UpdatePanelView(object sender)
        {
            headerText.text = currentFlight.Name;
            countdownValueText.text = currentFlight.RemainingTimeString;
            passengersValueText.text = currentFlight.PassengersCountString;
            // Shows the reward id's value through ToString, not through localization.
            rewardValueText.text = currentFlight.RewardValueId.ToString();

            notificationButton.interactable = !currentFlight.EnabledNotifications;
            beginButton.interactable = currentFlight.IsReadyToStart;
        }

        private void BeginMission()
        {
            // Parameters are stored before the flight is removed and the scene loads, so the next
            // level reads this flight's settings.
            GameState.Instance.SetCurrentLevelParameters(currentFlight.FlightParameters);
            GameInstance.Instance.FlightScheduleManager.Remove(currentFlight);
            GameInstance.Instance.LoadPlayableScene();
        }
    }
}
