using System;

namespace SOLVORIO.WEBQA.Client.Models.History
{
    /// <summary>
    /// One stored check result. The property order is the column order of the history grid.
    /// </summary>
    public class Record
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Sn { get; set; }
        public DateTime DoAcitonTime { get; set; }
        public string ActionType { get; set; }
        public string IsPassed { get; set; }
        public string Detail { get; set; }
    }
}
