// Stand-in for the Unity engine: WWW and WWWForm (an HTTP request on a background task), UnityException, ISerializationCallbackReceiver, and the namespaces the files import.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body;
        public string url { get; private set; }
        public string error { get; private set; }
        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r;
                    if (postData == null) r = await client.GetAsync(url);
                    else
                    {
                        var content = new ByteArrayContent(postData);
                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        r = await client.PostAsync(url, content);
                    }
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception ex) { error = ex.Message; body = new byte[0]; }
            });
        }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return isDone ? body : null; } }
        public string text { get { return isDone && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; } }
        public Texture2D texture { get { var t = new Texture2D(); t.LoadImage(bytes); t.name = url; return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Stand-in namespace that the files import; there are no scenes.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.Networking
{
    /// <summary>Stand-in namespace that the files import; WWW does the requests.</summary>
    public static class UnityWebRequest { }
}
