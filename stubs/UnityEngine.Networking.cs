// Stand-in for Unity's web requests (UnityEngine.Networking): a real HTTP GET through HttpClient,
// whose operation is done once the whole body is in.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        public DownloadHandler downloadHandler { get; set; }
        /// <summary>From 0 to 1 as the bytes of the body arrive.</summary>
        public float downloadProgress { get; private set; }
        public bool isDone => operation != null && operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            Task.Run(Receive);
            return operation;
        }

        async Task Receive()
        {
            try
            {
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                    long? total = response.Content.Headers.ContentLength;
                    var body = new MemoryStream();
                    var buffer = new byte[65536];
                    for (int read; (read = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0;)
                    {
                        body.Write(buffer, 0, read);
                        if (total > 0) downloadProgress = (float)body.Length / total.Value;
                    }
                    downloadProgress = 1;
                    if (downloadHandler != null) downloadHandler.data = body.ToArray();
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.GetBaseException().Message;
            }
            // Unlike Unity, which completes operations on the main thread, this sets isDone from a
            // worker thread.
            operation.isDone = true;
        }

        public void Abort() => cancel.Cancel();
        /// <summary>
        /// Dispose only cancels the transfer, whereas Unity's Dispose also frees the request's
        /// resources.
        /// </summary>
        public void Dispose() => Abort();
    }
}
