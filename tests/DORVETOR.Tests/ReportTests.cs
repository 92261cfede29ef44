/*
 * Exports a PDF report of a history record through HistoryService and reads the written pages back
 * to check the file name, its location and its content. The first record is a failed GSDF check
 * with a small curve. The second reuses the same record as a one-key run without a GSDF part, to
 * show when a chart image is drawn.
 */
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using SOLVORIO.WEBQA.Client.Application.History;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using Record = SOLVORIO.WEBQA.Client.Models.History.Record;

namespace DORVETOR.Tests
{
    public class ReportTests
    {
        [Fact]
        public void HistoryRowExportsAPdfOfTheExpectedNameWithJudgementAndDetails()
        {
            // A unique folder that does not exist yet shows that export creates its Reports
            // subfolder there.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var history = new HistoryService(new WEBQADAL(Path.GetTempFileName()), folder);
            var detail = new CheckGsdfResult
            {
                Judgement = "Failed",
                GrayLevel = new[] { 0, 128, 255 },
                Luminance = new[] { 0.51, 48.2, 352.7 },
                GsdfErrorRate = new[] { 0, 12.3456, 3.2 },
                Jnd17Index = new[] { 100.0, 500.0 },
                Gsdf17TargetValue = new[] { 0.02, 0.01 },
                Gsdf17ActualValue = new[] { 0.018, 0.011 }
            };
            // Before any export, no report path is set.
            Assert.Null(history.HistoryManager.ReportFileFullName);

            var record = history.HistoryManager.Record = new Record
            {
                Name = "MON1",
                DisplayName = "Left display",
                Sn = "SN42",
                DoAcitonTime = new DateTime(2024, 1, 2, 3, 4, 5),
                ActionType = "CheckGsdf",
                IsPassed = "Failed",
                Detail = JsonConvert.SerializeObject(detail)
            };

            Assert.Equal(Status.Succeed, history.ExportPdfReport());
            // The name is the action time stamp, then name, serial number, action type and verdict
            // joined by underscores, with an upper-case PDF extension.
            Assert.Equal("20240102-03.04.05_MON1_SN42_CheckGsdf_Failed.PDF", history.HistoryManager.ReportName);
            Assert.Equal(Path.Combine(folder, "Reports", history.HistoryManager.ReportName), history.HistoryManager.ReportFileFullName);
            var text = PageContent(history.HistoryManager.ReportFileFullName);
            // PDF page content writes text strings in parentheses, so the literal values are
            // searched with their brackets.
            Assert.Contains("(Failed)", text);
            Assert.Contains("(Left display)", text);
            Assert.Contains("(12.3456)", text);
            // The record's own GSDF curve is drawn as an image; a one-key run without a GSDF part has no chart.
            Assert.Contains(" Do", text);
            record.ActionType = "CheckOneKeyRun";
            record.Detail = JsonConvert.SerializeObject(new CheckOneKeyRunResult { Judgement = "Failed" });
            Assert.Equal(Status.Succeed, history.ExportPdfReport());
            Assert.DoesNotContain(" Do", PageContent(history.HistoryManager.ReportFileFullName));
        }

        private static string PageContent(string file)
        {
            var reader = new PdfReader(file);
            // Each page's content bytes are decoded as Windows-1252 and joined, so text operands
            // and operators can be searched as plain strings. Pages are numbered from 1.
            return string.Concat(Enumerable.Range(1, reader.NumberOfPages).Select(p => Encoding.GetEncoding(1252).GetString(reader.GetPageContent(p))));
        }
    }
}
