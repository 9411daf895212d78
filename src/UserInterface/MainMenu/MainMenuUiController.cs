using UnityEngine;

namespace Dordevel.UserInterface.MainMenu
{
    public class MainMenuUiController : Singleton<MainMenuUiController>
    {
        [Header("Panels")]
        [SerializeField] private GameObject mainMenuPanel;
        [SerializeField] private GameObject airplaneSelectionPanel;
        [SerializeField] private FlightConfirmationPanel flightConfirmationPanel;

        public void OpenMainMenuPanel()
        {
            mainMenuPanel.SetActive(true);
            airplaneSelectionPanel.SetActive(false);
            flightConfirmationPanel.gameObject.SetActive(false);
        }

        public void OpenAirplaneSelectionPanel()
        {
            airplaneSelectionPanel.SetActive(true);
            mainMenuPanel.SetActive(false);
        }

        public void OpenFlightConfirmationPanel(TimerObject aTimerObject)
        {
            // The panel is filled before it shows, as its OnEnable starts ticking the view.
            flightConfirmationPanel.Init(aTimerObject);
            flightConfirmationPanel.gameObject.SetActive(true);
        }
    }
}
