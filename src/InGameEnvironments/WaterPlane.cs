/*
 * Respawns the airplane at its last passed checkpoint when it touches the water, then raises
 * WaterCrashEvent.
 */
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.InGameEnvironments
{
    public class WaterPlane : MonoBehaviour
    {
        public event PlayableAreaAction WaterCrashEvent;

        private void OnTriggerEnter(Collider other)
        {
            // The parent chain is searched, so a collider on any child of the airplane counts.
            if (other.GetComponentInParent<AirplanePawn>() != null)
            {
                CheckpointManager.Instance.RespawnAirplane();
                WaterCrashEvent?.Invoke(this);
            }
        }
    }
}
