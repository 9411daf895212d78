/*
 * Fades a full-screen image toward white while the player is outside the playable area and fades
 * it back out on return. Leaving the area starts a filling coroutine, each countdown update sets
 * the alpha to approach, and returning starts a clearing coroutine. Each start stops any running
 * coroutine first, so only one fade writes the alpha at a time. SetAlphaLevel clamps the alpha
 * onto mainImage and shows the second image only from an alpha of 0.9.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.InGameEnvironments;

namespace Dordevel.UserInterface
{
    public class WhiteScreenUiController : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Image mainImage;
        [SerializeField] private Image whiteScreenImage;

        private float targetAlpha;
        private bool arePlayerOutOfArea;
        private float currentAlphaValue;
        private PlayableArea playableArea;

        private void Awake()
        {
            playableArea = FindObjectOfType<PlayableArea>();
            // First sibling, so it draws behind the other UI siblings.
            transform.SetAsFirstSibling();
            SetAlphaLevel(0f);
        }

        private void OnEnable()
        {
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea += BeginFillingWhiteScreen;
                playableArea.PlayerReturnToArea += BeginClearingWhiteScreen;
                playableArea.CountdownUpdate += UpdateTargetAlpha;
            }
        }

        private void OnDisable()
        {
            if (playableArea != null)
            {
                playableArea.PlayerOutOfArea -= BeginFillingWhiteScreen;
                playableArea.PlayerReturnToArea -= BeginClearingWhiteScreen;
                playableArea.CountdownUpdate -= UpdateTargetAlpha;
            }
        }

        private void BeginFillingWhiteScreen(object aSender)
        {
            arePlayerOutOfArea = true;
            // Target starts at 0, so the screen stays clear until the first countdown update sets
            // a target.
            targetAlpha = 0f;
            StopAllCoroutines();
            StartCoroutine(FillingCoroutine());
        }

        private IEnumerator FillingCoroutine()
        {
            transform.SetAsFirstSibling();
            // Filling always starts from 0, not from the image's current alpha.
            currentAlphaValue = 0f;
            while (arePlayerOutOfArea)
            {
                SetAlphaLevel(currentAlphaValue);
                // Lerp with deltaTime covers that fraction of the remaining gap per step; for
                // example, alpha 0 toward target 0.5 at deltaTime 0.02 becomes 0.01. The loop ends
                // only when the flag is cleared on returning to the area.
                currentAlphaValue = Mathf.Lerp(currentAlphaValue, targetAlpha, Time.deltaTime);
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        private void UpdateTargetAlpha(object aSender, int aNewValue)
        {
            targetAlpha = (playableArea.SecondsToReturn - aNewValue) / playableArea.SecondsToReturn;
        }

        private void BeginClearingWhiteScreen(object aSender)
        {
            arePlayerOutOfArea = false;
            targetAlpha = 0f;
            StopAllCoroutines();
            StartCoroutine(ClearingCoroutine());
        }

        private IEnumerator ClearingCoroutine()
        {
            transform.SetAsFirstSibling();
            // Starts from the image's current alpha, so clearing continues from wherever filling
            // stopped.
            currentAlphaValue = mainImage.color.a;
            while (currentAlphaValue > 0f)
            {
                SetAlphaLevel(currentAlphaValue);
                // Each step removes a deltaTime fraction of the alpha; for example, 0.8 at
                // deltaTime 0.02 becomes 0.784.
                currentAlphaValue = Mathf.Lerp(currentAlphaValue, targetAlpha, Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        private void SetAlphaLevel(float aValue)
        {
            aValue = Mathf.Clamp(aValue, 0f, 1f);
            var tempColor = mainImage.color;
            tempColor.a = aValue;

            mainImage.color = tempColor;
            // The second image turns on from 0.9; for example, 0.95 shows it and 0.85 hides it.
            whiteScreenImage.gameObject.SetActive(aValue >= 0.9f);
        }
    }
}
