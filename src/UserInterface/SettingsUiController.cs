/*
 * A settings panel that shows the PlayerProfile's current GameSettings and writes changes back.
 * Each time it is enabled, it reloads the settings into its toggles and sliders. Its public
 * handlers take no arguments and copy one control's current value into the stored settings object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    public class SettingsUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private Toggle soundsToggle = default;
        [SerializeField]
        private Slider rightJoystickSensitivitySlider = default;
        [SerializeField]
        private Toggle verticalInversionOnRightJoystickToggle = default;
        [SerializeField]
        private Slider speedMultiplySlider = default;

        [Header("Experiment settings")]
        [SerializeField]
        private string experimentName = default;

        private GameSettings gameSettings = default;

        /// <summary>
        /// Reloading on every enable means the controls match the profile each time the panel
        /// opens.
        /// </summary>
        void OnEnable()
        {
           Init();
        }

        /// <summary>
        /// gameSettings is assigned before any control is changed. In Unity UI, setting isOn or
        /// value fires the control's change event when the value differs, and any handler that
        /// event reaches must already have a settings object. The handlers also depend on this
        /// method having run first.
        /// </summary>
        void Init()
        {
            gameSettings = Singleton<PlayerProfile>.Instance.CurrentSettings;

            soundsToggle.isOn = gameSettings.SoundsAreEnabled;

            rightJoystickSensitivitySlider.value = gameSettings.RightJoystickSensitivity;
            
            verticalInversionOnRightJoystickToggle.isOn = gameSettings.VerticalInversionOnRightJoystick;
            
            speedMultiplySlider.value = gameSettings.SpeedMultiply;
        }

        // ##### Button events

        public void SoundsToggleValueChanged()
        {
            // The null check only protects against an unassigned toggle. A handler still needs
            // gameSettings, which is set in Init.
            if (soundsToggle != null)
            {
                gameSettings.SoundsAreEnabled = soundsToggle.isOn;
            }
        }

        public void VerticalInversionToggleValueChanged()
        {
            if (verticalInversionOnRightJoystickToggle != null)
            {
                gameSettings.VerticalInversionOnRightJoystick = verticalInversionOnRightJoystickToggle.isOn;
            }
        }

        /// <summary>
        /// The slider value is copied without any rescaling, so the slider's own range decides
        /// which values are possible.
        /// </summary>
        public void SpeedMutliplyValueChanged()
        {
            if (speedMultiplySlider != null)
            {
                gameSettings.SpeedMultiply = speedMultiplySlider.value;
            }
        }

        /// <summary>
        /// As with the speed slider, the sensitivity is limited only by the slider's configured
        /// minimum and maximum.
        /// </summary>
        public void RightJoystickSensitivityValueChanged()
        {
            if(rightJoystickSensitivitySlider != null)
            {
                gameSettings.RightJoystickSensitivity = rightJoystickSensitivitySlider.value;
            }
        }
    }
}
