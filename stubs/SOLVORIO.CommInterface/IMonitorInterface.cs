// Stand-in for the host's SOLVORIO.CommInterface.IMonitorInterface: the host reads the monitor and answers JSON.
namespace SOLVORIO.CommInterface
{
    public interface IMonitorInterface
    {
        string GetMonitorWorkingState(MonitorReadCode code, string para);
    }
}
