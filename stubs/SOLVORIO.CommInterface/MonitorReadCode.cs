// Stand-in for the host's SOLVORIO.CommInterface.MonitorReadCode: what the host is asked to read from the monitor.
namespace SOLVORIO.CommInterface
{
    public enum MonitorReadCode
    {
        BasicInformation,
        FunctionList,
    }
}
