using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using System.Collections.Generic;
using System.Linq;

namespace SOLVORIO.WEBQA.Client.Application.ScheduleTask
{
    /// <summary>
    /// The schedule tasks kept in the local store, where the bundle's schedule poller (QA.ListenToScheduleTaskCanExecute) reads them.
    /// ScheduleTaskModel is the page's edit buffer: Add stores a copy and leaves the buffer as it is.
    /// </summary>
    public class ScheduleTaskAppService : IScheduleTaskAppService
    {
        private readonly WEBQADAL _store;

        /// <param name="appPath">The host executable. The tasks run inside the host, so it is not needed here.</param>
        public ScheduleTaskAppService(WEBQADAL coreService, string appPath)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
            ScheduleTasksModel = _store.GetScheduleTasks();
        }

        public Models.ScheduleTask ScheduleTaskModel { get; } = new Models.ScheduleTask();

        public List<Models.ScheduleTask> ScheduleTasksModel { get; }

        public ScheduleTaskStatus Add()
        {
            ScheduleTasksModel.Add(new Models.ScheduleTask
            {
                Id = ScheduleTaskModel.Id,
                Name = ScheduleTaskModel.Name,
                ScheduleType = ScheduleTaskModel.ScheduleType,
                Frequency = ScheduleTaskModel.Frequency,
                StartTime = ScheduleTaskModel.StartTime
            });
            return Store();
        }

        public ScheduleTaskStatus Clear()
        {
            ScheduleTasksModel.Clear();
            return Store();
        }

        public ScheduleTaskStatus Refresh(List<Models.ScheduleTask> tasks)
        {
            var copy = tasks.ToList();
            ScheduleTasksModel.Clear();
            ScheduleTasksModel.AddRange(copy);
            return Store();
        }

        private ScheduleTaskStatus Store()
        {
            _store.SetScheduleTasks(ScheduleTasksModel);
            return ScheduleTaskStatus.Ok;
        }
    }
}
