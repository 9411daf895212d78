/*
 * Holds the player's game settings, level progress and user properties, creating and initializing
 * all three in Awake and saving them when destroyed. Level results go through SaveLevelProgress,
 * which records the result and copies the level count and star total into the user properties. On
 * start, when the saved settings version differs from the app version or no experiment is active,
 * it fetches experiment configurations, picks one at random and applies it. The analytics session
 * start is reported only after that choice, or at once when no fetch is needed.
 */
namespace Dordevel
{
    using UnityEngine;

    /// <summary>
    /// Guarantees that the GetComponent lookup in Awake finds a manager on the same object.
    /// </summary>
    [RequireComponent(typeof(ExperimentNetworkManager))]
    public class PlayerProfile : Singleton<PlayerProfile>
    {
        [Header("General Settings")]
        [SerializeField] private UserProperties userProperties;
        [SerializeField] private UserLevelProgress userProgress;
        [SerializeField] private GameSettings gameSettings;

        /// <summary>
        /// Experiment name recorded when the fetch returns no configurations.
        /// </summary>
        [SerializeField, Tooltip("In case, we can't load settings")]
        private string defaultSettingsName = "DefaultSettings";
        
        private ExperimentNetworkManager experimentNetworkManager;

        public UserProperties UserProperties
        {
            get { return userProperties; }
        }

        public UserLevelProgress LevelProgress
        {
            get { return userProgress; }
        }

        public GameSettings CurrentSettings
        {
            get { return gameSettings;  }
        }

        /// <summary>
        /// Returns 0 when no progress object exists.
        /// </summary>
        public int TotalStars => userProgress == null ? 0 : userProgress.TotalStars;

        public int RandomSeedValue => gameSettings.RandomSeed;
        
        protected override void Awake()
        {
            base.Awake();

            experimentNetworkManager = GetComponent<ExperimentNetworkManager>();

            // All three objects must exist before UpdateUserProperties reads progress into
            // properties.
            gameSettings = new GameSettings();
            gameSettings.Init();

            userProgress = new UserLevelProgress();
            userProgress.Init();

            userProperties = new UserProperties();
            userProperties.Init();
            
            UpdateUserProperties();
        }

        private void Start()
        {
            // An app version change alone triggers a new pick, even for a player who already has
            // an experiment.
            if (gameSettings.CurrentVersion != Application.version || string.IsNullOrEmpty(userProperties.ActiveExperiment))
            {
                Debug.Log("The Player without experiment was detected. Time to load Experiment settings!");
                experimentNetworkManager.BeginLoading(() => 
                {
                    ExperimentParametersContainer[] result =
                        JsonArrayUtility.FromJson<ExperimentParametersContainer>(
                            experimentNetworkManager.RequstResult);

                    if (result == null || result.Length == 0)
                    {
                        // Only the name is set here, so the game settings keep whatever Init
                        // loaded.
                        userProperties.UpdateActiveExperiment(defaultSettingsName);
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so 3 containers give
                        // index 0, 1 or 2.
                        ExperimentParametersContainer randomContainer =
                            result[Random.Range(0, result.Length)];

                        // Stamping the current version before Init stores it with the settings. A
                        // later launch of the same version with an experiment set then skips the
                        // fetch.
                        randomContainer.CustomGameSettings.CurrentVersion = Application.version;
                        gameSettings.Init(randomContainer.CustomGameSettings);

                        userProperties.UpdateActiveExperiment(randomContainer.ExperimentName);
                    }
                    
                    AcceptAnalytics.Instance.SessionStart();
                });
            }
            else
            {
                AcceptAnalytics.Instance.SessionStart();
            }
        }

        private void OnDestroy()
        {
            Save();
        }

        public int GetEarnedStarsOnLevel(int withId)
        {
            int result = 0;
            // A level with no progress record reports 0 stars.
            LevelProgress progress = userProgress.GetLevelProgress(withId);

            if (progress != null)
            {
                result = progress.StarsEarned;
            }

            return result;
        }

        public void SaveLevelProgress(int aLevelId, int aNewResult)
        {
            userProgress.AddNewProgress(aLevelId, aNewResult);
            UpdateUserProperties();
            AcceptAnalytics.Instance.LevelFinishedSuccessfully(aNewResult);
        }

        public void Save()
        {
            // Each store is saved only if it was created.
            userProperties?.Save();
            userProgress?.Save();
            gameSettings?.Save();
        }

        private void UpdateUserProperties()
        {
            userProperties.UpdateMaxLevel(userProgress.TotalLevels);
            userProperties.UpdateStarsCount(userProgress.TotalStars);            
        }
    }
}
