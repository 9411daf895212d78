/*
 * The player's analytics properties, stored as JSON in PlayerPrefs under the key "UserProperties".
 */
using System;
using UnityEngine;

namespace Dordevel
{
    [Serializable]
    public class UserProperties : PlayerPrefsRecord
    {
        protected override string PrefsKey => "UserProperties";

        [SerializeField] private int sessionNumber;
        [SerializeField] private string activeExperiment;
        [SerializeField] private int maxLevel;
        [SerializeField] private int starsCount;

        public string ActiveExperiment => activeExperiment;

        public void IncrementSessionNumber()
        {
            sessionNumber++;
            Save();
        }

        public void UpdateActiveExperiment(string aExperimentName)
        {
            activeExperiment = aExperimentName;
            Save();
        }

        public void UpdateMaxLevel(int aMaxLevel)
        {
            maxLevel = aMaxLevel;
            Save();
        }

        public void UpdateStarsCount(int aStarsCount)
        {
            starsCount = aStarsCount;
            Save();
        }
    }
}
