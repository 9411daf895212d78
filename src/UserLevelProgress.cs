/*
 * The best result of each played level, stored as JSON in PlayerPrefs under the key
 * "UserLevelProgress".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel
{
    [Serializable]
    public class LevelProgress
    {
        [SerializeField] private int id;
        [SerializeField] private int starsEarned;

        public int ID => id;
        public int StarsEarned { get => starsEarned; set => starsEarned = value; }

        public LevelProgress(int aId, int aStarsEarned)
        {
            id = aId;
            starsEarned = aStarsEarned;
        }
    }

    [Serializable]
    public class UserLevelProgress : PlayerPrefsRecord
    {
        protected override string PrefsKey => "UserLevelProgress";

        [SerializeField] private List<LevelProgress> levels = new List<LevelProgress>();

        public int TotalStars => levels.Sum(x => x.StarsEarned);
        public int TotalLevels => levels.Count;

        public LevelProgress GetLevelProgress(int aLevelId)
        {
            return levels.FirstOrDefault(x => x.ID == aLevelId);
        }

        public bool WasLevelCompleted(int aLevelId)
        {
            return GetLevelProgress(aLevelId) != null;
        }

        public void AddNewProgress(int aLevelId, int aStarsEarned)
        {
            var progress = GetLevelProgress(aLevelId);
            if (progress == null)
            {
                levels.Add(new LevelProgress(aLevelId, aStarsEarned));
            }
            else
            {
                progress.StarsEarned = Mathf.Max(progress.StarsEarned, aStarsEarned);
            }

            Save();
        }
    }
}
