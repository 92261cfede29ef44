using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.Settings;
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ConnectToServer
{
    /// <summary>
    /// The server address (stored, by default this machine) and the shared client that uses it.
    /// </summary>
    public class ConnectToServerService : IConnectToServerService
    {
        private const int DefaultPort = 5000;
        private static readonly TimeSpan TestTimeout = TimeSpan.FromSeconds(5);
        private readonly WEBQADAL _store;
        private readonly ToServerClient _client;

        public ConnectToServerService(WEBQADAL coreService)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
            ToServerSettingsModel = _store.Get<ToServerSettings>() ?? new ToServerSettings { IPAddress = "127.0.0.1", Port = DefaultPort };
            _client = new ToServerClient(ToServerSettingsModel.IPAddress, ToServerSettingsModel.Port);
        }

        public ToServerSettings ToServerSettingsModel { get; }

        /// <summary>
        /// Stores the settings and points the shared client at the new address.
        /// </summary>
        public void Apply()
        {
            _store.Set(ToServerSettingsModel);
            _client.Retarget(ToServerSettingsModel.IPAddress, ToServerSettingsModel.Port);
        }

        public ToServerClient GetToServerInstance()
        {
            return _client;
        }

        /// <summary>
        /// Succeed when the server's websocket accepts a connection (closed again at once) within a few seconds.
        /// </summary>
        public async Task<Models.Status> TestConnect()
        {
            try
            {
                using (var timeout = new CancellationTokenSource(TestTimeout))
                using (var socket = new ClientWebSocket())
                {
                    await socket.ConnectAsync(_client.SocketUri, timeout.Token).ConfigureAwait(false);
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, timeout.Token).ConfigureAwait(false);
                    return Models.Status.Succeed;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("TestConnect", ex);
                return Models.Status.Failed;
            }
        }
    }
}
