/*
 * Ties a slider's images to the slider's interactable state. LateUpdate watches for a change in
 * interactable. When the player's mode is one of the two disabled modes, it sets the images to
 * full alpha while interactable and to minimum alpha otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.Sockets;

namespace Dordevel.Experiments
{
    [RequireComponent(typeof(SliderSocket))]
    public class SliderTransparencyExperiment: BaseTransparencyExperiment
    { 
        private SliderSocket sliderSocket;

        private Slider targetSlider;

        /// <summary>
        /// Cached copy of the slider's interactable flag. It starts false, so an interactable
        /// slider triggers a check on the first LateUpdate.
        /// </summary>
        private bool interactableValue;

        private void Awake()
        {
            sliderSocket = GetComponent<SliderSocket>();

            if (sliderSocket != null)
            {
                targetSlider = sliderSocket.Slider;
            }
            
            if (targetSlider != null)
            {
                // Images are gathered only when the socket supplies a Slider; otherwise allImages
                // stays null and CheckExperimentConditions does nothing.
                allImages = sliderSocket.GetComponentsInChildren<Image>();
            }
        }

        private void LateUpdate()
        {
            // Transparency is reapplied only when interactable changes, not on every frame.
            if (interactableValue != targetSlider.interactable)
            {
                interactableValue = targetSlider.interactable;
                CheckExperimentConditions();
            }
        }

        private void OnEnable()
        {
            if (targetSlider != null)
            {
                CheckExperimentConditions();
            }
        }
        
        protected override void CheckExperimentConditions()
        {
            if (PlayerProfile.Instance != null && allImages != null)
            {
                var transparencyMode = PlayerProfile.Instance.CurrentSettings.TransparencyMode;
    
                // Modes other than these two leave the alpha untouched.
                switch (transparencyMode)
                {
                    case EAdditionalTransparencyExperiment.DisabledControlElements:
                        // true maps to maxAlphaValue and false to minAlphaValue through the base
                        // method.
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
