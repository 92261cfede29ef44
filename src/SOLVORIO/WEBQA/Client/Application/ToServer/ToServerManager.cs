using Newtonsoft.Json;
using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models.ToServer;
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    /// <summary>
    /// The websocket to the server. Every message either way is a RemoteControlDto in JSON, except the
    /// login, which sends the UserLoginDto. Events are raised on a worker thread.
    /// </summary>
    public class ToServerManager
    {
        public const string ConnectionClosed = "Connection_Closed";
        private static readonly TimeSpan LoginTimeout = TimeSpan.FromSeconds(10);
        private readonly ToServerClient _client;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private ClientWebSocket _socket;

        public ToServerManager(ToServerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// An Execute command: Content is an ExecuteCommandDto in JSON.
        /// </summary>
        public event EventHandler<RemoteControlDto> ReceivedQaCommandFromServer;

        public event EventHandler<RemoteControlDto> ReceivedMessageFromServer;

        /// <summary>
        /// A server error, or Content "Connection_Closed" once the socket is closed.
        /// </summary>
        public event EventHandler<RemoteControlDto> ReceivedErrorFromServer;

        public UserLoginDto UserLoginDto { get; set; }

        /// <summary>
        /// Opens a new socket (dropping an earlier one), sends the login and waits for the answer: true when
        /// the server answers with a Message. From then on the socket listens for the server's events.
        /// </summary>
        public async Task<bool> Login(UserLoginDto userLoginDto)
        {
            var socket = new ClientWebSocket();
            Interlocked.Exchange(ref _socket, socket)?.Abort();
            try
            {
                using (var timeout = new CancellationTokenSource(LoginTimeout))
                {
                    await socket.ConnectAsync(_client.SocketUri, timeout.Token).ConfigureAwait(false);
                    await Send(socket, JsonConvert.SerializeObject(userLoginDto), timeout.Token).ConfigureAwait(false);
                    var answer = await Receive(socket, timeout.Token).ConfigureAwait(false);
                    if (answer?.MessageType != MessageType.Message)
                    {
                        socket.Abort();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ToServerManager.Login", ex);
                socket.Abort();
                return false;
            }
            _ = Listen(socket);
            return true;
        }

        /// <summary>
        /// Sends a text message to the server; false (and logged) when there is no open socket.
        /// </summary>
        public async Task<bool> SendMessage(string message)
        {
            try
            {
                var json = JsonConvert.SerializeObject(new RemoteControlDto { MessageType = MessageType.Message, Content = message });
                await Send(_socket, json, CancellationToken.None).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ToServerManager.SendMessage", ex);
                return false;
            }
        }

        private async Task Listen(ClientWebSocket socket)
        {
            try
            {
                RemoteControlDto message;
                while ((message = await Receive(socket, CancellationToken.None).ConfigureAwait(false)) != null)
                {
                    var handler = message.MessageType == MessageType.Execute ? ReceivedQaCommandFromServer
                        : message.MessageType == MessageType.Error ? ReceivedErrorFromServer
                        : ReceivedMessageFromServer;
                    try
                    {
                        handler?.Invoke(this, message);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("ToServerManager handler", ex);
                    }
                }
                using (var timeout = new CancellationTokenSource(LoginTimeout))
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, timeout.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ToServerManager.Listen", ex);
            }
            // A socket dropped for a newer login is not reported.
            if (socket == _socket)
            {
                ReceivedErrorFromServer?.Invoke(this, new RemoteControlDto { MessageType = MessageType.Error, Content = ConnectionClosed });
            }
        }

        private async Task Send(ClientWebSocket socket, string text, CancellationToken token)
        {
            await _sendLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, token).ConfigureAwait(false);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        /// <summary>
        /// The next message, or null when the server closes the socket.
        /// </summary>
        private static async Task<RemoteControlDto> Receive(ClientWebSocket socket, CancellationToken token)
        {
            var buffer = new ArraySegment<byte>(new byte[4096]);
            using (var text = new MemoryStream())
            {
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        return null;
                    }
                    text.Write(buffer.Array, 0, result.Count);
                }
                while (!result.EndOfMessage);
                return JsonConvert.DeserializeObject<RemoteControlDto>(Encoding.UTF8.GetString(text.ToArray()));
            }
        }
    }
}
