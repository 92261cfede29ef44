/*
 * Sends schedule tasks to the server and fetches the server's schedule tasks through the shared
 * client.
 */
using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    public class ScheduleTaskManager
    {
        private readonly ToServerClient _client;

        public ScheduleTaskManager(ToServerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Posts a schedule task of the monitor (server Id, may be null).
        /// </summary>
        public Task Create(long? monitorId, Models.ScheduleTask scheduleTask)
        {
            // Returns the client's post task without awaiting it, so failures only show when the
            // caller awaits.
            return _client.PostAsync("api/schedule-tasks", new { MonitorId = monitorId, ScheduleTask = scheduleTask });
        }

        public async Task<IEnumerable<Models.ScheduleTask>> GetAll()
        {
            var answer = await _client.GetAsync("api/schedule-tasks").ConfigureAwait(false);
            // Converts the GET answer into a list of schedule tasks.
            return answer.ToObject<List<Models.ScheduleTask>>();
        }
    }
}
