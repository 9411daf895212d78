/*
 * Drives the alpha of the Image components on this object from the player's transparency mode. It
 * checks every frame and eases toward a target. In the two disabled modes the target follows the
 * airplane's thruster power; otherwise it is maxAlphaValue. The result always stays inside
 * minAlphaValue..maxAlphaValue.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.PlayerScripts;

namespace Dordevel.Experiments
{
    [RequireComponent(typeof(Image))]
    public class CabinTransparencyExperiment: BaseTransparencyExperiment
    { 
        private AirplanePawn airplanePawn;

        private void Awake()
        {
            // RequireComponent guarantees at least one Image here, so the array is never empty
            // after Awake.
            allImages = GetComponents<Image>();
            
            // Starting at maxAlphaValue means the first lerp steps begin from fully visible.
            currentAlphaValue = maxAlphaValue;
        }

        private void OnEnable()
        {
            if (GameInstance.Instance != null)
            {
                // If no GameInstance exists, airplanePawn stays null and the override below only
                // clamps the current alpha without moving it.
                airplanePawn = GameInstance.Instance.AirplanePawn;
            }
        }

        private void LateUpdate()
        {
            // Evaluated every frame, so the easing in UpdateViewTransparency advances one step
            // each frame.
            CheckExperimentConditions();
        }

        protected override void CheckExperimentConditions()
        {
            if (PlayerProfile.Instance != null && allImages != null)
            {
                switch (PlayerProfile.Instance.CurrentSettings.TransparencyMode)
                {
                    case EAdditionalTransparencyExperiment.DisabledControlElements:
                        UpdateViewTransparency(false);
                        break;

                    case EAdditionalTransparencyExperiment.DisabledControlElementsAndSensors:
                        UpdateViewTransparency(false);
                        break;

                    default:
                        UpdateViewTransparency(true);
                        break;
                }
            }
        }

        protected override void UpdateViewTransparency(bool isEnabled)
        {
            foreach (var image in allImages)
            {
                var imageColor = image.color;

                if (airplanePawn != null)
                {
                    // Moves a fraction of fixedDeltaTime toward the target. For example,
                    // ThrustersPower 0.3 gives a target of 0.7, and with a step of 0.02 an alpha
                    // of 1.0 becomes 0.994. Because currentAlphaValue is shared, each image in the
                    // loop advances it one more step.
                    currentAlphaValue = Mathf.Lerp(currentAlphaValue, isEnabled ? maxAlphaValue : 1f - airplanePawn.ThrustersPower, Time.fixedDeltaTime);
                }

                // Keeps the value in range. ThrustersPower 0.9 gives a target of 0.1, and the
                // alpha stops at minAlphaValue, 0.4 by default.
                currentAlphaValue = Mathf.Clamp(currentAlphaValue, minAlphaValue, maxAlphaValue);
                imageColor.a = currentAlphaValue;
                image.color = imageColor;
            }
        }
    }
}
