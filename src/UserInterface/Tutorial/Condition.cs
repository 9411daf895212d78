/*
 * Base for tutorial steps that report success through an event. Subclasses supply the condition
 * check, view refresh and target toggling. The shared helper positions and sizes this step's own
 * rect to cover a target control.
 */
using UnityEngine;

namespace Dordevel.UserInterface.Tutorial
{
    public delegate void ConditionEventHandler(object sender);

    public abstract class TutorialSuccessCondition : MonoBehaviour
    {
        public abstract event ConditionEventHandler SuccessEvent;

        public abstract void SetTargetEnabled(bool isEnabled);

        protected abstract bool CheckConditions();

        protected abstract void UpdateView();

        /// <summary>
        /// Places this condition's view over the tutorial's target control.
        /// </summary>
        protected void UpdateTutorialItems(RectTransform target)
        {
            // The cast throws if this component sits on an object without a RectTransform.
            var rectTransform = (RectTransform)transform;

            rectTransform.position = target.position;
            rectTransform.sizeDelta = target.sizeDelta;
        }
    }

    public abstract class TutorialSuccessConditionBool : TutorialSuccessCondition
    {
    }
}
