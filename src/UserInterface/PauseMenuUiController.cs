/*
 * Shows or hides the pause menu, stopping the game process on show and resuming it on hide. The
 * button that opens the menu is visible only while the menu is closed. Awake calls HidePanel so
 * the menu starts closed and the game starts running.
 */
using UnityEngine;

namespace Dordevel.UserInterface
{
    public class PauseMenuUiController : MonoBehaviour
    {
        [SerializeField] private GameObject pauseMenuGameObject;
        [SerializeField] private GameObject showPauseMenuButtonGameObject;

        private void Awake()
        {
            HidePanel();
        }

        public void ShowPanel()
        {
            // Unlike HidePanel, this requires GameInstance.Instance to exist.
            GameInstance.Instance.StopGameProcess();
            pauseMenuGameObject?.SetActive(true);
            showPauseMenuButtonGameObject?.SetActive(false);
            transform.SetAsLastSibling();
        }

        public void HidePanel()
        {
            // Null-conditional because HidePanel also runs from Awake, where no GameInstance may
            // exist yet.
            GameInstance.Instance?.ResumeGameProcess();
            pauseMenuGameObject?.SetActive(false);
            showPauseMenuButtonGameObject?.SetActive(true);
            transform.SetAsLastSibling();
        }
    }
}
