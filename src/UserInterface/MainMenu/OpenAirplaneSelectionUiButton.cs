/*
 * Button handler that opens the airplane selection panel through the MainMenuUiController
 * singleton and does nothing if there is none. It can optionally move itself to the end of its
 * siblings in Awake.
 */
using UnityEngine;

namespace Dordevel.UserInterface.MainMenu
{
    public class OpenAirplaneSelectionUiButton : MonoBehaviour
    {
        [SerializeField] bool setAsLastSiblingOnAwake = true;


        private void Awake()
        {
            if (setAsLastSiblingOnAwake)
            {
                transform.SetAsLastSibling();
            }
        }

        public void OnButtonPressedEventHandler()
        {
            MainMenuUiController.Instance?.OpenAirplaneSelectionPanel();
        }
    }
}
