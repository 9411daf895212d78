/*
 * A singleton that switches between the main menu and the playable scene and controls pausing
 * through Time.timeScale. Before the playable scene loads asynchronously it shows the loading
 * screen, which the sceneLoaded handler hides again. Each level load also sets the time scale back
 * to 1. It gives access to the level manager and to the schedule time controller and schedule
 * manager taken from its own GameObject, and it finds the airplane lazily.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Dordevel.LevelManagment;
using Dordevel.PlayerScripts;
using Dordevel.Schedule;
using Dordevel.UserInterface;
using Dordevel.Utility;

namespace Dordevel
{
    public class GameInstance : Singleton<GameInstance>
    {
        [Header("General settings")]
        [SerializeField] [SceneSelector] private string mainMenuPath;
        [SerializeField] [SceneSelector] private string playableScenePath;

        [Header("Managers")]
        [SerializeField] private LevelManagerScriptableObject levelsManager;

        [Header("Debug info:")]
        [SerializeField] private AirplanePawn airplanePawn;

        public AirplanePawn AirplanePawn
        {
            get
            {
                // The reference is looked up again whenever it is null, including after the
                // previous airplane is destroyed with its scene; the lookup returns null when no
                // AirplanePawn exists.
                if (airplanePawn == null)
                {
                    airplanePawn = FindObjectOfType<AirplanePawn>();
                }

                return airplanePawn;
            }
        }

        public LevelManagerScriptableObject LevelsManager => levelsManager;
        public FlightScheduleTimeController TimeController { get; private set; }
        public FlightScheduleManager FlightScheduleManager { get; private set; }

        /// <summary>
        /// Any scene whose path differs from the main menu path counts as playable.
        /// </summary>
        public bool IsCurrentLevelIsPlayable => SceneManager.GetActiveScene().path != mainMenuPath;

        protected override void Awake()
        {
            base.Awake();

            // These are null when the components are absent, and
            // FlightScheduleRecord.RemainingSecondsToFlight depends on TimeController.
            TimeController = GetComponent<FlightScheduleTimeController>();
            FlightScheduleManager = GetComponent<FlightScheduleManager>();
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;

            // Moves this object to the end of its siblings in the hierarchy.
            transform.SetAsLastSibling();
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
        }

        void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            if (LoadingScreen.Instance != null)
            {
                LoadingScreen.Instance.Hide();
            }
        }

        /// <summary>
        /// Unpauses after each load, so a pause from StopGameProcess does not carry into the next
        /// scene.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            ResumeGameProcess();
        }

        public void LoadPlayableScene()
        {
            if (LoadingScreen.Instance != null)
            {
                LoadingScreen.Instance.Show();
            }
            // Loads asynchronously so the loading screen can show; the main menu below loads
            // synchronously with no loading screen.
            SceneManager.LoadSceneAsync(playableScenePath);
        }

        public void LoadMainMenuScene()
        {
            SceneManager.LoadScene(mainMenuPath);
        }

        public void StopGameProcess()
        {
            SetGameInProcess(false);
        }

        public void ResumeGameProcess()
        {
            SetGameInProcess(true);
        }

        private void SetGameInProcess(bool isEnabled)
        {
            // A time scale of 0 freezes scaled time, such as Time.deltaTime, while unscaled time
            // keeps running.
            Time.timeScale = isEnabled ? 1 : 0;
        }
    }
}
