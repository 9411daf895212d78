/*
 * Shows mission-progress messages on the board computer found among this object's children. It
 * shows the main goal at start, or once a tutorial completes, and the remaining ring count after a
 * checkpoint is passed or missed or after the player respawns. Awake caches the board computer,
 * playable area and water plane. OnEnable subscribes to their events and to the checkpoint and
 * tutorial singletons, skipping any source that is null, and OnDisable removes the same handlers.
 * While a tutorial page is active, a respawn shows that page's text again instead of the ring
 * count.
 */
using UnityEngine;
using Dordevel.InGameEnvironments;
using Dordevel.UserInterface.Sockets;
using Dordevel.UserInterface.Tutorial;

namespace Dordevel.UserInterface
{
    [RequireComponent(typeof(BoardComputerSocket))]
    public class CurrentTaskManager : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private string mainGoalOfTheMissionId;
        [SerializeField] private string ringsRemainingsId;

        private BoardComputer boardComputer;
        private PlayableArea playableArea;
        private WaterPlane waterPlane;

        private void Awake()
        {
            // Searched in children and may be null; the two Display methods tolerate that through
            // the null-conditional call.
            boardComputer = GetComponentInChildren<BoardComputer>();
            playableArea = FindObjectOfType<PlayableArea>();
            waterPlane = FindObjectOfType<WaterPlane>();
        }

        private void Start()
        {
            // When a tutorial controller exists, the goal is not shown here but by the
            // OnTutorialCompletedEvent listener added in Subscribe.
            if (TutorialUiController.Instance == null && boardComputer != null)
            {
                DisplayMainGoalOfTheMission();
            }
        }

        private void OnEnable() { Subscribe(); }
        private void OnDisable() { Unsubscribe(); }

        public void DisplayMainGoalOfTheMission()
        {
            // CheckpointManager.Instance is read without a null check, so a checkpoint manager
            // must exist when either display method runs.
            boardComputer?.DisplayText(string.Format(Localizator.localized(mainGoalOfTheMissionId), CheckpointManager.Instance.CheckpointsLeft), 10);
        }

        public void DisplayRemainingRingsCount()
        {
            boardComputer?.DisplayText(string.Format(Localizator.localized(ringsRemainingsId), CheckpointManager.Instance.CheckpointsLeft), 10);
        }

        #region Event handlers

        private void PlayerRespawnEventHandler(object aSender)
        {
            // A respawn and a water crash both arrive here, since Subscribe attaches this handler
            // to both events.
            if (TutorialIsActive())
            {
                boardComputer.DisplayText(TutorialUiController.Instance.CurrentTutorialPage.LocalizedTutorialText, 10);
            }
            else
            {
                DisplayRemainingRingsCount();
            }
        }

        private void CheckpointPassed(object aSender)
        {
            // The handler is attached to both CheckpointPassed and CheckpointMissed, so a missed
            // ring refreshes the count as well; the sender is expected to be the
            // CheckpointManager.
            CheckpointManager checkpointManager = (CheckpointManager)aSender;
            if (checkpointManager != null)
            {
                // After the last checkpoint is passed, no remaining-count message is shown.
                if (!checkpointManager.IsAllCheckpointsArePassed)
                {
                    DisplayRemainingRingsCount();
                }
            }
        }

        #endregion

        #region Supplying methods

        /// <summary>
        /// Requires a controller, an unfinished tutorial and a current page; the page check guards
        /// the LocalizedTutorialText access in the respawn handler.
        /// </summary>
        private bool TutorialIsActive()
        {
            return TutorialUiController.Instance != null &&
                    !TutorialUiController.Instance.TutorialIsDone &&
                        TutorialUiController.Instance.CurrentTutorialPage != null;
        }

        private void Subscribe()
        {
            if (CheckpointManager.Instance != null)
            {
                CheckpointManager.Instance.CheckpointPassed += CheckpointPassed;
                CheckpointManager.Instance.CheckpointMissed += CheckpointPassed;
            }
            
            if (playableArea != null) { playableArea.RespawnEvent += PlayerRespawnEventHandler; }

            if (waterPlane != null) { waterPlane.WaterCrashEvent += PlayerRespawnEventHandler; }

            if (TutorialUiController.Instance != null)
            {
                TutorialUiController.Instance.OnTutorialCompletedEvent.AddListener(DisplayMainGoalOfTheMission);
            }
        }

        /// <summary>
        /// Mirrors Subscribe exactly, so no handler of this object stays attached to the singletons
        /// or scene objects after it is disabled.
        /// </summary>
        private void Unsubscribe()
        {
            if (CheckpointManager.Instance != null)
            {
                CheckpointManager.Instance.CheckpointPassed -= CheckpointPassed;
                CheckpointManager.Instance.CheckpointMissed -= CheckpointPassed;
            }

            if (playableArea != null) { playableArea.RespawnEvent -= PlayerRespawnEventHandler; }

            if (waterPlane != null) { waterPlane.WaterCrashEvent -= PlayerRespawnEventHandler; }

            if (TutorialUiController.Instance != null)
            {
                TutorialUiController.Instance.OnTutorialCompletedEvent.RemoveListener(DisplayMainGoalOfTheMission);
            }
        }

        #endregion
    }
}
