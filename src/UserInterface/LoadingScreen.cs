/*
 * Singleton loading overlay that shows a background and moves a progress bar from 0 to 1 over two
 * seconds of elapsed time, independent of any loading work. Show restarts that animation, and Hide
 * hides the background and stops it. GameInstance_LevelLoadingIsDoneEvent simply calls Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        [Header("General settings")]
        [SerializeField] private GameObject backgroundImage;
        [SerializeField] private Slider progressBar;

        private Coroutine pseudoLoadingCoroutine;


        private void GameInstance_LevelLoadingIsDoneEvent()
        {
            Hide();
        }

        public void Show()
        {
            transform.SetAsLastSibling();

            if (backgroundImage != null)
            {
                backgroundImage.SetActive(true);
            }

            // Stops an earlier run so two coroutines never write the bar at once.
            if (pseudoLoadingCoroutine != null)
            {
                StopCoroutine(pseudoLoadingCoroutine);
            }

            pseudoLoadingCoroutine = StartCoroutine(PseudoLoadingCoroutine(2f));
        }

        public void Hide()
        {
            if (backgroundImage != null)
            {
                backgroundImage.SetActive(false);
            }

            if (pseudoLoadingCoroutine != null)
            {
                StopCoroutine(pseudoLoadingCoroutine);
            }
        }

        /// <summary>
        /// Each step adds the frame time and waits about that long. At 60 fps roughly 120 steps
        /// reach the full duration. The last value can pass 1, which a Slider clamps to its
        /// maximum.
        /// </summary>
        private IEnumerator PseudoLoadingCoroutine(float duration = 2f)
        {
            float timerValue = 0f;
            progressBar.value = 0f;
            while (timerValue < duration)
            {
                timerValue += Time.deltaTime;
                yield return new WaitForSeconds(Time.deltaTime);
                progressBar.value = timerValue / duration;
            }
        }
    }
}
