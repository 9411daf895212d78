/*
 * Watches a trigger volume around the play space. When the airplane exits, it sets the out-of-area
 * flag, raises PlayerOutOfArea and starts a countdown that ticks once per second. Re-entering
 * before the countdown ends stops it and raises PlayerReturnToArea. If it runs out, the current
 * settings choose between respawning the airplane near a checkpoint and failing the level. The
 * coroutine handle is the state that exit, re-entry and expiry share to cancel or clear each
 * other.
 */
using System.Collections;
using UnityEngine;
using Dordevel.PlayerScripts;
using Dordevel.UserInterface;

namespace Dordevel.InGameEnvironments
{
    public delegate void PlayableAreaAction(object aSender);

    public enum EOutOfPlayableArea
    {
        RespawnNearCheckpoint,
        Gameover
    }

    public class PlayableArea : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private float secondsToReturn = 5;

        [Header("Debug info:")]
        [SerializeField] private bool isPlayerOutOfArea;

        private Coroutine countdownCoroutine;

        public float SecondsToReturn => secondsToReturn;

        public event PlayableAreaAction PlayerOutOfArea;
        public event PlayableAreaAction PlayerReturnToArea;
        public event PlayableAreaAction RespawnEvent;
        public event PlayableAreaAction GameoverEvent;
        public event CountdownChangedAction CountdownUpdate;

        private void OnTriggerExit(Collider other)
        {
            if (other.GetComponentInParent<AirplanePawn>() == null)
            {
                return;
            }

            isPlayerOutOfArea = true;
            PlayerOutOfArea?.Invoke(this);

            // A repeated exit before re-entry, such as a second airplane collider leaving,
            // restarts the countdown from its full value instead of running two countdowns in
            // parallel.
            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
            }

            countdownCoroutine = StartCoroutine(CountdownCoroutine());
        }

        private void OnTriggerEnter(Collider other)
        {
            // A respawned airplane also enters here, which clears the out-of-area view.
            if (!isPlayerOutOfArea || other.GetComponentInParent<AirplanePawn>() == null)
            {
                return;
            }

            isPlayerOutOfArea = false;

            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
                countdownCoroutine = null;
            }

            PlayerReturnToArea?.Invoke(this);
        }

        private IEnumerator CountdownCoroutine()
        {
            // Ceiling turns a fractional limit into whole ticks: 5 gives 5, 4, 3, 2, 1 over five
            // seconds, and 4.2 also gives five ticks. A value of zero or less skips straight to
            // the outcome.
            for (var secondsLeft = Mathf.CeilToInt(secondsToReturn); secondsLeft > 0; secondsLeft--)
            {
                CountdownUpdate?.Invoke(this, secondsLeft);
                yield return new WaitForSeconds(1f);
            }

            // Cleared before the outcome, because the respawn can make the airplane re-enter, and
            // re-entry checks this handle.
            countdownCoroutine = null;

            switch (PlayerProfile.Instance.CurrentSettings.OutOfPlayableAreaHandler)
            {
                case EOutOfPlayableArea.RespawnNearCheckpoint:
                    CheckpointManager.Instance.RespawnAirplane();
                    RespawnEvent?.Invoke(this);
                    break;

                case EOutOfPlayableArea.Gameover:
                    GameoverEvent?.Invoke(this);
                    ResultMenuUiController.Instance.ShowBadResultPanel(EGameoverReason.OutOfArea);
                    AcceptAnalytics.Instance.LevelFinishedFailed(EGameoverReason.OutOfArea);
                    break;
            }
        }
    }
}
