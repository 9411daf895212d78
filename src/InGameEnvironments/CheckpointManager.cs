/*
 * Tracks the level's checkpoints, its child Checkpoint components in ID order. Entering the
 * current checkpoint passes it; entering a later one misses every checkpoint before it and then
 * passes it. When none is left, the stars (3 for all passed) are saved and the result shown.
 */
using System;
using System.Linq;
using UnityEngine;
using Dordevel.UserInterface;

namespace Dordevel.InGameEnvironments
{
    public class CheckpointManager : Singleton<CheckpointManager>
    {
        [Header("General settings")]
        [SerializeField] private Transform startTransform;

        [Header("Debug info:")]
        [SerializeField] private Checkpoint[] checkpoints;
        [SerializeField] private int currentIndex;
        [SerializeField] private int passedCount;

        public event CheckpointActionEventHandler CheckpointPassed;
        public event CheckpointActionEventHandler CheckpointMissed;

        public Transform StartTransform => startTransform;
        public Checkpoint CurrentCheckpoint => currentIndex < checkpoints.Length ? checkpoints[currentIndex] : null;
        public int TotalPointsCount => checkpoints.Length;
        public int TotalPointsDone => passedCount;
        public int CheckpointsLeft => checkpoints.Length - currentIndex;
        public bool IsAllCheckpointsArePassed => CheckpointsLeft == 0;

        protected override void Awake()
        {
            base.Awake();
            checkpoints = GetComponentsInChildren<Checkpoint>().OrderBy(x => x.ID).ToArray();
        }

        public void CheckpointEntered(Checkpoint aCheckpoint)
        {
            var index = Array.IndexOf(checkpoints, aCheckpoint);
            if (index < currentIndex)
            {
                return;
            }

            while (currentIndex < index)
            {
                currentIndex++;
                CheckpointMissed?.Invoke(this);
            }

            currentIndex++;
            passedCount++;
            AcceptAnalytics.Instance.CheckpointPassed(aCheckpoint, TotalPointsCount);
            CheckpointPassed?.Invoke(this);

            if (IsAllCheckpointsArePassed)
            {
                var stars = Mathf.RoundToInt(3f * passedCount / TotalPointsCount);
                PlayerProfile.Instance.SaveLevelProgress(GameState.Instance.CurrentLevelParameters.ID, stars);
                ResultMenuUiController.Instance.ShowGoodResultPanel(stars);
            }
        }

        /// <summary>
        /// Shifts the whole course so that its start lies at the airplane.
        /// </summary>
        public void MoveToPlayerPosition()
        {
            transform.position += GameInstance.Instance.AirplanePawn.transform.position - startTransform.position;
        }

        /// <summary>
        /// Puts the airplane at the last checkpoint behind it, or at the start when none is behind it yet.
        /// </summary>
        public void RespawnAirplane()
        {
            var target = currentIndex > 0 ? checkpoints[currentIndex - 1].transform : startTransform;
            var airplaneTransform = GameInstance.Instance.AirplanePawn.transform;

            airplaneTransform.position = target.position;
            airplaneTransform.rotation = target.rotation;
        }
    }
}
