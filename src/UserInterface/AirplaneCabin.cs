/*
 * Scene singleton that gathers the cockpit controls (right joystick, thruster slider, board
 * computer, chassis and engine toggles) and exposes them through socket components. Most
 * properties forward directly to their socket. The two toggle values are instead cached from the
 * sockets' ValueChanged events, which OnEnable subscribes to. Moving the thruster slider sets the
 * pitch of an EngineAudioController on the same GameObject. Switching the engine toggle starts or
 * stops that controller's sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Audio;
using Dordevel.UserInterface.Sockets;

namespace Dordevel.UserInterface
{
    /// <summary>
    /// Singleton&lt;AirplaneCabin&gt; is the base class, so Awake has to call base.Awake before
    /// doing its own setup.
    /// </summary>
    public class AirplaneCabin : Singleton<AirplaneCabin>
    {
        [Header("General Sockets")]
        [SerializeField]
        private JoystickSocket joystickSocketRight = default;
        [SerializeField]
        private SliderSocket thrusterSliderSocket = default;
        [SerializeField]
        private BoardComputerSocket boardComputerSocket = default;

        [Header("Toggle input")]
        [SerializeField]
        private ToggleSocket chassisToggleSocket = default;
        [SerializeField]
        private ToggleSocket engineToggleSocket = default;

        // ##### Cached
        private EngineAudioController engineAudioController = default;


        public Joystick RightJoystick
        {
            get { return joystickSocketRight.Joystick; }
        }

        public Toggle ChassisToggle
        {
            get { return chassisToggleSocket.Toggle; }
        }

        public Toggle EngineToggle
        {
            get { return engineToggleSocket.Toggle; }
        }

        public Slider ThrusterSlider
        {
            get { return thrusterSliderSocket.Slider; }
        }

        /// <summary>
        /// This is the only accessor that checks for a missing socket. It returns null when no
        /// board computer socket is assigned.
        /// </summary>
        public BoardComputer BoardComputer
        {
            get { return boardComputerSocket != null ? boardComputerSocket.BoardComputer : null; }
        }

        public Vector3 RightJoystickValues
        {
            get { return joystickSocketRight.Value; }
        }

        public float ThrusterSliderValue
        {
            get { return thrusterSliderSocket.Value; }
        }

        /// <summary>
        /// Set only by the engine toggle's ValueChanged handler, so it stays false until that event
        /// first fires.
        /// </summary>
        public bool EngineToggleValue
        {
            get;
            private set;
        }

        /// <summary>
        /// Like EngineToggleValue, this holds the last value the chassis toggle reported, not the
        /// toggle's live state.
        /// </summary>
        public bool ChassisToggleValue
        {
            get;
            private set;
        }

        // #####Unity Methods
        protected override void Awake()
        {
            base.Awake();
            // The audio controller is looked up only on this GameObject. When none is found, it
            // stays null.
            engineAudioController = GetComponent<EngineAudioController>();
        }

        /// <summary>
        /// Runs in the editor and fills empty socket references with the first matching child
        /// component, logging a warning when none exists. The two toggle sockets are not filled
        /// here and must be assigned by hand.
        /// </summary>
        void OnValidate()
        {
            if (joystickSocketRight == null)
            {
                joystickSocketRight = GetComponentInChildren<JoystickSocket>();

                if (joystickSocketRight == null)
                {
                    Debug.LogWarningFormat("joystickSocketRight is null in {0}", name);
                }
            }

            if (thrusterSliderSocket == null)
            {
                thrusterSliderSocket = GetComponentInChildren<SliderSocket>();

                if (thrusterSliderSocket == null)
                {
                    Debug.LogWarningFormat("thrusterSliderSocket is null in {0}", name);
                }
            }

            if (boardComputerSocket == null)
            {
                boardComputerSocket = GetComponentInChildren<BoardComputerSocket>();

                if (boardComputerSocket == null)
                {
                    Debug.LogWarningFormat("boardComputerSocket is null in {0}", name);
                }
            }
        }

        /// <summary>
        /// Each handler is attached only when its socket is assigned, so a missing socket just
        /// means that input is ignored.
        /// </summary>
        void OnEnable()
        {
            if (chassisToggleSocket != null)
            {
                chassisToggleSocket.ValueChanged += ChassisButtonClicked;
            }

            if (engineToggleSocket != null)
            {
                engineToggleSocket.ValueChanged += EngineButtonClicked;
            }

            if (thrusterSliderSocket != null)
            {
                thrusterSliderSocket.ValueChanged += ThrusterSliderValueChanged;
            }
        }

        /// <summary>
        /// The raw slider value is passed straight through as the pitch. Nothing happens when there
        /// is no audio controller.
        /// </summary>
        private void ThrusterSliderValueChanged(object aSender, float aValue)
        {
            if(engineAudioController != null)
            {
                engineAudioController.SetSoundPitch(aValue);
            }
        }

        /// <summary>
        /// Stores the value first, so EngineToggleValue already reflects the new state before the
        /// sound starts or stops.
        /// </summary>
        private void EngineButtonClicked(object aSender, bool aValue)
        {
            EngineToggleValue = aValue;

            if (aValue)
            {
                engineAudioController.Play();
            }
            else
            {
                engineAudioController.Stop();
            }
        }

        private void ChassisButtonClicked(object aSender, bool aValue)
        {
            ChassisToggleValue = aValue;
        }
    }
}
