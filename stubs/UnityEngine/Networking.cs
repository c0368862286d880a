// Stand-in for the Unity engine's web requests: real HTTP through HttpClient on a background task.
// The setting GAME_HTTP_BASE (e.g. http://127.0.0.1:8080) replaces scheme and host of every request.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }

        internal bool Check(byte[] certificateData) { return ValidateCertificate(certificateData); }
    }

    public class DownloadHandler
    {
        /// <summary>
        /// A body written here is dropped, since this stub gives no data or text to read it back,
        /// unlike Unity's DownloadHandler.
        /// </summary>
        internal virtual Stream Open() { return new MemoryStream(); }
    }

    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;

        public DownloadHandlerFile(string path) { this.path = path; }

        internal override Stream Open() { return File.Create(path); }
    }

    public class UnityWebRequest
    {
        private readonly string url;
        private readonly string method;
        private long received;

        public CertificateHandler certificateHandler;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public bool isDone { get; private set; }
        public ulong downloadedBytes { get { return (ulong)System.Threading.Interlocked.Read(ref received); } }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        internal static string Rebase(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("GAME_HTTP_BASE");
            if (string.IsNullOrEmpty(baseUrl)) return url;
            var uri = new Uri(url);
            return baseUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        /// <summary>
        /// Returns the request itself, not Unity's UnityWebRequestAsyncOperation; callers see
        /// completion only by polling isDone, which the background task sets.
        /// </summary>
        public object SendWebRequest()
        {
            Task.Run(Send);
            return this;
        }

        private async Task Send()
        {
            var handler = new HttpClientHandler();
            if (certificateHandler != null)
            {
                handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => certificateHandler.Check(certificate.RawData);
            }
            try
            {
                using (var client = new HttpClient(handler))
                using (HttpResponseMessage response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), Rebase(url)), HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    using (Stream body = await response.Content.ReadAsStreamAsync())
                    using (Stream target = (downloadHandler ?? new DownloadHandler()).Open())
                    {
                        var buffer = new byte[8192];
                        int read;
                        while ((read = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            System.Threading.Interlocked.Add(ref received, read);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                isDone = true;
            }
        }
    }
}
