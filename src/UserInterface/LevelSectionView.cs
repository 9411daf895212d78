/*
 * Writes a header once at Start with a localized label and the counts of opened and total levels,
 * read from the attached level selection. Without an attached selection, the text object is hidden
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.LevelManagment;

namespace Dordevel.UserInterface
{
    public class LevelSectionView : MonoBehaviour
    {
        [Header("General Settings")]
        [SerializeField] private LevelSelectionScrollView attachedLevelSelection;
        [SerializeField] private Text levelsCount;

        [Header("View Settings")]
        [SerializeField] private string txtOpenedLevelLocalizationId = "txtLevelSectionHeader_Opened";

        void Start()
        {
            if (attachedLevelSelection == null)
            {
                levelsCount.gameObject.SetActive(false);
                return;
            }

            var openedLevelsCount = attachedLevelSelection.OpenedLevelsCount;
            var totalLevelsCount = attachedLevelSelection.TotalLevelsCount;

            // The "00" format pads each count to two digits; for example, 3 opened of 12 gives the
            // label followed by "03 / 12".
            levelsCount.text = string.Format("{0} {1:00} / {2:00}", Localizator.localized(txtOpenedLevelLocalizationId), openedLevelsCount, totalLevelsCount);
        }
    }
}
