/*
 * During Awake, builds a level scene from the current level parameters in GameState. It spawns the
 * shared main scripts only if they are missing, then instantiates the level's checkpoint manager,
 * airplane and interface prefabs.
 */
namespace Dordevel
{
    using UnityEngine;
    using Dordevel.InGameEnvironments;

    public class SceneInitialization : MonoBehaviour
    {
        [Header("General prefabs")]
        [SerializeField] private GameObject mainScriptsPrefab;
        [SerializeField] private GameObject playableAreaPrefab;

        [Header("Light & Weather prefabs")]
        [SerializeField] private GameObject directionalLightPrefab;
        [SerializeField] private GameObject cloudsPrefab;
        [SerializeField] private GameObject waterPrefab;

        private GameObject mainUiCanvasPrefab;
        private GameObject airplanePrefab;
        private GameObject checkpointManagerPrefab;

        /// <summary>
        /// Holds only the most recent instance; each step overwrites it.
        /// </summary>
        private GameObject temporaryGameObject;
        private GameObject targetGameObject;

        private void Awake()
        {
            // The checkpoint manager must be created before the airplane, because the airplane is
            // placed at the manager's start transform.
            CheckMainScripts();
            CheckCheckpointManagerPrefab();
            CheckAirplanePrefab();
            CheckUiCanvas();
        }

        private void CheckMainScripts()
        {
            if(GameInstance.Instance != null)
            {
                // Skipping when a GameInstance already exists avoids a second copy of the main
                // scripts.
                return;
            }

            temporaryGameObject = Instantiate(mainScriptsPrefab, Vector3.zero, Quaternion.identity);
        }
        
        private void CheckUiCanvas()
        {
            targetGameObject = Singleton<GameState>.Instance.CurrentLevelParameters.UserIntefacePrefab;
            temporaryGameObject = Instantiate(targetGameObject, Vector3.zero, Quaternion.identity);
        }

        private void CheckAirplanePrefab()
        {
            targetGameObject = Singleton<GameState>.Instance.CurrentLevelParameters.AirplanePrefab;
            // Spawned at the origin, then moved to the checkpoint manager's start position and
            // rotation.
            temporaryGameObject = Instantiate(targetGameObject, Vector3.zero, Quaternion.identity);

            temporaryGameObject.transform.position = CheckpointManager.Instance.StartTransform.position;
            temporaryGameObject.transform.rotation = CheckpointManager.Instance.StartTransform.rotation;
        }

        private void CheckCheckpointManagerPrefab()
        {
            // Both the interface and the checkpoint manager prefabs come from the same per-level
            // parameters as the airplane.
            targetGameObject = Singleton<GameState>.Instance.CurrentLevelParameters.CheckpointManagerPrefab;
            temporaryGameObject = Instantiate(targetGameObject, Vector3.zero, Quaternion.identity);
        }
    }
}
