/*
 * Tutorial success condition met once a chosen cabin toggle, engine or chassis, is switched on.
 * Init resolves the toggle from AirplaneCabin. OnEnable makes it interactable, highlights its
 * parent, starts the animator and copies the toggle's sprites into the tutorial images. LateUpdate
 * then raises SuccessEvent on every frame while the toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UserInterface.Helpers;

namespace Dordevel.UserInterface.Tutorial
{
    public class TutorialSuccessConditionToggle: TutorialSuccessConditionBool
    {
        [Header("General settings")]
        [SerializeField] private ETutorialToggleTarget tutorialTarget;
        [SerializeField] private Toggle targetToggle;

        [Header("View settings")]
        [SerializeField] private RectTransform tutorialTransform;
        [SerializeField] private Animator animatorController;

        [Header("Images settings")]
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image isOnImage;
        [SerializeField] private Image isOffImage;

        /// <summary>
        /// Overrides the base event, so subscribers added through this type are the ones LateUpdate
        /// notifies.
        /// </summary>
        public override event ConditionEventHandler SuccessEvent;

        private enum ETutorialToggleTarget
        {
            EngineToggle,
            ChassisToggle
        }

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// In the editor it fills a missing Animator from this object; an assigned one is disabled
        /// so it stays off until OnEnable turns it on.
        /// </summary>
        private void OnValidate()
        {
            if (animatorController == null)
            {
                animatorController = GetComponent<Animator>();
            }
            else
            {
                animatorController.enabled = false;
            }
        }

        private void OnEnable()
        {
            // Runs before the parent lookup below because SetTargetEnabled calls Init when the
            // toggle is still unset.
            SetTargetEnabled(true);
            UpdateTutorialItems((RectTransform)targetToggle.transform.parent);

            if (animatorController != null)
            {
                animatorController.enabled = true;
            }

            UpdateView();
        }
        
        private void LateUpdate()
        {
            // Fires once per frame for as long as the toggle stays on, not just once.
            if (CheckConditions())
            {
                SuccessEvent?.Invoke(this);
            }
        }

        private void Init()
        {
            // Without a cabin instance the toggle assigned in the inspector is kept.
            if (AirplaneCabin.Instance != null)
            {
                switch (tutorialTarget)
                {
                    case ETutorialToggleTarget.EngineToggle:
                        targetToggle = AirplaneCabin.Instance.EngineToggle;
                        break;

                    case ETutorialToggleTarget.ChassisToggle:
                        targetToggle = AirplaneCabin.Instance.ChassisToggle;
                        break;

                    default:
                        break;
                }
            }    
        }

        protected override bool CheckConditions()
        {
            return targetToggle.isOn;
        }


        public override void SetTargetEnabled(bool isEnabled)
        {
            if (targetToggle == null)
            {
                Init();
            }

            // Throws if Init could not find a toggle and none was assigned.
            targetToggle.interactable = isEnabled;
        }

        protected override void UpdateView()
        {
            if (targetToggle == null)
            {
                return;
            }

            // Update Background
            var toggleGraphic = targetToggle.targetGraphic.GetComponent<Image>();
            if (backgroundImage != null && toggleGraphic != null)
            {
                backgroundImage.sprite = toggleGraphic.sprite;
            }

            // Update Toggle Images
            var activityController = targetToggle.GetComponent<ToggleObjectActivity>();

            // Without ToggleObjectActivity the background is still updated but the on/off images
            // are left as they are.
            if (activityController == null)
            {
                return;
            }

            isOnImage.sprite = activityController.IsOnImage.sprite;
            isOffImage.sprite = activityController.IsOffImage.sprite;
        }
    }
}
