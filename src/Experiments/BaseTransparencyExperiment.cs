/*
 * Base for components that switch a set of UI images between two alpha levels. Each subclass fills
 * allImages, decides in CheckExperimentConditions whether the view counts as enabled, and passes
 * that to UpdateViewTransparency.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.Experiments
{
    public abstract class BaseTransparencyExperiment : MonoBehaviour
    {
        [SerializeField] protected float minAlphaValue = 0.4f;
        [SerializeField] protected float maxAlphaValue = 1.0f;
        [Header("General Settings")] 
        [SerializeField] protected float currentAlphaValue;
        
        [Header("Debug")] 
        [SerializeField] protected Image[] allImages;

        protected abstract void CheckExperimentConditions();

        protected virtual void UpdateViewTransparency(bool isEnabled)
        {
            foreach (var image in allImages)
            {
                var imageColor = image.color;

                currentAlphaValue = isEnabled ? maxAlphaValue : minAlphaValue;
                
                // Color is a struct, so the copy is edited and then assigned back to make the
                // change reach the Image.
                imageColor.a = currentAlphaValue;
                image.color = imageColor;
            }
        }
    }
}
