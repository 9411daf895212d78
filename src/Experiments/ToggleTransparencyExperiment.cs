/*
 * Ties a toggle's images to the toggle's interactable state. LateUpdate detects changes in
 * interactable. In either disabled transparency mode, an interactable toggle is shown at full
 * alpha and a locked one at minimum alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.Sockets;

namespace Dordevel.Experiments
{
    [RequireComponent(typeof(ToggleSocket))]
    public class ToggleTransparencyExperiment: BaseTransparencyExperiment
    { 
        private ToggleSocket targetToggleSocket;

        private Toggle targetToggle;

        /// <summary>
        /// Last seen interactable value. Its default of false makes an already interactable toggle
        /// trigger a check on the first LateUpdate.
        /// </summary>
        private bool interactableValue;

        private void Awake()
        {
            targetToggleSocket = GetComponent<ToggleSocket>();

            if (targetToggleSocket != null)
            {
                targetToggle = targetToggleSocket.Toggle;
            }
            
            if (targetToggle != null)
            {
                // Only gathered when the socket exposes a Toggle; with none, allImages stays null
                // and checks are skipped.
                allImages = targetToggleSocket.GetComponentsInChildren<Image>();
            }
        }

        private void LateUpdate()
        {
            // Comparing against the cache limits work to frames where interactable actually
            // flipped.
            if (interactableValue != targetToggle.interactable)
            {
                interactableValue = targetToggle.interactable;
                CheckExperimentConditions();
            }
        }

        private void OnEnable()
        {
            if (targetToggle != null)
            {
                CheckExperimentConditions();
            }
        }
        
        protected override void CheckExperimentConditions()
        {
            if (PlayerProfile.Instance != null && allImages != null)
            {
                var transparencyMode = PlayerProfile.Instance.CurrentSettings.TransparencyMode;
    
                // No default branch: modes other than these two keep whatever alpha the images
                // already have.
                switch (transparencyMode)
                {
                    case EAdditionalTransparencyExperiment.DisabledControlElements:
                        UpdateViewTransparency(interactableValue);
                        break;

                    case EAdditionalTransparencyExperiment.DisabledControlElementsAndSensors:
                        UpdateViewTransparency(interactableValue);
                        break;
                }
            }
        }
    }
}
