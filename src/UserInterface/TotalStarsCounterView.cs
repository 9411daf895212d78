/*
 * Shows the player profile's total star count in this object's Text once at Start, padded to four
 * digits; for example, 37 shows "0037". The text is not refreshed afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface
{
    [RequireComponent(typeof(Text))]
    public class TotalStarsCounterView : MonoBehaviour
    {
        private Text targetText;

        private void Awake()
        {
            targetText = GetComponent<Text>();
        }

        void Start()
        {
            UpdateText();
        }

        private void UpdateText()
        {
            if (targetText != null)
            {
                targetText.text = string.Format("{0:0000}", Singleton<PlayerProfile>.Instance.TotalStars);
            }
        }

    }
}
