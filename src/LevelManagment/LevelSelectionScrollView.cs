/*
 * Fills a scroll view with one pooled item for each level of a single section and keeps counts of
 * total and opened levels. On Awake it fetches the section's levels from the GameInstance level
 * database and calls Init. Init first returns earlier items to the ObjectPool through Clear, then
 * builds new items in ascending level ID order. The first open level that the PlayerProfile does
 * not mark as completed becomes the scroll target and sets AvailableNewLevels. HighlightNewLevel
 * works on the items Init built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Utility;

namespace Dordevel.LevelManagment
{
    [RequireComponent(typeof(ObjectPool))]
    [RequireComponent(typeof(ScrollRect))]

    public class LevelSelectionScrollView : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private ELevelSectionId sectionId = default;

        [SerializeField]
        private ObjectPool objectPool = default;
        [SerializeField]
        private RectTransform targetTransform = default;

        /// <summary>
        /// These values are serialized so they show in the inspector, but Init rebuilds them each
        /// time it runs.
        /// </summary>
        [Header("Debug info")]
        [SerializeField]
        private int openedLevelsCount = default;
        [SerializeField]
        private int totalLevelsCount = default;
        [SerializeField]
        private bool availableNewLevels = default;

        private ScrollRect scrollRect = default;

        private LevelManagerScriptableObject levelsManager = default;
        /// <summary>
        /// Holds the items built by the last Init, in ID order, so Clear can return them to the
        /// pool and HighlightNewLevel can search them.
        /// </summary>
        private List<LevelSelectionItem> levelSelectionItems = default;

        public int OpenedLevelsCount
        {
            get { return openedLevelsCount; }
        }
        public int TotalLevelsCount
        {
            get { return totalLevelsCount; }
        }

        public bool AvailableNewLevels
        {
            get { return availableNewLevels; }
        }

        /// <summary>
        /// The ScrollRect has to be cached before Init, because Init may scroll to the first new
        /// level.
        /// </summary>
        void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            levelsManager = Singleton<GameInstance>.Instance.LevelsManager;

            if (levelsManager != null)
            {
                Init(levelsManager.GetLevelParameters(sectionId));
            }
        }

        /// <summary>
        /// Runs in the editor and fills empty references from this GameObject. The target transform
        /// defaults to the ScrollRect's content, so pooled items are parented where the ScrollRect
        /// scrolls.
        /// </summary>
        void OnValidate()
        {
            if (objectPool == null)
            {
                objectPool = GetComponent<ObjectPool>();
            }

            if (targetTransform == null)
            {
                if (scrollRect == null)
                {
                    scrollRect = GetComponent<ScrollRect>();
                }

                targetTransform = scrollRect.content;
            }
        }

        /// <summary>
        /// Clear runs before the manager check, so a call with no level database still resets the
        /// counters and hides old items.
        /// </summary>
        public void Init(List<PlayableLevelParameters> levelsList)
        {
            Clear();

            if(levelsManager == null)
            {
                return;
            }

            LevelSelectionItem item = default;

            // Sorting by ID makes the list order, and which level counts as the first new one,
            // independent of serialized order. For example, IDs 3, 1, 2 are built as 1, 2, 3.
            foreach (var level in levelsList.OrderBy(x => x.ID))
            {
                totalLevelsCount++;

                GameObject newObj = objectPool.GetNewGameObject();
                newObj.SetActive(true);
                newObj.transform.SetParent(targetTransform);
                // Resets the local scale after reparenting, so a pooled object comes in at unit
                // scale whatever scale it had before.
                newObj.transform.localScale = Vector3.one;

                item = newObj.GetComponent<LevelSelectionItem>();

                if (item != null)
                {
                    item.Init(level);

                    if (item.IsOpen)
                    {
                        openedLevelsCount++;
                    }
                }

                // The availableNewLevels flag lets only the first qualifying level become the
                // scroll target. For example, if levels 1 and 2 are completed and levels 3 and 4
                // are open, only level 3 is chosen.
                if(availableNewLevels == false
                    && item.IsOpen
                    && Singleton<PlayerProfile>.Instance.LevelProgress.WasLevelCompleted(level.ID) == false)
                {
                    availableNewLevels = true;
                    scrollRect.SetItemAsActive(item.transform as RectTransform);
                }

                levelSelectionItems.Add(item);
            }
        }

        /// <summary>
        /// Creates the list on first use. Each earlier item is cleared and handed back to the pool
        /// before the list is emptied.
        /// </summary>
        void Clear()
        {
            if (levelSelectionItems == null)
            {
                levelSelectionItems = new List<LevelSelectionItem>();
            }

            openedLevelsCount = 0;
            totalLevelsCount = 0;
            availableNewLevels = false;

            foreach (var item in levelSelectionItems)
            {
                item.Clear();
                objectPool.HideGameObject(item.gameObject);
            }

            levelSelectionItems.Clear();
        }

        /// <summary>
        /// Highlights only the first item in ID order that reports IsNew, scrolls to it, and stops.
        /// If no item is new, nothing changes.
        /// </summary>
        public void HighlightNewLevel()
        {
            foreach(var item in levelSelectionItems)
            {
                if (item.IsNew == true)
                {
                    item.HighlightAsNew();
                    scrollRect.SetItemAsActive(item.transform as RectTransform);
                    return;
                }
            }
        }
    }
}
