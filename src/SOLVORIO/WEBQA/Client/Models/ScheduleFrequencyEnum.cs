/*
 * How often a ScheduleTask repeats, from a single run to once a year.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    public enum ScheduleFrequencyEnum
    {
        Once,
        EveryDay,
        EveryWeek,
        EveryMonth,
        EveryThreeMonth,
        EverySixMonth,
        EveryYear
    }
}
