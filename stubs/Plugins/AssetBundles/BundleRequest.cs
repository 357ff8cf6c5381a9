// Stand-in for the AssetBundles library: one HTTP GET of a bundle or manifest from the content server, in the background.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace AssetBundles
{
    internal class BundleRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task task;

        public BundleRequest(string url)
        {
            Url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        Status = (int)response.StatusCode;
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            Bytes = body;
                        }
                        else
                        {
                            Error = Status + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Error = ex.Message;
                }
            });
        }

        public string Url { get; private set; }
        public bool IsDone { get { return task.IsCompleted; } }
        /// <summary>The HTTP status the server answered; 0 when no answer came.</summary>
        public int Status { get; private set; }
        public byte[] Bytes { get; private set; }
        public string Error { get; private set; }
    }
}
