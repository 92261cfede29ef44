/*
 * Builds the overview page for the current monitor and handles its report buttons. On load, it
 * reloads each monitor's last results. For brightness, GSDF and sensors, it picks whichever is
 * newer: the standalone check or that part of the last one-key run. It writes the chosen judgement
 * and the days since that check into CheckOneKeyRunViewModel, which then becomes the DataContext.
 * SavePdf fills the shared HistoryManager from the last one-key-run result and exports a PDF.
 * Emailing is refused while a check runs. All prompts go through one reused MessageTips dialog,
 * whose texts ChangeLanguage switches together with the page's string dictionary.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;
using SOLVORIO.WEBQA.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DORVETOR
{
    /// <summary>
    /// OverallView.xaml 的交互逻辑
    /// </summary>
    public partial class OverallView : Page
    {

        /// <summary>
        /// One dialog is reused for every prompt on the page: FillMessage sets its text before each
        /// ShowDialog, and ChangeLanguage also switches the dialog's own language.
        /// </summary>
        private MessageTips messageTips;
        /// <summary>
        /// Created in the constructor and filled by Page_Loaded, which assigns it as the
        /// DataContext only after all its values are set.
        /// </summary>
        public SOLVORIO.WEBQA.Client.ViewModels.CheckOneKeyRunViewModel CheckOneKeyRunViewModel { get; set; }
        #region 文本格式
        /// <summary>
        /// These are English defaults; ChangeLanguage overwrites every one of them, so any message
        /// shown later follows the last language chosen.
        /// </summary>
        private string alartSaveReport = "Save report failed, check that save report path is writable";
        private string alartDownloadReport = "Please check first and then download the report";
        private string alartReportSuccess = "Export report successfully, it is saved to the path in the settings Path.";
        private string alartReportFailed = "Save report failed, please check that the checkings path is writable or that the checkings process is complete.";
        private string alartExportReport = "Please wait until the checking is finished before exporting report.";
        private string alartSentSuccess = "Sent Email Successfully";
        private string alartSentFailed = "Sent Email Failed";
        #endregion
        public OverallView()
        {
            InitializeComponent();
            CheckOneKeyRunViewModel = new CheckOneKeyRunViewModel();
            messageTips = new MessageTips();
        }
        public void ChangeLanguage(LanguageEnum language)
        {
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in this.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            string requestedCulture = string.Empty;
            switch (language)
            {
                case LanguageEnum.Chinese:
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";
                    alartSaveReport = "报告保存失败，请检查保存文件路径是否正确";
                    alartDownloadReport = "请先执行检验操作再下载报告";
                    alartReportSuccess = "报告导出成功，您可在设定好的文件路径中查看";
                    alartReportFailed = "报告保存失败，请确保检验操作已完成并且保存文件路径正确";
                    alartExportReport = "导出报告前请等待检验操作完成.";
                    alartSentSuccess = "邮件发送成功";
                    alartSentFailed = "邮件发送失败";
                    messageTips?.ChangeLanguage(language);
                    break;
                case LanguageEnum.English:
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";
                    alartSaveReport = "Save report failed, check that save report path is writable";
                    alartDownloadReport = "Please check first and then download the report";
                    alartReportSuccess = "Export report successfully, it is saved to the path in the settings Path.";
                    alartReportFailed = "Save report failed, please check that the checkings path is writable or that the checkings process is complete.";
                    alartExportReport = "Please wait until the checking is finished before exporting report.";
                    alartSentSuccess = "Sent Email Successfully";
                    alartSentFailed = "Sent Email Failed";
                    messageTips?.ChangeLanguage(language);
                    break;
                // Any other language leaves requestedCulture empty, so no dictionary matches and
                // resourceDictionary is null for the Remove and Add below.
                default:
                    break;
            }
            // The dictionary is matched by its exact Source path. Remove then Add moves it to the
            // end of MergedDictionaries, and WPF gives the last merged dictionary precedence on
            // key lookups, so its strings override those of the other language.
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            this.Resources.MergedDictionaries.Remove(resourceDictionary);
            this.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// 保存PDF
        /// </summary>
        public bool SavePdf()
        {
            // A last one-key-run result for the current monitor is required; without one, the user
            // is told to run a check first and false is returned.
            if (AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.CheckOneKeyRunQaResultsModel != null)
            {
                // HistoryManager is shared state that ExportPdfReport works from, so its monitor,
                // user, output folder (taken from the history save settings) and record must all
                // be set before the export call.
                AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;
                // The record copies the monitor's identity, the overall judgement, and the action
                // time and type from the result; the whole Detail is stored as one JSON string.
                SOLVORIO.WEBQA.Client.Models.History.Record record = new SOLVORIO.WEBQA.Client.Models.History.Record
                {
                    Name = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.Monitor.Name,
                    DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.Monitor.DisplayName,
                    IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.Detail.Judgement,
                    DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.DoActionTime,
                    ActionType = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.ActionType.ToString(),
                    Sn = AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.Monitor.Sn,
                    Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.CheckOneKeyRunQaResultsModel.Detail)
                };
                AppServiceProxy.HistoryService.HistoryManager.Record = record;
                try
                {
                    // Success returns true without a message, because ExportPDF_Click shows the
                    // success text itself.
                    if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                    {
                        return true;
                    }
                    else
                    {
                        messageTips.FillMessage(alartReportFailed);//报告保存失败，请确保检验操作已完成并且保存文件路径正确
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and the path-not-writable message is shown; control
                    // then falls through to the final return false.
                    LogHelper.WriteLog("SaveAsPdf", ex);
                    messageTips.FillMessage(alartSaveReport);
                    messageTips.ShowDialog();
                }
            }
            else
            {
                messageTips.FillMessage(alartDownloadReport);
                messageTips.ShowDialog();
                return false;
            }
            // Reached only after the catch above, since every other path returns earlier.
            return false;
        }

        private void ExportPDF_Click(object sender, RoutedEventArgs e)
        {
            //保存PDF; SavePdf shows its own failure message
            if (SavePdf())
            {
                messageTips.FillMessage(alartReportSuccess);//报告导出成功，您可在设定好的文件路径中查看
                messageTips.ShowDialog();
            }
        }

        private void SendEmail_Click(object sender, RoutedEventArgs e)
        {
            // While a check is running, no email is sent; the user is asked to wait and the
            // handler returns.
            if (AppServiceProxy.IsRuning)
            {
                messageTips.FillMessage(alartExportReport);//导出报告前请等待检验操作完成.
                messageTips.ShowDialog();
                return;
            }
            if (AppServiceProxy.SendEmailToClientBySelf())
            {
                messageTips.FillMessage(alartSentSuccess);//邮件发送成功
                messageTips.ShowDialog();
            }
            else
            {
                messageTips.FillMessage(alartSentFailed);//邮件发送失败
                messageTips.ShowDialog();
            }

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Every handler reloads its last results first so the reads below see fresh data,
            // although only the current handler's results are read here.
            AppServiceProxy.MonitorHandlers?.ForEach(s =>
            {
                s.CheckOneKeyRunAppService.GetLastCheckResults();
                s.CheckBrightnessAppService.GetLastCheckResults();
                s.CheckGsdfAppService.GetLastCheckResults();
                s.CheckSensorsAppService.GetLastSensorsResults();
            });
            var nowtime = DateTime.Now;
            // A missing result becomes default(DateTime), so the subtractions below still work.
            // For example, a missing brightness result makes brightnessTime the earliest possible
            // date, so a one-key run with a recorded time counts as newer.
            var oneKeyRunTime = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.DoActionTime ?? default(DateTime);
            var brightnessTime = AppServiceProxy.CurrentMonitorHandler?.CheckBrightnessAppService?.LastCheckBrightnessQaResultModel?.Detail?.DoActionTime ?? default(DateTime);
            var gsdfTime = AppServiceProxy.CurrentMonitorHandler?.CheckGsdfAppService?.LastCheckGsdfQaResultModel?.Detail?.DoActionTime ?? default(DateTime);
            var sensorTime = AppServiceProxy.CurrentMonitorHandler?.CheckSensorsAppService?.LastCheckSensorsQaResultsModel?.Detail?.DoActionTime ?? default(DateTime);
            // Each span is the one-key-run time minus that check's own time. Positive means the
            // one-key run is newer, negative means the standalone check is newer, and zero means
            // the times are equal, which includes both being missing.
            var brightTimeSpan = oneKeyRunTime - brightnessTime;
            var gsdfTimeSpan = oneKeyRunTime - gsdfTime;
            var sensorTimeSpan = oneKeyRunTime - sensorTime;
            // Example: a one-key run 10 days ago and a brightness check 3 days ago give a negative
            // span. The else branch then shows the brightness check's own judgement and "3".
            if (brightTimeSpan.TotalSeconds != 0)
            {
                if (brightTimeSpan.TotalSeconds > 0)
                {
                    CheckOneKeyRunViewModel.CheckBrightnessLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.CheckBrightnessResult?.Judgement;
                    //设定时间减去检测出来的时间等于现在过去的时间
                    TimeSpan pastTime = nowtime - oneKeyRunTime;
                    // Days counts only whole days, so 36 hours since the check shows "1".
                    CheckOneKeyRunViewModel.CheckBrightnessLastTime = pastTime.Days.ToString();
                }
                else
                {
                    CheckOneKeyRunViewModel.CheckBrightnessLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckBrightnessAppService?.LastCheckBrightnessQaResultModel?.Detail?.Judgement;
                    TimeSpan pastTime = nowtime - brightnessTime;
                    CheckOneKeyRunViewModel.CheckBrightnessLastTime = pastTime.Days.ToString();
                }
            }
            else
            {
                // With equal times, the one-key run's brightness sub-result is shown and the day
                // count is always "0".
                CheckOneKeyRunViewModel.CheckBrightnessLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.CheckBrightnessResult?.Judgement;
                TimeSpan pastTime = new TimeSpan(0,0,0);
                CheckOneKeyRunViewModel.CheckBrightnessLastTime = pastTime.Days.ToString();
            }
            // GSDF follows the same newer-wins rule as brightness, including taking the one-key
            // run's sub-result when the times are equal.
            if (gsdfTimeSpan.TotalSeconds != 0)
            {
                if (gsdfTimeSpan.TotalSeconds > 0)
                {
                    CheckOneKeyRunViewModel.CheckGsdfLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.CheckGsdfResult?.Judgement;
                    TimeSpan pastTime = nowtime - oneKeyRunTime;
                    CheckOneKeyRunViewModel.CheckGsdfLastTime = pastTime.Days.ToString();
                }
                else
                {
                    CheckOneKeyRunViewModel.CheckGsdfLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckGsdfAppService?.LastCheckGsdfQaResultModel?.Detail?.Judgement;
                    TimeSpan pastTime = nowtime - gsdfTime;
                    CheckOneKeyRunViewModel.CheckGsdfLastTime = pastTime.Days.ToString();
                }
            }
            else
            {
                CheckOneKeyRunViewModel.CheckGsdfLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.CheckGsdfResult?.Judgement;
                TimeSpan pastTime = new TimeSpan(0, 0, 0);
                CheckOneKeyRunViewModel.CheckGsdfLastTime = pastTime.Days.ToString();
            }
            if (sensorTimeSpan.TotalSeconds != 0)
            {
                if (sensorTimeSpan.TotalSeconds > 0)
                {
                    CheckOneKeyRunViewModel.CheckSensorsLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckOneKeyRunAppService?.LastCheckOneKeyRunQaResultsModel?.Detail?.CheckSensorsResult?.Judgement;
                    TimeSpan pastTime = nowtime - oneKeyRunTime;
                    CheckOneKeyRunViewModel.CheckSensorsLastTime = pastTime.Days.ToString();
                }
                else
                {
                    CheckOneKeyRunViewModel.CheckSensorsLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckSensorsAppService?.LastCheckSensorsQaResultsModel?.Detail?.Judgement;
                    TimeSpan pastTime = nowtime - sensorTime;
                    CheckOneKeyRunViewModel.CheckSensorsLastTime = pastTime.Days.ToString();
                }
            }
            else
            {
                // Unlike brightness and GSDF, equal times for sensors take the sensors service's
                // own judgement instead of the one-key run's sub-result.
                CheckOneKeyRunViewModel.CheckSensorsLastResult = AppServiceProxy.CurrentMonitorHandler?.CheckSensorsAppService?.LastCheckSensorsQaResultsModel?.Detail?.Judgement;
                TimeSpan pastTime = new TimeSpan(0, 0, 0);
                CheckOneKeyRunViewModel.CheckSensorsLastTime = pastTime.Days.ToString();
            }
            // Assigned after all six properties are filled, so the bindings read the values just
            // set.
            this.DataContext = CheckOneKeyRunViewModel;

        }
    }
}
