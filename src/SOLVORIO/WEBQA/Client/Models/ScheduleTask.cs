/*
 * A scheduled check with its ScheduleType, its Frequency and a StartTime kept as text. ToString
 * returns Name, so a list shows the task's name.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    public class ScheduleTask
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ScheduleType ScheduleType { get; set; }
        public ScheduleFrequencyEnum Frequency { get; set; }
        public string StartTime { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
