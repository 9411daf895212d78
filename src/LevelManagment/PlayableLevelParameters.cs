/*
 * Serializable settings for one playable level: its ID, a localization key for its name, the stars
 * needed to open it, the gameplay prefabs to spawn and its icon. Level lists in the level database
 * asset store these entries, and other code reads them through read-only properties.
 */
using System;
using UnityEngine;

namespace Dordevel.LevelManagment
{
    [Serializable]
    public class PlayableLevelParameters
    {
        [Header("General settings")]
        [SerializeField]
        private int id = default;
        [SerializeField]
        [Tooltip("Translated text ID, wich contains in translations.txt (Localization plugin)")]
        private string levelNameId = default;
        [SerializeField]
        private int starsToOpen = default;

        [Header("Gameplay prefabs")]
        [SerializeField]
        private GameObject checkpointManagerPrefab = default;
        [SerializeField]
        private GameObject airplanePrefab = default;
        [SerializeField]
        private GameObject userInterfacePrefab = default;

        [Header("View settings")]
        [SerializeField]
        private Sprite icon = default;


        // ##### Properties


        public int ID
        {
            get { return id; }
        }

        public int StarsToOpen
        {
            get { return starsToOpen; }
        }

        /// <summary>
        /// Looks up the localized text for the stored key on every read. The value is not cached,
        /// so it follows the current language.
        /// </summary>
        public string SceneName
        {
            get
            {
                return Localizator.localized(levelNameId);
            }
        }

        public GameObject CheckpointManagerPrefab
        {
            get { return checkpointManagerPrefab; }
        }

        public GameObject AirplanePrefab
        {
            get { return airplanePrefab; }
        }

        public GameObject UserIntefacePrefab
        {
            get { return userInterfacePrefab; }
        }

        public Sprite Icon
        {
            get { return icon; }
        }


        // ##### Methods


        public void ResetNameAsDefault()
        {
            if (string.IsNullOrEmpty(levelNameId))
            {
                levelNameId = string.Format("txtLevelName{0:000}", ID);
            }
        }
    }
}
