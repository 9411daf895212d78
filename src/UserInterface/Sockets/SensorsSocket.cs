using UnityEngine;

namespace Dordevel.UserInterface.Sockets
{
    /// <summary>
    /// Marks the cabin's sensors panel.
    /// </summary>
    public class SensorsSocket : MonoBehaviour
    {
    }
}
