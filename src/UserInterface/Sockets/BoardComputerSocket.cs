using UnityEngine;

namespace Dordevel.UserInterface.Sockets
{
    public class BoardComputerSocket : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private BoardComputer boardComputer;

        public BoardComputer BoardComputer => boardComputer;
    }
}
