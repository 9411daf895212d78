/*
 * Mirrors a Toggle's state onto two images: the background image is enabled while the toggle is
 * off, and the checkmark image while it is on. Awake caches the Toggle and applies its current
 * state at once. OnValueChangedEventHandler is public so it can be wired to the Toggle's
 * value-changed event and run again on each change. Reset, which the editor calls, tries to fill
 * missing references from child objects named "Background" and "Checkmark".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Helpers
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleObjectActivity : MonoBehaviour
    {
        [SerializeField, Tooltip("Default name \"Background\". Means: switch Off image")]
        private Image backgroundImage;

        [SerializeField, Tooltip("Default name \"Checkmark\". Means: switch On image")]
        private Image checkmarkImage;

        private Toggle toggle;

        public Image IsOffImage { get { return backgroundImage; } }
        public Image IsOnImage { get { return checkmarkImage; } }
        
        private void Awake()
        {
            toggle = GetComponent<Toggle>();
            OnValueChangedEventHandler();
        }

        void Reset()
        {
            GameObject backgroundImageGameObject = null, checkmarkImageGameObject = null;
            Transform possibleObject;

            // The assignments inside the conditions keep the found Transform; Checkmark is
            // searched only under the Background child.
            if (backgroundImage == null && (possibleObject = transform.Find("Background")) != null)
            {
                backgroundImageGameObject = possibleObject.gameObject;
                backgroundImage = backgroundImageGameObject.GetComponent<Image>();
                if (checkmarkImage == null && (possibleObject = backgroundImageGameObject.transform.Find("Checkmark")) != null)
                {
                    checkmarkImageGameObject = possibleObject.gameObject;
                    checkmarkImage = checkmarkImageGameObject.GetComponent<Image>();
                }
            }
            else
            {
                // This branch runs both when backgroundImage is already set and when no
                // "Background" child exists.
                Debug.LogWarningFormat("BackgroundImage component now found, on \"{0}\" GameObject. Please, set links manually", name);
            }
        }

        public void OnValueChangedEventHandler()
        {
            // Each image is optional; a missing one is skipped and the other is still updated.
            if (backgroundImage != null)
            {
                backgroundImage.enabled = !toggle.isOn;
            }

            if (checkmarkImage != null)
            {
                checkmarkImage.enabled = toggle.isOn;
            }
        }
    }
}
