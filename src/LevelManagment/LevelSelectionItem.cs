/*
 * Fills a level tile from level parameters and the player's profile, then starts that level when
 * it is confirmed. Init decides whether the tile is open, locked or coming soon and earned stars,
 * then switches the matching child objects on and off. HighlightAsNew is separate and reads the
 * state Init set, so it should follow Init. Clear drops the parameters and sprite so the tile can
 * be filled again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.LevelManagment
{
    public class LevelSelectionItem : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private PlayableLevelParameters levelParameters = null;
        [SerializeField] private int earnedStars = 0;

        [Header("View colors settings")]
        [SerializeField] private Color newLevelColor = Color.white;
        [SerializeField] private Color defaultLevelColor = Color.white;

        [Header("View opened level settings")]
        [SerializeField] private Image backgroundImage = null;
        [SerializeField] private Image levelImage = null;
        [SerializeField] private Image newIconImage = null;
        [SerializeField] private Text levelNameText = null;
        [SerializeField] private LevelEarnedStars levelEarnedStars = null;

        [Header("View blocked level settings")]
        [SerializeField] private GameObject imageFooterGameObject = null;
        [SerializeField] private GameObject levelLockedGameObject = null;
        [SerializeField] private GameObject levelComingSoonGameObject = null;
        [SerializeField] private Text requiredStarsText = null;

        [Header("Debug settings")]
        [SerializeField] private bool isOpen = false;

        /// <summary>
        /// Reads levelParameters, so it needs Init to have run and not be followed by Clear.
        /// </summary>
        public int ID => levelParameters.ID;
        public bool IsOpen => isOpen;
        /// <summary>
        /// A level counts as new when it is open and the profile shows no stars earned on it.
        /// </summary>
        public bool IsNew => isOpen && earnedStars == 0;

        /// <summary>
        /// Runs in the editor; if the locked object is set, an unset stars text is taken from its
        /// first Text child.
        /// </summary>
        private void OnValidate()
        {
            if (levelLockedGameObject == null)
            {
                Debug.LogErrorFormat("LevelLockedGameObject was not set on: {0}", name);
                return;
            }
            if (requiredStarsText == null)
            {
                requiredStarsText = levelLockedGameObject.GetComponentInChildren<Text>();
            }
        }

        public void Init(PlayableLevelParameters aLevelParameters)
        {
            levelParameters = aLevelParameters;
            levelImage.sprite = levelParameters.Icon;
            newIconImage.enabled = false;

            // Without a profile instance, isOpen and earnedStars keep their inspector values,
            // which the debug field allows.
            if (Singleton<PlayerProfile>.Instance != null)
            {
                if (levelParameters.StarsToOpen < 0) // Blocked forever in game (coming soon)
                {
                    isOpen = false;
                }
                else
                {
                    // With 12 total stars and 10 required, the level opens; with 9 it stays
                    // locked.
                    isOpen = Singleton<PlayerProfile>.Instance.TotalStars >= levelParameters.StarsToOpen;
                }
                earnedStars = Singleton<PlayerProfile>.Instance.GetEarnedStarsOnLevel(levelParameters.ID);
            }

            // A negative requirement always shows coming soon, whatever isOpen holds.
            if (levelParameters.StarsToOpen >= 0)
            {
                if (isOpen)
                {
                    ViewOpened();
                }
                else
                {
                    ViewClosed();
                }
            }
            else
            {
                ViewComingSoon();
            }
        }

        public void ConfrimSelectedScene()
        {
            // The parameters are stored before the scene loads so the playable scene can read the
            // chosen level.
            Singleton<GameState>.Instance.SetCurrentLevelParameters(levelParameters);
            Singleton<GameInstance>.Instance.LoadPlayableScene();
        }

        public void Clear()
        {
            levelParameters = null;
            if (levelImage != null)
            {
                levelImage.sprite = null;
            }
            levelEarnedStars?.DisableAll();
        }

        private void ViewClosed()
        {
            levelLockedGameObject.SetActive(true);
            levelComingSoonGameObject.SetActive(false);
            imageFooterGameObject.SetActive(false);
            newIconImage.enabled = isOpen && earnedStars == 0;

            // Pads to four digits, so 25 becomes "0025".
            requiredStarsText.text = string.Format("{0:0000}", levelParameters.StarsToOpen);
        }

        private void ViewOpened()
        {
            imageFooterGameObject.SetActive(true);
            levelComingSoonGameObject.SetActive(false);
            levelLockedGameObject.SetActive(false);
            if (levelNameText != null)
            {
                levelNameText.text = levelParameters.SceneName;
            }

            // Passes the earned count to the star display.
            levelEarnedStars?.Enable(earnedStars);
        }

        private void ViewComingSoon()
        {
            levelComingSoonGameObject.SetActive(true);
            levelLockedGameObject.SetActive(false);
            imageFooterGameObject.SetActive(false);
            newIconImage.enabled = false;
        }

        /// <summary>
        /// With 0 earned stars on an open level, the new icon shows and the background takes the
        /// new-level color; otherwise the default color.
        /// </summary>
        public void HighlightAsNew()
        {
            newIconImage.enabled = IsNew;
            if (IsNew) { backgroundImage.color = newLevelColor; }
            else { backgroundImage.color = defaultLevelColor; }
        }
    }
}
