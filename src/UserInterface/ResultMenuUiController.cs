/*
 * Singleton end-of-level panel with two views. The success view plays star animations one after
 * another. The failure view logs the reason and stops the game process. mainPanel is hidden in
 * Awake, and HideAllPanels hides it and resumes the game process.
 */
using System.Collections;
using UnityEngine;
using Dordevel.PlayerScripts;

namespace Dordevel.UserInterface
{
    public class ResultMenuUiController : Singleton<ResultMenuUiController>
    {
        [SerializeField] private GameObject mainPanel;
        
        [Space]
        [SerializeField] private GameObject goodResultPanel;
        [SerializeField] private Animation[] starsAnimation;
        
        [Space]
        [SerializeField] private GameObject badResultPanel;

        private Coroutine enableStarsCoroutine;

        protected override void Awake()
        {
            // The base Awake runs first to set up the singleton.
            base.Awake();
            mainPanel?.SetActive(false);
        }

        public void ShowGoodResultPanel(int aStarsCount) 
        {
            transform.SetAsLastSibling();
            // Keeps the count within the star animations available; for example, 5 with 3
            // animations becomes 3, and -1 becomes 0, so indexing in the coroutine stays in range.
            aStarsCount = Mathf.Clamp(aStarsCount, 0, starsAnimation.Length);
            // Stops an earlier star sequence so repeated calls do not play stars in parallel.
            if (enableStarsCoroutine != null) { StopCoroutine(enableStarsCoroutine); }
            mainPanel?.SetActive(true);
            goodResultPanel?.SetActive(true);
            badResultPanel?.SetActive(false);
            enableStarsCoroutine = StartCoroutine(EnableStarsAnimations(aStarsCount));
        }

        public void ShowBadResultPanel(EGameoverReason aReasonId)
        {
            transform.SetAsLastSibling();
            mainPanel?.SetActive(true);
            goodResultPanel?.SetActive(false);
            badResultPanel?.SetActive(true);
            Debug.LogFormat("You lose, because: {0}", aReasonId);
            GameInstance.Instance.StopGameProcess();
        }

        public void HideAllPanels()
        {
            mainPanel?.SetActive(false);
            GameInstance.Instance.ResumeGameProcess();
        }

        /// <summary>
        /// Starts one star every aDelayTime seconds; with the default 0.5, three stars start at 0,
        /// 0.5 and 1.0 seconds.
        /// </summary>
        private IEnumerator EnableStarsAnimations(int aStarsCount, float aDelayTime = 0.5f)
        {
            for (int i = 0; i < aStarsCount; ++i)
            {
                starsAnimation[i].Play();
                yield return new WaitForSeconds(aDelayTime);
            }
        }
    }
}
