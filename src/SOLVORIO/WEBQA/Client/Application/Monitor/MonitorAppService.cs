using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client.Infrastructure;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application.Monitor
{
    /// <summary>
    /// Binds the online monitors to their handlers and services.
    /// </summary>
    public class MonitorAppService : AppServiceBase, IMonitorAppService
    {
        private readonly WEBQADAL _store;

        /// <param name="monitorInterface">The host's monitor interface, possibly null; the monitor
        /// model already carries what it reported.</param>
        /// <param name="coreService">The store the services keep records in; null means the local one.</param>
        public MonitorAppService(IMonitorInterface monitorInterface, WEBQADAL coreService = null)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
        }

        /// <summary>
        /// Makes one handler for the monitor when its SDK object is present (none otherwise) and
        /// publishes them as MonitorHandlers, never null afterwards.
        /// </summary>
        public List<MonitorHandler> SetOnlienMonitors(Models.Monitor monitor)
        {
            var handlers = new List<MonitorHandler>();
            if (monitor?.MonitorHandler?.MonitorApi != null)
            {
                handlers.Add(new MonitorHandler(monitor, _store));
            }
            MonitorHandlers = handlers;
            return handlers;
        }
    }
}
