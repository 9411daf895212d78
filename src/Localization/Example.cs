/*
 * A Unity component with one public method that reads Localizator's current language and calls the
 * matching setter.
 */
using UnityEngine;

namespace Dordevel.Localization
{
    public class Example : MonoBehaviour
    {
        /// <summary>
        /// Being public, parameterless and void, it can be assigned to a UnityEvent such as a
        /// button's click.
        /// </summary>
        public void ToggleLanguage()
        {
            if (Localizator.GetLanguage() == SystemLanguage.Russian)
                Localizator.LocalizatorSetEnglish();
            else
                Localizator.LocalizatorSetRussian();
        }
    }
}
