/*
 * Builds the handler list for one monitor model, possibly an empty list.
 */
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application.Monitor
{
    public interface IMonitorAppService
    {
        List<MonitorHandler> SetOnlienMonitors(Models.Monitor monitor);
    }
}
