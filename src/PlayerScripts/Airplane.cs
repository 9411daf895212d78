/*
 * Declares the movement-state and game-over reason enums and the airplane component. Triggers
 * elsewhere recognise the player by finding this component on a collider or its parents. The
 * component also reports thruster power from the cabin, if a cabin exists.
 */
using UnityEngine;
using Dordevel.InGameEnvironments;
using Dordevel.UserInterface;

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

    public class AirplanePawn : MonoBehaviour
    {
        /// <summary>
        /// The cabin's thruster value, 0 without a cabin.
        /// </summary>
        public float ThrustersPower => AirplaneCabin.Instance != null ? AirplaneCabin.Instance.ThrusterSliderValue : 0f;
    }
}
