using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.History;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZedGraph;

namespace SOLVORIO.WEBQA.Client.Application.History
{
    /// <summary>
    /// Writes the PDF report of one record. The callers set Record (and usually Monitor, User and
    /// ReportPath) before ExportPdfReport; a history row carries everything in its Record, so
    /// Monitor and User only fill what the record lacks. Needs no UI thread.
    /// </summary>
    public class HistoryManager
    {
        private static readonly Dictionary<string, Type> DetailTypes = new Dictionary<string, Type>
        {
            [nameof(ActionType.CheckBrightness)] = typeof(CheckBrightnessResult),
            [nameof(ActionType.CheckGsdf)] = typeof(CheckGsdfResult),
            [nameof(ActionType.CheckSensors)] = typeof(CheckSensorsResults),
            [nameof(ActionType.CheckUniformity)] = typeof(CheckUniformityResult),
            [nameof(ActionType.CheckColorSpace)] = typeof(CheckColorSpaceResult),
            [nameof(ActionType.CheckVision)] = typeof(CheckVisionResult),
            [nameof(ActionType.CheckOneKeyRun)] = typeof(CheckOneKeyRunResult),
        };

        private static readonly Font TitleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 16);
        private static readonly Font HeadingFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 11);
        private static readonly Font TextFont = FontFactory.GetFont(FontFactory.HELVETICA, 9);
        private static readonly Font LabelFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 9);

        public Record Record { get; set; }

        public Models.Monitor Monitor { get; set; }

        public User User { get; set; }

        /// <summary>The folder the reports are written to; created when missing.</summary>
        public string ReportPath { get; set; }

        /// <summary>
        /// The page's GSDF chart, handed over by QA.cs. Reports draw their own chart from the record's
        /// Detail, so an older record never carries the curve of the last run.
        /// </summary>
        public ZedGraphControl Zgc { get; set; }

        /// <summary>The file name of the last report.</summary>
        public string ReportName { get; private set; }

        /// <summary>The full path of the last report; null until a report has been written.</summary>
        public string ReportFileFullName { get; private set; }

        /// <summary>
        /// Writes ReportPath/{time:yyyyMMdd-HH.mm.ss}_{Name}_{Sn}_{ActionType}_{IsPassed}.PDF with the
        /// monitor, the user, the time, the check, the judgement and the details decoded from
        /// Record.Detail. The file is written only once the whole document is built.
        /// </summary>
        public Status ExportPdfReport()
        {
            var record = Record ?? throw new InvalidOperationException("There is no record to export.");
            var fileName = $"{record.DoAcitonTime:yyyyMMdd-HH.mm.ss}_{record.Name}_{record.Sn}_{record.ActionType}_{record.IsPassed}.PDF";
            var fullName = Path.Combine(ReportPath, fileName);

            var output = new MemoryStream();
            var document = new Document(PageSize.A4, 40, 40, 40, 40);
            PdfWriter.GetInstance(document, output);
            document.Open();
            document.Add(new Paragraph("Display QA Report", TitleFont) { SpacingAfter = 10 });
            var summary = NewTable(2);
            AddRow(summary, "Monitor", Pick(record.Name, Monitor?.Name));
            AddRow(summary, "Display name", Pick(record.DisplayName, Monitor?.DisplayName));
            AddRow(summary, "Serial number", Pick(record.Sn, Monitor?.Sn));
            AddRow(summary, "User", User?.Name);
            AddRow(summary, "Organization", User?.Organization);
            AddRow(summary, "Time", record.DoAcitonTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            AddRow(summary, "Check", record.ActionType);
            AddRow(summary, "Judgement", record.IsPassed);
            document.Add(summary);
            if (!string.IsNullOrWhiteSpace(record.Detail))
            {
                var detail = DecodeDetail(record);
                AddDetail(document, "Details", detail);
                // The chart shows this record's own GSDF curve: a GSDF check's detail or a one-key run's GSDF part.
                var gsdf = record.ActionType == nameof(ActionType.CheckGsdf) ? detail
                    : record.ActionType == nameof(ActionType.CheckOneKeyRun) ? detail[nameof(CheckOneKeyRunResult.CheckGsdfResult)] : null;
                var curve = (gsdf as JObject)?.ToObject<CheckGsdfResult>();
                if (curve?.Jnd17Index?.Length > 0)
                {
                    AddChart(document, curve);
                }
            }
            document.Close();

            Directory.CreateDirectory(ReportPath);
            File.WriteAllBytes(fullName, output.ToArray());
            ReportName = fileName;
            ReportFileFullName = fullName;
            return Status.Succeed;
        }

        /// <summary>
        /// Reads the Detail JSON as the result type of the record's check, so the report lists that
        /// type's fields; other actions are listed as stored.
        /// </summary>
        private static JToken DecodeDetail(Record record)
        {
            var token = JToken.Parse(record.Detail);
            return DetailTypes.TryGetValue(record.ActionType ?? "", out var type)
                ? JToken.FromObject(token.ToObject(type))
                : token;
        }

        /// <summary>
        /// Lists an object: its single values as label/value rows, its value arrays of one length
        /// side by side as columns, then its nested objects and object lists under their own headings.
        /// </summary>
        private static void AddDetail(Document document, string title, JToken token)
        {
            document.Add(new Paragraph(title, HeadingFont) { SpacingBefore = 10, SpacingAfter = 4 });
            if (!(token is JObject detail))
            {
                document.Add(new Paragraph(Format(token), TextFont));
                return;
            }
            var values = NewTable(2);
            var columns = new List<JProperty>();
            var children = new List<KeyValuePair<string, JObject>>();
            foreach (var property in detail.Properties())
            {
                if (property.Value is JObject child)
                {
                    children.Add(new KeyValuePair<string, JObject>(property.Name, child));
                }
                else if (property.Value is JArray array && array.All(t => t is JValue))
                {
                    columns.Add(property);
                }
                else if (property.Value is JArray list)
                {
                    children.AddRange(list.OfType<JObject>().Select((o, i) => new KeyValuePair<string, JObject>($"{property.Name} {i + 1}", o)));
                }
                else
                {
                    AddRow(values, property.Name, Format(property.Value));
                }
            }
            if (values.Rows.Count > 0)
            {
                document.Add(values);
            }
            foreach (var group in columns.GroupBy(c => ((JArray)c.Value).Count).Where(g => g.Key > 0))
            {
                var table = NewTable(group.Count() + 1);
                table.AddCell(new Phrase("#", LabelFont));
                group.ToList().ForEach(c => table.AddCell(new Phrase(c.Name, LabelFont)));
                for (var i = 0; i < group.Key; i++)
                {
                    table.AddCell(new Phrase((i + 1).ToString(CultureInfo.InvariantCulture), TextFont));
                    group.ToList().ForEach(c => table.AddCell(new Phrase(Format(c.Value[i]), TextFont)));
                }
                document.Add(table);
            }
            children.ForEach(c => AddDetail(document, c.Key, c.Value));
        }

        private static void AddChart(Document document, CheckGsdfResult gsdf)
        {
            var pane = new GraphPane(new System.Drawing.RectangleF(0, 0, 640, 400), "AAPM", "JND", "△L/L for JND");
            pane.AddCurve("Standard", gsdf.Jnd17Index, gsdf.Gsdf17TargetValue, System.Drawing.Color.Blue, SymbolType.None);
            pane.AddCurve("Measuring points", gsdf.Jnd17Index, gsdf.Gsdf17ActualValue, System.Drawing.Color.Red, SymbolType.Circle);
            pane.AxisChange();
            using (var bitmap = pane.GetImage())
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                var image = Image.GetInstance(png.ToArray());
                image.ScaleToFit(document.PageSize.Width - 80, 320);
                image.SpacingBefore = 10;
                document.Add(image);
            }
        }

        private static PdfPTable NewTable(int columns)
        {
            return new PdfPTable(columns) { WidthPercentage = 100, SpacingAfter = 6 };
        }

        private static void AddRow(PdfPTable table, string label, string value)
        {
            table.AddCell(new Phrase(label, LabelFont));
            table.AddCell(new Phrase(value ?? "", TextFont));
        }

        private static string Pick(string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static string Format(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Float:
                    return ((double)value).ToString("0.####", CultureInfo.InvariantCulture);
                case JTokenType.Date:
                    return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case JTokenType.Null:
                    return "-";
                default:
                    return value is JValue plain ? Convert.ToString(plain.Value, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
