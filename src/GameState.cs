/*
 * Keeps the ID of the level chosen for the playable scene. The parameters are looked up again in
 * the level database, so a flight loaded from saved JSON resolves to the level asset.
 */
using System.Linq;
using UnityEngine;
using Dordevel.LevelManagment;

namespace Dordevel
{
    public class GameState : Singleton<GameState>
    {
        [Header("Debug info:")]
        [SerializeField] private int currentLevelId;

        public PlayableLevelParameters CurrentLevelParameters =>
            GameInstance.Instance.LevelsManager.AllParameters.FirstOrDefault(x => x.ID == currentLevelId);

        public void SetCurrentLevelParameters(PlayableLevelParameters aLevelParameters)
        {
            currentLevelId = aLevelParameters.ID;
        }
    }
}
