/*
 * Runs one tutorial step. On enable it wires itself to an optional success condition, unlocks the
 * condition's target, resets isDone, shows its localized text on the board computer and raises
 * OnPageOpened. The page finishes when the condition succeeds or, if no condition is set, on any
 * tap or left click. Either way isDone becomes true and TutorialDone is raised; the controller
 * listens to TutorialDone.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialUiPage: MonoBehaviour
    {
        [Header("Success conditions")]
        [SerializeField] private bool anyClickToSuccess;
        [SerializeField] private TutorialSuccessCondition successCondition;

        [SerializeField] private string tutorialTextId;

        public string LocalizedTutorialText => Localizator.localized(tutorialTextId);

        [Header("Debug info:")] 
        [SerializeField] private bool isDone;

        public bool IsDone => isDone;

        public event TutorialActionEventHandler TutorialDone;

        [Header("Events")] 
        public UnityEvent OnPageOpened;
        public UnityEvent OnPageClosed;

        private void Awake()
        {
            // Derived from whether a condition exists, overriding any value set in the inspector.
            anyClickToSuccess = successCondition == null;
        }

        private void OnEnable()
        {
            // The page listens to its own event, so raising TutorialDone also marks it done and
            // raises OnPageClosed.
            TutorialDone += TutorialDoneEventHandler;
            if (successCondition != null)
            {
                successCondition.SuccessEvent += SuccessConditionMetEventHandler;
                successCondition.SetTargetEnabled(true);
            }

            // Reset on each enable so a page can be shown again as not done.
            isDone = false;

            if (AirplaneCabin.Instance != null && AirplaneCabin.Instance.BoardComputer != null)
            {
                AirplaneCabin.Instance.BoardComputer.DisplayText(LocalizedTutorialText, 10);
            }
            
            OnPageOpened?.Invoke();
        }

        private void OnDisable()
        {
            TutorialDone -= TutorialDoneEventHandler;
            if (successCondition != null)
            {
                successCondition.SuccessEvent -= SuccessConditionMetEventHandler;
                // On leaving, the target stays interactable only if the page was completed;
                // otherwise it is locked again.
                successCondition.SetTargetEnabled(isDone);
            }
        }

        private void OnValidate()
        {
            if (successCondition == null)
            {
                successCondition = GetComponent<TutorialSuccessCondition>();
            }
        }

        private void Update()
        {
            if (anyClickToSuccess)
            {
                // A new touch or a left mouse press both count, checked once per frame.
                if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
                {
                    isDone = true;
                    TutorialDone?.Invoke(this);
                }
            }
        }

        private void TutorialDoneEventHandler(object sender)
        {
            isDone = true;
            
            OnPageClosed?.Invoke();
        }

        private void SuccessConditionMetEventHandler(object sender)
        {
            // isDone is set before the event so the controller's GetNextTutorialPage skips this
            // page.
            isDone = true;
            TutorialDone?.Invoke(this);
        }
    }
}
