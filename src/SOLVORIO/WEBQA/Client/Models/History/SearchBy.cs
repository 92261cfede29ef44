/*
 * History search criteria; a new instance has an empty date range and an empty action type, and
 * its other criteria are null or false.
 */
namespace SOLVORIO.WEBQA.Client.Models.History
{
    public class SearchBy
    {
        public DurationTime ByDurationTime { get; set; } = new DurationTime();
        public string ByActionType { get; set; } = "";
        public bool? ByResultFlag { get; set; }
        public string ByString { get; set; }
        public string ByName { get; set; }
        public bool IsIgnoreConditions { get; set; }
    }
}
