using UnityEngine;

namespace Dordevel.UserInterface.Sockets
{
    public class JoystickSocket : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Joystick joystick;

        public Joystick Joystick => joystick;

        /// <summary>
        /// The stick's position scaled by the player's sensitivity, vertical inverted when the
        /// player asks for it.
        /// </summary>
        public Vector3 Value
        {
            get
            {
                var settings = PlayerProfile.Instance.CurrentSettings;
                var vertical = settings.VerticalInversionOnRightJoystick ? -joystick.Vertical : joystick.Vertical;

                return new Vector3(joystick.Horizontal, vertical) * settings.RightJoystickSensitivity;
            }
        }
    }
}
