/*
 * A date range whose start and end are each nullable.
 */
using System;

namespace SOLVORIO.WEBQA.Client.Models.History
{
    public class DurationTime
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
