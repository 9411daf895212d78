/*
 * Collects every level-selection scroll view among its children in Awake. At Start, it asks the
 * first one that reports new levels to highlight its new level.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.LevelManagment;
using Dordevel.UserInterface.Helpers;

namespace Dordevel.UserInterface
{
    public class LevelSelectionManager : MonoBehaviour
    {
        [Header("Debug")]
        [SerializeField] private LevelSelectionScrollView[] scrollViews;

        private void Awake()
        {
            // Overwrites any inspector value; the field is serialized only for viewing.
            scrollViews = GetComponentsInChildren<LevelSelectionScrollView>();
        }

        private void Start()
        {
            HighlightNewLevel();            
        }

        /// <summary>
        /// Highlight previously unopened level
        /// </summary>
        private void HighlightNewLevel()
        {
            foreach (var scrollView in scrollViews)
            {
                if (scrollView.AvailableNewLevels)
                {
                    scrollView.HighlightNewLevel();
                    // Returning here means only one scroll view highlights, even when several have
                    // new levels.
                    return;
                }
            }
        }
    }
}
