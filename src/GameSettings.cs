/*
 * Holds player settings and stores them as JSON in PlayerPrefs under the key "GameSettings".
 * Init() loads the stored copy, or defaults when nothing is stored, copies its values in and
 * applies them. Every property setter and ApplyChanges sets AudioListener.volume from the sound
 * flag and saves the whole object at once. The checkpoint, area-handling and experiment values
 * have no setters and change only through Init(GameSettings) or SetDefaultValues.
 */
using System;
using UnityEngine;
using Dordevel.InGameEnvironments;

namespace Dordevel
{
    [Serializable]
    public class GameSettings
    {
        #region Serialized Members
        [Header("General Settings")]
        [SerializeField] private bool soundsAreEnabled = true;

        [Header("Input Settings")]
        [SerializeField] private float rightJoystickSensitivity = 1;
        [SerializeField] private bool verticalInversionOnRightJoystick;

        [Header("Gameplay Settings")]
        [SerializeField] private float speedMultiply = 1;
        [Tooltip("Using for pseudo-random level generation")]
        [SerializeField] private int randomSeed;
        #endregion

        #region Properties

        /// <summary>
        /// Each setter saves the whole object, so changing several settings in a row writes
        /// PlayerPrefs once for each.
        /// </summary>
        public bool SoundsAreEnabled { get => soundsAreEnabled; set { soundsAreEnabled = value; ApplyChanges(); } }
        public float RightJoystickSensitivity { get => rightJoystickSensitivity; set { rightJoystickSensitivity = value; ApplyChanges(); } }
        public bool VerticalInversionOnRightJoystick { get => verticalInversionOnRightJoystick; set { verticalInversionOnRightJoystick = value; ApplyChanges(); } }
        public float SpeedMultiply { get => speedMultiply; set { speedMultiply = value; ApplyChanges(); } }
        public int RandomSeed => randomSeed;

        public ECheckpointType CheckpointType => checkpointType;
        public EOutOfPlayableArea OutOfPlayableAreaHandler => outOfPlayableAreaHandler;

        public ECabinExperiment CabinExperiment => cabinExperiment;
        public ECheckpointAnimationExperiment CheckpointAnimationExperiment => checkpointAnimationExperiment;

        /// <summary>
        /// This returns an empty string while the field is null, as on a new instance that has not
        /// been loaded.
        /// </summary>
        public string CurrentVersion { get { return currentVersion ?? string.Empty; } set { currentVersion = value; } }

        [SerializeField] private string currentVersion;

        [SerializeField] private ECheckpointType checkpointType;
        [SerializeField] private EOutOfPlayableArea outOfPlayableAreaHandler;

        [SerializeField] private ECabinExperiment cabinExperiment;
        [SerializeField] private ECheckpointAnimationExperiment checkpointAnimationExperiment;
        [SerializeField] private EAdditionalTransparencyExperiment transparencyMode;
        public EAdditionalTransparencyExperiment TransparencyMode => transparencyMode;
        #endregion

        #region Methods

        /// <summary>
        /// On a first run, the temporary object from Load runs SetDefaultValues, which saves those
        /// defaults before they are copied into this instance.
        /// </summary>
        public void Init()
        {
            var currentSettings = Load();
            Init(currentSettings);
            ApplyChanges();
        }

        public void Init(GameSettings newSettings)
        {
            currentVersion = newSettings.CurrentVersion;

            soundsAreEnabled = newSettings.SoundsAreEnabled;
            rightJoystickSensitivity = newSettings.RightJoystickSensitivity;
            verticalInversionOnRightJoystick = newSettings.VerticalInversionOnRightJoystick;
            speedMultiply = newSettings.SpeedMultiply;

            // A seed of zero is treated as unset and replaced with the day of the year plus the
            // current second, for example 45 + 30 = 75. The result is always 1..425, so it is
            // never zero again, and ApplyChanges stores it.
            if (newSettings.RandomSeed == 0)
            {
                randomSeed = DateTime.Now.DayOfYear + DateTime.Now.Second;
            }
            else
            {
                randomSeed = newSettings.RandomSeed;
            }

            checkpointType = newSettings.CheckpointType;
            outOfPlayableAreaHandler = newSettings.OutOfPlayableAreaHandler;

            cabinExperiment = newSettings.CabinExperiment;
            checkpointAnimationExperiment = newSettings.CheckpointAnimationExperiment;

            transparencyMode = newSettings.TransparencyMode;

            ApplyChanges();
        }

        public void ApplyChanges()
        {
            // Sound is all or nothing: full volume or muted.
            AudioListener.volume = soundsAreEnabled ? 1 : 0;

            Save();
        }

        public void SetDefaultValues()
        {
            soundsAreEnabled = true;
            // These defaults, not the field initializers (sensitivity 1, speed 1), are what a
            // first run stores.
            rightJoystickSensitivity = 0.5f;
            verticalInversionOnRightJoystick = false;
            checkpointType = ECheckpointType.Circle;
            speedMultiply = 1.25f;
            randomSeed = DateTime.Now.DayOfYear + DateTime.Now.Second;
            outOfPlayableAreaHandler = EOutOfPlayableArea.RespawnNearCheckpoint;

            cabinExperiment = ECabinExperiment.OldCabin;
            checkpointAnimationExperiment = ECheckpointAnimationExperiment.Enabled;

            transparencyMode = EAdditionalTransparencyExperiment.None;

            ApplyChanges();
        }

        public void Save()
        {
            // JsonUtility writes only serialized fields, meaning public ones or those marked
            // SerializeField.
            var serializedString = JsonUtility.ToJson(this);
            PlayerPrefs.SetString("GameSettings", serializedString);
            PlayerPrefs.Save();
        }

        public GameSettings Load()
        {
            var result = new GameSettings();

            // When the key is missing, GetString returns an empty string, and that leads to the
            // defaults branch.
            var serializedString = PlayerPrefs.GetString("GameSettings");
            if (!string.IsNullOrEmpty(serializedString))
            {
                // The deserialized copy may hold a zero seed; Init(GameSettings) replaces it.
                result = JsonUtility.FromJson<GameSettings>(serializedString);
            }
            else
            {
                result.SetDefaultValues();
            }

            return result;
        }

        #endregion
    }
}
