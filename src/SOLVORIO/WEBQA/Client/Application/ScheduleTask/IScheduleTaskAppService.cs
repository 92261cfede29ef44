/*
 * Holds an edit buffer and a stored list of schedule tasks; adding, clearing or replacing the list
 * stores it.
 */
using SOLVORIO.WEBQA.Client.Models;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application.ScheduleTask
{
    public interface IScheduleTaskAppService
    {
        Models.ScheduleTask ScheduleTaskModel { get; }

        List<Models.ScheduleTask> ScheduleTasksModel { get; }

        ScheduleTaskStatus Add();

        ScheduleTaskStatus Clear();

        ScheduleTaskStatus Refresh(List<Models.ScheduleTask> tasks);
    }
}
