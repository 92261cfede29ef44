using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.History;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SOLVORIO.WEBQA.Client.Application.History
{
    /// <summary>
    /// Searches the records in the local store and exports reports through the one shared
    /// HistoryManager.
    /// </summary>
    public class HistoryService : IHistoryService
    {
        private readonly WEBQADAL _store;

        /// <param name="appPath">The working directory; reports go to its Reports folder until a path is set.</param>
        public HistoryService(WEBQADAL coreService, string appPath)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
            HistoryManager = new HistoryManager { ReportPath = Path.Combine(appPath ?? "", "Reports") };
        }

        public HistoryManager HistoryManager { get; }

        public SearchBy SearchByModel { get; } = new SearchBy();

        /// <summary>The records of the last search, newest first; the value is whether the row is selected.</summary>
        public Dictionary<Record, bool> RecordsModels { get; private set; } = new Dictionary<Record, bool>();

        /// <summary>
        /// Filters the stored records by SearchByModel: the date range only when both ends are set
        /// (the end day counts whole), the action type by substring ("CheckSensor" finds
        /// "CheckSensors"), the result flag (true Passed, false Failed), the name, and the free
        /// text over name, display name, serial and action type.
        /// </summary>
        public void Search()
        {
            var by = SearchByModel;
            IEnumerable<Record> records = _store.GetRecords();
            if (!by.IsIgnoreConditions)
            {
                var start = by.ByDurationTime?.StartDate;
                var end = by.ByDurationTime?.EndDate;
                if (start.HasValue && end.HasValue)
                {
                    records = records.Where(r => r.DoAcitonTime >= start.Value && r.DoAcitonTime < end.Value.Date.AddDays(1));
                }
                if (!string.IsNullOrEmpty(by.ByActionType))
                {
                    records = records.Where(r => Contains(r.ActionType, by.ByActionType));
                }
                if (by.ByResultFlag.HasValue)
                {
                    var judgement = by.ByResultFlag.Value ? "Passed" : "Failed";
                    records = records.Where(r => string.Equals(r.IsPassed, judgement, StringComparison.OrdinalIgnoreCase));
                }
                if (!string.IsNullOrEmpty(by.ByName))
                {
                    records = records.Where(r => Contains(r.Name, by.ByName));
                }
                if (!string.IsNullOrEmpty(by.ByString))
                {
                    records = records.Where(r => new[] { r.Name, r.DisplayName, r.Sn, r.ActionType }.Any(f => Contains(f, by.ByString)));
                }
            }
            RecordsModels = records.OrderByDescending(r => r.DoAcitonTime).ToDictionary(r => r, r => false);
        }

        public Status ExportPdfReport()
        {
            return HistoryManager.ExportPdfReport();
        }

        private static bool Contains(string field, string text)
        {
            return field != null && field.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
