/*
 * Dims the images of a sensors socket when the player's mode is DisabledControlElementsAndSensors.
 * The check runs only when the component is enabled, not every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.Sockets;

namespace Dordevel.Experiments
{
    [RequireComponent(typeof(SensorsSocket))]
    public class SensorsTransparencyExperiment: BaseTransparencyExperiment
    { 
        private SensorsSocket sensorsSocket;
        
        private void Awake()
        {
            sensorsSocket = GetComponent<SensorsSocket>();

            if (sensorsSocket != null)
            {
                // GetComponentsInChildren includes the socket object's own Image as well as those
                // of its children.
                allImages = sensorsSocket.GetComponentsInChildren<Image>();
            }
        }

        private void OnEnable()
        {
            CheckExperimentConditions();
        }

        protected override void CheckExperimentConditions()
        {
            if (PlayerProfile.Instance != null && allImages != null)
            {
                var transparencyMode = PlayerProfile.Instance.CurrentSettings.TransparencyMode;

                // Other modes do nothing here, so images dimmed earlier keep their reduced alpha
                // until something else changes them.
                if (transparencyMode == EAdditionalTransparencyExperiment.DisabledControlElementsAndSensors)
                {
                    UpdateViewTransparency(false);
                }
            }
        }
    }
}
