// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through HttpClient, finished on the main thread; $UNITY_WEB_HOSTS redirects named hosts.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        private byte[] body;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { body = formData.data };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                long code = 0;
                byte[] received = new byte[0];
                string failure = null;
                bool networkFailure = false;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(method), MapHost(url));
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (var response = await client.SendAsync(message))
                    {
                        code = (long)response.StatusCode;
                        received = await response.Content.ReadAsByteArrayAsync();
                        if (code >= 400)
                            failure = $"HTTP/1.1 {code} {response.ReasonPhrase}";
                    }
                }
                catch (Exception ex)
                {
                    networkFailure = true;
                    failure = DescribeFailure(ex);
                }
                Engine.Post(() =>
                {
                    responseCode = code;
                    downloadHandler.data = received;
                    isNetworkError = networkFailure;
                    isHttpError = !networkFailure && code >= 400;
                    error = failure;
                    isDone = true;
                    operation.Complete();
                });
            });
            return operation;
        }

        public void Dispose()
        {
        }

        private static string MapHost(string address)
        {
            var uri = new Uri(address);
            string hosts = Environment.GetEnvironmentVariable("UNITY_WEB_HOSTS") ?? "";
            foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=', 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + pair[1].Trim() + uri.PathAndQuery;
            }
            return address;
        }

        private static string DescribeFailure(Exception ex)
        {
            if (ex is UriFormatException)
                return "Malformed URL";
            if (ex is TaskCanceledException)
                return "Request timeout";
            var socket = ex.InnerException as SocketException;
            if (socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.TryAgain || socket.SocketErrorCode == SocketError.NoData))
                return "Cannot resolve destination host";
            return "Cannot connect to destination host";
        }
    }
}
