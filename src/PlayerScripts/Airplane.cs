using UnityEngine;
using Dordevel.InGameEnvironments;
using Dordevel.UserInterface;
using Dordevel.UserInterface.InGameUI;
using static UnityEngine.GraphicsBuffer;

namespace Dordevel.PlayerScripts
{
    public enum EMovementStateID
    {
        Motionless,
        Grounded,
        Flying,
        Gliding
    }

    public enum EGameoverReason { 
        OutOfArea, 
        Damaged,
        HaveNoFuel }

    public delegate void AirplaneActionEventHandler(object sender);
}
