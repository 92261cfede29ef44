/*
 * Groups the server managers and holds a connection flag that the caller sets.
 */
namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    public interface IToServerAppService
    {
        bool IsConnected { get; set; }

        ToServerManager ToServerManager { get; }

        UserAccountManager UserAccountManager { get; }

        MonitorInformationManager MonitorInformationManager { get; }

        QaHistoryManager QaHistoryManager { get; }

        ScheduleTaskManager ScheduleTaskManager { get; }
    }
}
