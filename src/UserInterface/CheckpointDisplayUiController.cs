/*
 * Shows a short animated message whenever the CheckpointManager reports a checkpoint as passed or
 * missed. While enabled, it subscribes to the manager's two events. Each handler fires an Animator
 * trigger, writes a "done / total" count followed by localized text, and moves this object to the
 * end of its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.InGameEnvironments;

namespace Dordevel.UserInterface
{
    [RequireComponent(typeof(Animator))]
    public class CheckpointDisplayUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private Text messageText = default;
        [SerializeField]
        private Animator animatorController = default;

        [Header("Message settings")]
        [SerializeField]
        private string goodMessageLocalizationId = "txtCheckpointPassedMessage";
        [SerializeField]
        private string badMessageLocalizationId = "txtCheckpointMissedMessage";

        /// <summary>
        /// These names must match trigger parameters in the assigned Animator controller.
        /// </summary>
        private const string goodMessageTriggerName = "tGoodMessage";
        private const string badMessageTriggerName = "tBadMessage";

        /// <summary>
        /// If no CheckpointManager instance exists when this object is enabled, no subscription is
        /// made, and messages appear only after a later re-enable.
        /// </summary>
        void OnEnable()
        {
            if (Singleton<CheckpointManager>.Instance != null)
            {
                Singleton<CheckpointManager>.Instance.CheckpointPassed += DisplayGoodMessage;
                Singleton<CheckpointManager>.Instance.CheckpointMissed += DisplayBadMessage;
            }
        }

        void OnDisable()
        {
            if (Singleton<CheckpointManager>.Instance != null)
            {
                Singleton<CheckpointManager>.Instance.CheckpointPassed -= DisplayGoodMessage;
                Singleton<CheckpointManager>.Instance.CheckpointMissed -= DisplayBadMessage;
            }
        }

        /// <summary>
        /// The text follows the pattern "done / total message". For example, 3 done out of 10 gives
        /// "3 / 10 " followed by the localized missed-checkpoint text. Making this the last sibling
        /// draws it on top of the other UI under the same parent.
        /// </summary>
        void DisplayBadMessage(object aSender)
        {
            animatorController?.SetTrigger(badMessageTriggerName);
            messageText.text = string.Format("{0} / {1} {2}", Singleton<CheckpointManager>.Instance.TotalPointsDone, Singleton<CheckpointManager>.Instance.TotalPointsCount, Localizator.localized(badMessageLocalizationId));
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Matches DisplayBadMessage except for the trigger name and the localization key.
        /// </summary>
        void DisplayGoodMessage(object aSender)
        {
            animatorController?.SetTrigger(goodMessageTriggerName);
            messageText.text = string.Format("{0} / {1} {2}", Singleton<CheckpointManager>.Instance.TotalPointsDone, Singleton<CheckpointManager>.Instance.TotalPointsCount, Localizator.localized(goodMessageLocalizationId));
            transform.SetAsLastSibling();
        }
    }
}
