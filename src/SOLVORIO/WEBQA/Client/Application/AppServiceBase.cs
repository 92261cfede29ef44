using SOLVORIO.WEBQA.Client.Application.Monitor;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application
{
    /// <summary>
    /// Base of the application services. MonitorHandlers is null until the monitor service has
    /// bound the online monitors; afterwards it is a list, possibly empty.
    /// </summary>
    public abstract class AppServiceBase
    {
        public static List<MonitorHandler> MonitorHandlers { get; protected set; }
    }
}
