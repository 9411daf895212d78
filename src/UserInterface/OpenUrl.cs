/*
 * Opens the configured URL with Application.OpenURL when ConfirmAndOpenUrl is called. If the URL
 * is null or empty, it logs an error with this object's name instead.
 */
using UnityEngine;

namespace Dordevel.UserInterface
{
    public class OpenUrl : MonoBehaviour
    {
        [SerializeField]
        private string targetUrl = string.Empty;

        public void ConfirmAndOpenUrl()
        {
            if (string.IsNullOrEmpty(targetUrl))
            {
                Debug.LogErrorFormat("TargetUrl is null in: {0}", name);
                return;
            }

            Application.OpenURL(targetUrl);
        }
    }
}
