/*
 * Forwards each trigger entry by an airplane collider to CheckpointManager, passing this
 * checkpoint, which carries an id set in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel.PlayerScripts;

namespace Dordevel.InGameEnvironments
{
    public enum ECheckpointType{
		Cube,
		Circle
	}

    public delegate void CheckpointActionEventHandler(object aSender);

    public delegate void CountdownChangedAction(object aSender, int aNewValue);

    public class Checkpoint : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private int id;

        public int ID => id;
        /// <summary>
        /// Not stored per checkpoint: every checkpoint reads it live from the current player
        /// settings, so one settings change affects all of them at once.
        /// </summary>
        public ECheckpointType Type => PlayerProfile.Instance.CurrentSettings.CheckpointType;

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponentInParent<AirplanePawn>() != null)
            {
                CheckpointManager.Instance.CheckpointEntered(this);
            }
        }
    }
}
