/*
 * Fetches the experiment configurations from the URL in its serialized field. RequstResult holds
 * the response body, or empty text when the request fails.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Dordevel
{
    [Serializable]
    public class ExperimentParametersContainer
    {
        public string ExperimentName;
        public GameSettings CustomGameSettings;
    }

    public class ExperimentNetworkManager : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private string url;

        public string RequstResult { get; private set; }

        public void BeginLoading(Action onDone)
        {
            StartCoroutine(LoadingRoutine(onDone));
        }

        private IEnumerator LoadingRoutine(Action onDone)
        {
            using (var request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                RequstResult = string.IsNullOrEmpty(request.error) ? request.downloadHandler.text : string.Empty;
            }

            onDone?.Invoke();
        }
    }
}
