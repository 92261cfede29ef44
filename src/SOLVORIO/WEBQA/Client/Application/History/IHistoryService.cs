/*
 * Contract for the history page: a search model, the found records each mapped to a bool, a search
 * call and a PDF export.
 */
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.History;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application.History
{
    public interface IHistoryService
    {
        HistoryManager HistoryManager { get; }

        SearchBy SearchByModel { get; }

        Dictionary<Record, bool> RecordsModels { get; }

        void Search();

        Status ExportPdfReport();
    }
}
