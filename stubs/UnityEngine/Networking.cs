// Stand-in for the Unity engine's UnityWebRequest: a GET over http(s) through HttpClient, or a
// file:// read. The request completes while it is sent; the coroutine resumes on the next frame.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private readonly string url;

        private UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var uri = new Uri(url);
                downloadHandler.text = uri.IsFile
                    ? File.ReadAllText(uri.LocalPath)
                    : client.GetStringAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is System.Threading.Tasks.TaskCanceledException)
            {
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        public void Dispose() { }
    }
}
