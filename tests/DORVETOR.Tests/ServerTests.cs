/*
 * Tests the client's server link against a server process started once per test class
 * (IClassFixture) on a free loopback port. Connect builds the connection settings service and the
 * ToServerAppService the way the program does, then points them at that port and applies the
 * settings. The tests log in, create users, monitors, records and schedule tasks, receive pushed
 * commands and messages, see the socket being closed, and fail on an unused port. Next and Within
 * turn a single event into a task and put a time limit on waiting for it. The server is reached
 * over HTTP by Post for commands and is killed in Dispose.
 */
using Newtonsoft.Json;
using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using SOLVORIO.WEBQA.Client.Application.ToServer;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.ToServer;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace DORVETOR.Tests
{
    using Record = SOLVORIO.WEBQA.Client.Models.History.Record;
    using ScheduleTask = SOLVORIO.WEBQA.Client.Models.ScheduleTask;

    /// <summary>
    /// The server link against the stand-in server, started once for these tests on a free loopback port.
    /// </summary>
    public class ServerTests : IClassFixture<ServerTests.WebqaServer>
    {
        /// <summary>
        /// This one limit is used both for the HTTP client timeout and for how long Within waits
        /// for an event.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private readonly WebqaServer _server;

        public ServerTests(WebqaServer server)
        {
            _server = server;
        }

        [Fact]
        public async Task ConnectSequenceGivesServerIds()
        {
            var store = new WEBQADAL(Path.GetTempFileName());
            var (connect, toServer) = Connect(store, _server.Port);
            var user = new User { Name = "Ann", Organization = "Radiology", EmailAddress = "ann@example.org" };
            var monitor = new Monitor { Name = "MX1", Sn = "SN-CONNECT" };

            // The order matters: the account login provides the organisation unit id that the
            // monitor creation needs, and CreateOrEdit fills in user.Id, which is also passed to
            // it.
            Assert.True(await toServer.UserAccountManager.Login());
            Assert.NotNull(toServer.UserAccountManager.CurrentOrganizationUnitId);
            Assert.Equal(Status.Succeed, await connect.TestConnect());
            Assert.True(await toServer.ToServerManager.Login(LoginOf(user, monitor)));
            Assert.True(await toServer.UserAccountManager.CreateOrEdit(user));
            await toServer.MonitorInformationManager.CreatOrEdit(toServer.UserAccountManager.CurrentOrganizationUnitId, user.Id, monitor);

            Assert.NotNull(user.Id);
            Assert.NotNull(monitor.Id);
            Assert.NotEqual(user.Id, monitor.Id);
            // An upsert keeps the server's Id; the address was stored by Apply.
            var userId = user.Id;
            // Editing the same user again must keep the id the server gave the first time.
            Assert.True(await toServer.UserAccountManager.CreateOrEdit(user));
            Assert.Equal(userId, user.Id);
            // A new service built on the same store reads back the port that Apply saved.
            Assert.Equal(_server.Port, new ConnectToServerService(store).ToServerSettingsModel.Port);
        }

        [Fact]
        public async Task RecordAndScheduleTaskReachTheServer()
        {
            var (_, toServer) = Connect(new WEBQADAL(Path.GetTempFileName()), _server.Port);
            var user = new User { Name = "Bob", Organization = "Cardiology" };
            var monitor = new Monitor { Name = "MX2", Sn = "SN-RECORD" };
            Assert.True(await toServer.UserAccountManager.Login());
            await toServer.UserAccountManager.CreateOrEdit(user);
            await toServer.MonitorInformationManager.CreatOrEdit(toServer.UserAccountManager.CurrentOrganizationUnitId, user.Id, monitor);
            var record = new Record { Name = "MX2", Sn = "SN-RECORD", DoAcitonTime = DateTime.Now, ActionType = "CheckGsdf", IsPassed = "Passed", Detail = "{}" };
            // All tests in the class share one server, so a Guid in the name lets Single find this
            // task among tasks created by other tests.
            var task = new ScheduleTask { Name = "0_CheckGsdf_EveryWeek_" + Guid.NewGuid(), ScheduleType = ScheduleType.CheckGsdf, Frequency = ScheduleFrequencyEnum.EveryWeek, StartTime = "2030-01-02 08:30:00" };

            Assert.NotNull(await toServer.QaHistoryManager.Create(user.Id, monitor.Id, null, record));
            await toServer.ScheduleTaskManager.Create(monitor.Id, task);

            var stored = (await toServer.ScheduleTaskManager.GetAll()).Single(t => t.Name == task.Name);
            Assert.Equal(ScheduleType.CheckGsdf, stored.ScheduleType);
            Assert.Equal(ScheduleFrequencyEnum.EveryWeek, stored.Frequency);
            Assert.Equal(task.StartTime, stored.StartTime);
        }

        [Fact]
        public async Task ServerCommandsAndMessagesArrive()
        {
            var (_, first) = Connect(new WEBQADAL(Path.GetTempFileName()), _server.Port);
            var (_, second) = Connect(new WEBQADAL(Path.GetTempFileName()), _server.Port);
            // The subscriptions are made before login so that no pushed event can arrive before
            // the handler is attached.
            var command = Next(h => first.ToServerManager.ReceivedQaCommandFromServer += h);
            var message = Next(h => first.ToServerManager.ReceivedMessageFromServer += h);
            Assert.True(await first.ToServerManager.Login(new UserLoginDto { UserName = "Cai", OrganizationName = "ICU" }));
            Assert.True(await second.ToServerManager.Login(new UserLoginDto { UserName = "Dan", OrganizationName = "ER" }));

            // The command targets only the first client's user, and the message is sent by the
            // second client but must reach the first.
            await _server.Post("api/execute", new ExecuteCommandDto { ActionType = ActionType.CheckGsdf, SelectedUsers = { new UserLoginDto { UserName = "Cai", OrganizationName = "ICU" } } });
            Assert.True(await second.ToServerManager.SendMessage("[Client Message] hello"));

            var received = await Within(command);
            Assert.Equal(MessageType.Execute, received.MessageType);
            var dto = JsonConvert.DeserializeObject<ExecuteCommandDto>(received.Content);
            Assert.Equal("Cai", dto.SelectedUsers.Single().UserName);
            Assert.Equal("ICU", dto.SelectedUsers.Single().OrganizationName);
            Assert.Equal(ActionType.CheckGsdf, dto.ActionType);
            Assert.Equal("[Client Message] hello", (await Within(message)).Content);
        }

        [Fact]
        public async Task ClosingTheServerSocketRaisesConnectionClosed()
        {
            var (_, toServer) = Connect(new WEBQADAL(Path.GetTempFileName()), _server.Port);
            var error = Next(h => toServer.ToServerManager.ReceivedErrorFromServer += h);
            Assert.True(await toServer.ToServerManager.Login(new UserLoginDto { UserName = "Eve", OrganizationName = "Lab" }));

            // Asking the server to close all sockets must reach the client as an error event, and
            // later sends must then return false.
            await _server.Post("api/close-sockets", new { });

            Assert.Equal("Connection_Closed", (await Within(error)).Content);
            Assert.False(await toServer.ToServerManager.SendMessage("after close"));
        }

        [Fact]
        public async Task WrongAddressOrRefusedLoginFails()
        {
            // FreePort returns a port whose listener has already been stopped, so nothing is
            // listening on it and every call fails.
            var (connect, toServer) = Connect(new WEBQADAL(Path.GetTempFileName()), WebqaServer.FreePort());

            Assert.NotEqual(Status.Succeed, await connect.TestConnect());
            Assert.False(await toServer.UserAccountManager.Login());
            Assert.False(await toServer.ToServerManager.Login(new UserLoginDto { UserName = "Fay", OrganizationName = "Lab" }));
            await Assert.ThrowsAsync<WebException>(() => toServer.ScheduleTaskManager.GetAll());
            // The empty login is refused by a running server as well.
            var (_, running) = Connect(new WEBQADAL(Path.GetTempFileName()), _server.Port);
            // The same empty login is sent to the running server, which refuses it, so the failure
            // is not only caused by a missing server.
            Assert.False(await running.ToServerManager.Login(new UserLoginDto()));
        }

        /// <summary>
        /// Builds the two services as the proxy does, then points them at 127.0.0.1:port as the settings page does.
        /// </summary>
        private static (ConnectToServerService, ToServerAppService) Connect(WEBQADAL store, int port)
        {
            var connect = new ConnectToServerService(store);
            // The server instance is taken from the connection service first, and Apply only runs
            // after the address and port are set.
            var toServer = new ToServerAppService(connect.GetToServerInstance());
            connect.ToServerSettingsModel.IPAddress = "127.0.0.1";
            connect.ToServerSettingsModel.Port = port;
            connect.Apply();
            return (connect, toServer);
        }

        private static UserLoginDto LoginOf(User user, Monitor monitor)
        {
            return new UserLoginDto { UserName = user.Name, OrganizationName = user.Organization, MonitorName = monitor.Name, MonitorSn = monitor.Sn };
        }

        private static Task<RemoteControlDto> Next(Action<EventHandler<RemoteControlDto>> subscribe)
        {
            // TrySetResult keeps the first event and ignores any later ones, so the task completes
            // once.
            var next = new TaskCompletionSource<RemoteControlDto>();
            subscribe((sender, e) => next.TrySetResult(e));
            return next.Task;
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            // WhenAny returns whichever task finishes first. If the delay wins, the assertion
            // fails; otherwise awaiting the task gives its result or rethrows its exception.
            Assert.True(await Task.WhenAny(task, Task.Delay(Wait)) == task, "nothing arrived within the wait");
            return await task;
        }

        /// <summary>
        /// The stand-in server process: stubs/WebqaServer's build output, found above the test directory.
        /// </summary>
        public sealed class WebqaServer : IDisposable
        {
            private readonly Process _process;
            private readonly HttpClient _http = new HttpClient { Timeout = Wait };

            public WebqaServer()
            {
                // The search starts from the test binaries' directory and walks up toward the
                // root.
                var dll = FindServer(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory));
                Port = FreePort();
                // DOTNET_HOST_PATH is used when the environment sets it, with plain "dotnet"
                // otherwise. The dll path is quoted in case it contains spaces, and --urls binds
                // the server to the chosen loopback port.
                _process = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{dll}\" --urls http://127.0.0.1:{Port}") { UseShellExecute = false });
                // The port is polled every 100 ms for up to 30 seconds, and waiting stops early if
                // the process has already exited.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (!Listening(Port))
                {
                    Assert.True(DateTime.UtcNow < deadline && !_process.HasExited, "the stand-in server did not start");
                    System.Threading.Thread.Sleep(100);
                }
            }

            public int Port { get; }

            public async Task Post(string path, object body)
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                (await _http.PostAsync($"http://127.0.0.1:{Port}/{path}", content)).EnsureSuccessStatusCode();
            }

            public static int FreePort()
            {
                // Binding to port 0 lets the operating system assign a free port, which is read
                // back and released when the listener stops.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }

            public void Dispose()
            {
                // The process is killed only if it is still running, and the wait for it to exit
                // is limited to 5000 ms.
                if (!_process.HasExited)
                {
                    _process.Kill();
                    _process.WaitForExit(5000);
                }
                _process.Dispose();
            }

            private static string FindServer(DirectoryInfo dir)
            {
                // At each level up, the stubs/WebqaServer/bin folder is searched recursively, and
                // the most recently written WebqaServer.dll is chosen so an up-to-date build wins
                // over an older one.
                for (; dir != null; dir = dir.Parent)
                {
                    var bin = new DirectoryInfo(Path.Combine(dir.FullName, "stubs", "WebqaServer", "bin"));
                    var dll = bin.Exists ? bin.GetFiles("WebqaServer.dll", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
                    if (dll != null)
                    {
                        return dll.FullName;
                    }
                }
                throw new FileNotFoundException("stubs/WebqaServer is not built: build the solution first");
            }

            private static bool Listening(int port)
            {
                try
                {
                    // A successful TCP connect means the server is listening; a SocketException
                    // means it is not listening yet.
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }
    }
}
