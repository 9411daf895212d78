/*
 * Shows a localized out-of-area warning with a countdown, driven by PlayableArea events. Leaving
 * the area shows an empty message. Each countdown update fills in the remaining number and fires
 * the animator's "tPlay" trigger. Returning to the area or a game over hides the message. Handlers
 * are attached in OnEnable and removed in OnDisable, using the area found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.InGameEnvironments;

namespace Dordevel.UserInterface
{
    [RequireComponent(typeof(Animator))]
    public class GameoverCountdownUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Animator animatorController;
        [SerializeField] private Text messageText;

        [Header("Localization")]
        [SerializeField] private string messageId = "txtOutOfAreaWarningMessage";


        private PlayableArea playableArea;

        private void Awake()
        {
            playableArea = FindObjectOfType<PlayableArea>();
            // messageText is used here without a null check, so it must be assigned; the message
            // stays hidden until the player first leaves the area.
            messageText.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea += ShowMessage;
                playableArea.CountdownUpdate += UpdateMessageText;
                playableArea.PlayerReturnToArea += HideMessage;
                // A game over hides the warning too, so it does not stay on screen after the
                // countdown ends.
                playableArea.GameoverEvent += HideMessage;
            }
        }

        private void OnDisable()
        {
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea -= ShowMessage;
                playableArea.CountdownUpdate -= UpdateMessageText;
                playableArea.PlayerReturnToArea -= HideMessage;
                playableArea.GameoverEvent -= HideMessage;
            }
        }

        private void UpdateMessageText(object aSender, int aNewValue)
        {
            if (messageText == null)
            {
                return;
            }

            messageText.text = string.Format(Localizator.localized(messageId), aNewValue);
            animatorController?.SetTrigger("tPlay");
            // Moved to the end of its siblings on each update so it draws above them.
            transform.SetAsLastSibling();
        }

        private void HideMessage(object aSender)
        {
            if (messageText == null) { return; }

            messageText.text = string.Empty;
            messageText.gameObject.SetActive(false);
        }

        private void ShowMessage(object aSender)
        {
            if (messageText == null) { return; }

            messageText.gameObject.SetActive(true);
            // Cleared so no countdown text from an earlier exit is shown before the first update
            // arrives.
            messageText.text = string.Empty;
            transform.SetAsLastSibling();
        }
    }
}
