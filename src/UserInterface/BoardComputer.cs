/*
 * Shows a message in a UI Text and can clear it again after a set number of seconds, using a
 * coroutine. DisplayText sets the text and either starts a fresh countdown or, for a zero
 * duration, keeps the message until the next call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    public class BoardComputer : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private Text displayText = default;

        [Header("Display settings")]
        [Tooltip("In seconds, 0 == \"infinity\"")]
        [SerializeField]
        private int displayTextDuration = 10;

        private Coroutine countdownRoutine = default;

        void OnValidate()
        {
            if(displayText == null)
            {
                displayText = GetComponentInChildren<Text>();
            }
        }

        /// <summary>
        /// Negative durations are clamped to 0, which means the message stays. For example, after
        /// DisplayText("A", 5) and then DisplayText("B", 3) two seconds later, the first countdown
        /// is stopped and "B" is cleared three seconds after it appeared. With a zero duration, any
        /// running countdown is stopped, so an earlier timer cannot erase the new text.
        /// </summary>
        public void DisplayText(string newText, int aDuration = 10)
        {
            aDuration = Mathf.Clamp(aDuration, 0, int.MaxValue);

            if (displayText == null)
            {
                return;
            }

            this.displayTextDuration = aDuration;
            displayText.text = newText;

            if (this.displayTextDuration > 0)
            {
                BeginCountdown();
            }
            else if (countdownRoutine != null)
            {
                StopCoroutine(countdownRoutine);
            }
        }

        void BeginCountdown()
        {
            if (countdownRoutine != null)
            {
                StopCoroutine(countdownRoutine);
            }

            countdownRoutine = StartCoroutine(CountdownDisplayTextRoutine());
        }

        /// <summary>
        /// The delay is read from the field when the coroutine starts, so DisplayText must store
        /// the duration before starting the countdown.
        /// </summary>
        IEnumerator CountdownDisplayTextRoutine()
        {
            yield return new WaitForSeconds(displayTextDuration);

            if(displayText != null)
            {
                displayText.text = string.Empty;
            }
        }
    }
}
