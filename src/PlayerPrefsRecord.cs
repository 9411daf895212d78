/*
 * Base of the player's records kept as JSON in PlayerPrefs under their PrefsKey: Init loads, Save stores.
 */
using System;
using UnityEngine;

namespace Dordevel
{
    [Serializable]
    public abstract class PlayerPrefsRecord
    {
        protected abstract string PrefsKey { get; }

        public void Init()
        {
            var serializedString = PlayerPrefs.GetString(PrefsKey);
            if (!string.IsNullOrEmpty(serializedString))
            {
                JsonUtility.FromJsonOverwrite(serializedString, this);
            }
        }

        public void Save()
        {
            PlayerPrefs.SetString(PrefsKey, JsonUtility.ToJson(this));
            PlayerPrefs.Save();
        }
    }
}
