using SOLVORIO.WEBQA.Client.Application.ConnectToServer;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    /// <summary>
    /// The server session: its managers all use the one client the connect service re-targets.
    /// IsConnected is kept by the caller that runs the connect sequence.
    /// </summary>
    public class ToServerAppService : IToServerAppService
    {
        public ToServerAppService(ToServerClient client)
        {
            ToServerManager = new ToServerManager(client);
            UserAccountManager = new UserAccountManager(client);
            MonitorInformationManager = new MonitorInformationManager(client);
            QaHistoryManager = new QaHistoryManager(client);
            ScheduleTaskManager = new ScheduleTaskManager(client);
        }

        public bool IsConnected { get; set; }

        public ToServerManager ToServerManager { get; }

        public UserAccountManager UserAccountManager { get; }

        public MonitorInformationManager MonitorInformationManager { get; }

        public QaHistoryManager QaHistoryManager { get; }

        public ScheduleTaskManager ScheduleTaskManager { get; }
    }
}
