/*
 * Internal enum naming which joystick axis a tutorial step tracks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Tutorial
{
    enum EJoystickAxis{
        Both,
        Horizontal,
        Vertical
    }
}
