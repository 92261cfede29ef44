/*
 * Two outcomes for a schedule task: Ok is 0 and Failed is 1.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    public enum ScheduleTaskStatus
    {
        Ok,
        Failed
    }
}
