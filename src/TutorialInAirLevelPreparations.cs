/*
 * On start, takes the shared airplane cabin and sets the throttle to full with the engine and
 * chassis on, then locks all three controls so the player can't change them during the airborne
 * tutorial. When the tutorial controller reports completion, the checkpoint manager's
 * MoveToPlayerPosition is called. If no cabin instance exists, nothing is set up, including that
 * listener.
 */
namespace Dordevel
{
    using UnityEngine;
    using UnityEngine.UI;
    using Dordevel.UserInterface;
    using Dordevel.UserInterface.Tutorial;
    using Dordevel.InGameEnvironments;

    public class TutorialInAirLevelPreparations : MonoBehaviour
    {
        [SerializeField] private AirplaneCabin airplaneCabin;
        [SerializeField] private TutorialUiController tutorialUiController;

        private void Start()
        {
            // Replaces any reference assigned in the inspector with the singleton.
            airplaneCabin = Singleton<AirplaneCabin>.Instance;

            if (airplaneCabin == null)
            {
                return;
            }

            airplaneCabin.ThrusterSlider.value = 1f;
            airplaneCabin.ThrusterSlider.interactable = false;

            airplaneCabin.EngineToggle.isOn = true;
            // Invoked by hand so that the toggle's listeners run even when it was already on.
            airplaneCabin.EngineToggle.onValueChanged.Invoke(true);
            airplaneCabin.EngineToggle.interactable = false;
            
            airplaneCabin.ChassisToggle.isOn = true;
            airplaneCabin.ChassisToggle.onValueChanged.Invoke(true);
            airplaneCabin.ChassisToggle.interactable = false;

            tutorialUiController.OnTutorialCompletedEvent.AddListener(CheckpointManager.Instance.MoveToPlayerPosition);
        }
    }
}
