using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ConnectToServer
{
    /// <summary>
    /// The one link to the WEBQA server that the connect service re-targets and the ToServer managers
    /// share: the server's HTTP and websocket addresses and its JSON calls.
    /// </summary>
    public class ToServerClient
    {
        private readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public ToServerClient(string host, int port)
        {
            Retarget(host, port);
        }

        public Uri HttpUri { get; private set; }

        public Uri SocketUri { get; private set; }

        /// <param name="host">The server's address; surrounding spaces, as a pasted address may carry, are left out.</param>
        public void Retarget(string host, int port)
        {
            host = host?.Trim();
            HttpUri = new UriBuilder(Uri.UriSchemeHttp, host, port).Uri;
            SocketUri = new UriBuilder("ws", host, port, "ws").Uri;
        }

        public Task<JToken> PostAsync(string path, object body)
        {
            return SendAsync(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
        }

        public Task<JToken> GetAsync(string path)
        {
            return SendAsync(HttpMethod.Get, path, null);
        }

        /// <summary>
        /// One JSON call. An unreachable server and an error status both throw WebException.
        /// </summary>
        private async Task<JToken> SendAsync(HttpMethod method, string path, string json)
        {
            using (var request = new HttpRequestMessage(method, new Uri(HttpUri, path)))
            {
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }
                HttpResponseMessage response;
                try
                {
                    response = await _http.SendAsync(request).ConfigureAwait(false);
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    throw new WebException($"{method} {request.RequestUri} failed: {ex.Message}", ex, WebExceptionStatus.ConnectFailure, null);
                }
                using (response)
                {
                    var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new WebException($"{method} {request.RequestUri} answered {(int)response.StatusCode} {response.ReasonPhrase}", WebExceptionStatus.ProtocolError);
                    }
                    return JToken.Parse(text);
                }
            }
        }
    }
}
