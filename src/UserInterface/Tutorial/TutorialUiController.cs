/*
 * Shows tutorial pages one at a time in array order. Each page reports completion through its
 * TutorialDone event; the controller then hides that page, opens the first page not yet done and
 * logs analytics. When no page remains, it raises OnTutorialCompletedEvent, whose listener marks
 * the tutorial done. Page events are subscribed only while this object is enabled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialUiController: Singleton<TutorialUiController>
    {
        [Header("General settings")]
        [SerializeField] private bool beginTutorialOnAwake;

        [SerializeField] private bool tutorialIsDone;

        public bool TutorialIsDone => tutorialIsDone;

        [Header("Debug info: ")]
        [SerializeField] private TutorialUiPage currentTutorialPage;
        public TutorialUiPage CurrentTutorialPage => currentTutorialPage;
        [SerializeField] private TutorialUiPage[] tutorialPages;


        public UnityEvent OnTutorialCompletedEvent;

        protected override void Awake()
        {
            // All pages start hidden so only the page chosen next is visible.
            HideAllPages();

            if (beginTutorialOnAwake)
            {
                ShowNextTutorialPage();
            }
        }

        private void OnEnable()
        {
            Subscribe();

            // Moving to the last sibling draws this UI on top of its siblings.
            transform.SetAsLastSibling();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }


        public TutorialUiPage GetNextTutorialPage()
        {
            // Returns null once every page reports IsDone.
            return tutorialPages.FirstOrDefault(x => !x.IsDone);
        }

        public void ShowNextTutorialPage()
        {
            currentTutorialPage = GetNextTutorialPage();

            // With no page left, nothing is shown and the completion event is not raised here;
            // only TutorialPageDone raises it.
            if (currentTutorialPage != null)
            {
                currentTutorialPage.gameObject.SetActive(true);
                
                Singleton<AcceptAnalytics>.Instance?.TutorialPageOpened(name, currentTutorialPage.name);
            }
            
            transform.SetAsLastSibling();
        }

        public void HideAllPages()
        {
            foreach (var tutorialPage in tutorialPages)
            {
                tutorialPage.gameObject.SetActive(false);
            }
        }

        private void Subscribe()
        {
            foreach (var tutorialPage in tutorialPages)
            {
                if (tutorialPage != null)
                {
                    tutorialPage.TutorialDone += TutorialPageDone;
                }
            }

            // Completion is handled through this listener, so invoking OnTutorialCompletedEvent
            // sets tutorialIsDone.
            OnTutorialCompletedEvent.AddListener(TutorialCompleted);
        }

        private void Unsubscribe()
        {
            foreach (var tutorialPage in tutorialPages)
            {
                if (tutorialPage != null)
                {
                    tutorialPage.TutorialDone -= TutorialPageDone;
                }
            }

            OnTutorialCompletedEvent.RemoveListener(TutorialCompleted);
        }
        
        private void TutorialPageDone(object sender)
        {
            // The sender is the page that finished; pages pass themselves.
            var tutorialTarget = (MonoBehaviour)sender;
            
            if (tutorialTarget != null)
            {
                // Deactivating the page runs its OnDisable, which removes its event handlers and
                // sets the condition target's interactable from isDone.
                tutorialTarget.gameObject.SetActive(false);
                
                Singleton<AcceptAnalytics>.Instance?.TutorialPageCompleted(name, tutorialTarget.name);
            }
            
            ShowNextTutorialPage();

            if (currentTutorialPage != null)
            {
                // A further page means the tutorial is not complete, even if it was marked
                // complete earlier.
                tutorialIsDone = false;

                currentTutorialPage.enabled = true;
            }
            else
            {
                // Reached only when every page is done; the listener added in Subscribe then marks
                // completion and logs it.
                OnTutorialCompletedEvent?.Invoke();
            }
        }

        private void TutorialCompleted()
        {
            tutorialIsDone = true;
            
            Singleton<AcceptAnalytics>.Instance?.TutorialCompleted(name);
        }
    }
}
