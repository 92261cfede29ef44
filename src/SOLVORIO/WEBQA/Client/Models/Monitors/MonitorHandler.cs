using Devices;

namespace SOLVORIO.WEBQA.Client.Models.Monitors
{
    /// <summary>
    /// Holds the monitor SDK object of one monitor.
    /// </summary>
    public class MonitorHandler
    {
        public ActionRule ActionRule { get; set; }
        public MonitorApi MonitorApi { get; set; }
    }
}
