// Stand-in for Unity's web requests: a real HTTP request, sent when the coroutine asks for it; the
// coroutine goes on at the next frame with the reply in.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        internal HttpRequestMessage request;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError;
        public bool isHttpError;
        public string error;

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(form.fields) } };
        }

        public UnityWebRequest SendWebRequest()
        {
            try
            {
                // Blocks until the reply is in; Unity returns an operation that finishes over
                // later frames.
                using (HttpResponseMessage response = client.Send(request))
                {
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                    isHttpError = (int)response.StatusCode >= 400;
                    if (isHttpError)
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return this;
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Gives a blank texture each time, not one decoded from the downloaded bytes as in Unity.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(); } }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Get, uri), downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
