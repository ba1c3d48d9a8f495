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
        /// <summary>
        /// HttpClient's default timeout of 100 seconds applies here and is reported as "no answer
        /// in time". Unity's own default timeout is 0, meaning none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        private readonly string url;
        private readonly string method;
        private byte[] body;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        private UnityWebRequest(string url, string method)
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
                            failure = "the server answered " + code;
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
                    operation.Complete();
                });
            });
            return operation;
        }

        // Lets go of the request body and the received answer.
        public void Dispose()
        {
            // Unlike Unity's Dispose, this does not abort a request that is still in flight. Such
            // a request finishes and fills the handler again.
            body = null;
            downloadHandler.data = new byte[0];
        }

        private static string MapHost(string address)
        {
            var uri = new Uri(address);
            // Redirecting hosts through UNITY_WEB_HOSTS has no counterpart in Unity. A matched
            // host is always reached over plain http.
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
                return "the address is not valid";
            if (ex is TaskCanceledException)
                return "no answer in time";
            var socket = ex.InnerException as SocketException;
            if (socket != null && (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.TryAgain || socket.SocketErrorCode == SocketError.NoData))
                return "the host name is not known";
            return "no connection to the host";
        }
    }
}
