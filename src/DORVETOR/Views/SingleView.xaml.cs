/*
 * Exports the latest result of six checks as PDF reports and switches the view's texts between
 * Chinese and English. Selecting a tab turns its index into an ActionType and raises
 * SingleCheckChanged for whoever listens. Each Save…AsPdf method reads the current monitor
 * handler's result model through the static AppServiceProxy. It fills the shared
 * HistoryService.HistoryManager with the monitor, the user, the report path and a Record built
 * from that result, then calls ExportPdfReport. The button handlers turn each method's bool into a
 * success or failure message shown in one shared MessageTips dialog, whose texts ChangeLanguage
 * replaces.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using DORVETOR.ViewModels;

using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Models.History;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models;

namespace DORVETOR
{
    public partial class SingleView
    {  
        /// <summary>
        /// One dialog instance serves every message in this view. Callers always set its text with
        /// FillMessage and then call ShowDialog, so the text shown is whichever alart field is
        /// current at that moment. ChangeLanguage also passes the selected language on to it.
        /// </summary>
        private MessageTips messageTips;

        /// <summary>
        /// Created in the constructor and assigned as the DataContext there. Setting this property
        /// later does not update DataContext, so bindings keep using the first instance unless
        /// DataContext is reassigned as well.
        /// </summary>
        public SingleViewModel SingleViewModel { get; set; }

        /// <summary>
        /// These English texts are the startup defaults and match the English branch of
        /// ChangeLanguage. Keep the two in step.
        /// </summary>
        private string alartSaveReport = "Save report failed, check that save report path is writable";
        private string alartDownloadReport = "Please check first and then download the report";
        /// <summary>
        /// Shown by each button handler when its Save…AsPdf method returns true.
        /// </summary>
        private string alartReportSuccess = "Export report successfully, it is saved to the path in the settings Path.";
        /// <summary>
        /// Shown by each button handler when its save method returns false or throws. False also
        /// covers a missing result model and a result whose Judgement is null, which is why the
        /// text names both an unwritable path and an unfinished check.
        /// </summary>
        private string alartReportFailed = "Save report failed, please check that the checkings path is writable or that the checkings process is complete.";

        public SingleView()
        {
            // Must run first. It builds SingleTab and the resources declared in the XAML, and the
            // subscription below dereferences SingleTab.
            InitializeComponent();
            messageTips = new MessageTips();
            this.SingleViewModel = new SingleViewModel();
            // From here on, every change of SingleTab's selection is turned into a
            // SingleCheckChanged event by the handler below.
            this.SingleTab.SelectionChanged += this.SingleTab_SelectionChanged;
            // Bindings in the XAML resolve against this view model from this point on.
            this.DataContext = this.SingleViewModel;
        }

        /// <summary>
        /// Last ActionType mapped from the selected tab. It keeps ActionType's default value until
        /// the first selection change with an index from 0 to 5.
        /// </summary>
        private ActionType _currentActionType;
     
        /// <summary>
        /// Switches the view to the given language in two steps. It moves the matching
        /// string-resource dictionary to the end of the merged list and replaces the four message
        /// texts. Only the Chinese and English cases change the texts or the dialog's language.
        /// </summary>
        public void ChangeLanguage(LanguageEnum language)
        {
            // The merged dictionaries are copied into a list first, so the search below runs over
            // a snapshot and not over the live collection that is modified afterwards.
            var dictList = new List<ResourceDictionary>();

            foreach(ResourceDictionary dictionary in Resources.MergedDictionaries)
            {
                dictList.Add(dictionary);
            }

            string requestedCulture = string.Empty;

            switch (language)
            {
                // Each branch passes the language to the shared dialog before replacing the texts.
                // The dialog and the messages later filled into it are therefore switched
                // together.
                case LanguageEnum.Chinese:
                    messageTips?.ChangeLanguage(language);
                    // This path is later compared, as an exact and case-sensitive string, with
                    // each dictionary's Source as written. The XAML must therefore reference the
                    // file by exactly this relative path; another spelling or an absolute URI does
                    // not match.
                    requestedCulture = $@"..\Resources\Styles\StringResource.zh-CN.xaml";
                    this.alartSaveReport = "报告保存失败，请检查保存文件路径是否正确";
                    this.alartDownloadReport = "请先执行检验操作再下载报告";
                    this.alartReportSuccess = "报告导出成功，您可在设定好的文件路径中查看";
                    this.alartReportFailed = "报告保存失败，请确保检验操作已完成并且保存文件路径正确";
                    break;
                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(language);
                    requestedCulture = $@"..\Resources\Styles\StringResource.en-US.xaml";
                    // Same texts as the field initialisers, so switching back to English restores
                    // the startup messages word for word.
                    this.alartSaveReport = "Save report failed, check that save report path is writable";
                    this.alartDownloadReport = "Please check first and then download the report";
                    this.alartReportSuccess = "Export report successfully, it is saved to the path in the settings Path.";
                    this.alartReportFailed = "Save report failed, please check that the checkings path is writable or that the checkings process is complete.";
                    break;
                default:
                    break;
            }

            // String.Equals is ordinal here. For example, a Source written as
            // ..\Resources\Styles\StringResource.EN-US.xaml would not match, and FirstOrDefault
            // would yield null.
            ResourceDictionary resourceDictionary = dictList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            // Remove followed by Add moves the found dictionary to the end of MergedDictionaries.
            // WPF resolves a key from the last merged dictionary that defines it, so the requested
            // language's strings win over the other language's strings with the same keys, and
            // DynamicResource references refresh. Without the Remove, the same dictionary would
            // sit in the list twice.
            Resources.MergedDictionaries.Remove(resourceDictionary);
            Resources.MergedDictionaries.Add(resourceDictionary);
        }

        /// <summary>
        /// Raised with the ActionType for the newly selected tab. The check type is its only
        /// payload.
        /// </summary>
        public event EventHandler<ActionType> SingleCheckChanged;
        /// <summary>
        /// Maps SingleTab's selected index to a check type, so the tab order in the XAML must match
        /// this table: 0 Uniformity, 1 ColorSpace, 2 Gsdf, 3 Sensors, 4 Vision, 5 Brightness. The
        /// event arguments are ignored and SelectedIndex is read instead, so the event always
        /// reports the tab selected at the moment the handler runs.
        /// </summary>
        private void SingleTab_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            switch (this.SingleTab.SelectedIndex)
            {
                // Every case stores the type before raising the event, so a subscriber that reads
                // back into this view sees the new value. The null-conditional Invoke skips the
                // event when nobody has subscribed.
                case 0:
                    _currentActionType = ActionType.CheckUniformity;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                case 1:
                    _currentActionType = ActionType.CheckColorSpace;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                case 2:
                    _currentActionType = ActionType.CheckGsdf;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                case 3:
                    _currentActionType = ActionType.CheckSensors;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                case 4:
                    _currentActionType = ActionType.CheckVision;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                case 5:
                    _currentActionType = ActionType.CheckBrightness;
                    this.SingleCheckChanged?.Invoke(this, _currentActionType);
                    break;
                // An index outside 0 to 5, such as -1 when nothing is selected, keeps the previous
                // _currentActionType and raises no event.
                default:
                    break;
            }
        }

        /// <summary>
        /// Exports the latest sensors result as a PDF and returns true only when ExportPdfReport
        /// returns Status.Succeed. It returns false, without touching HistoryManager, when there is
        /// no result model or its Detail.Judgement is null. Exceptions from the export call are
        /// logged, shown with alartSaveReport and turned into false. Exceptions raised while the
        /// record is being built happen before the try block, so they reach the caller.
        /// </summary>
        public bool SaveCheckSensorsAsPdf()
        {
            // The null-conditional chain treats a missing monitor handler, a missing service and a
            // missing result model the same way: as no result, which returns false.
            if (AppServiceProxy.CurrentMonitorHandler?.CheckSensorsAppService?.CheckSensorsQaResultsModel != null)
            {
                // A result whose Judgement is null produces no report, so IsPassed below always
                // receives a non-null value.
                if (AppServiceProxy.CurrentMonitorHandler?.CheckSensorsAppService?.CheckSensorsQaResultsModel?.Detail.Judgement != null)
                {
                    // HistoryManager is state shared through the history service. The monitor,
                    // user and report path are written on every save and stay there afterwards, so
                    // each export overwrites what the previous one left. The monitor here comes
                    // from the online monitor, while the record's Name, DisplayName and Sn come
                    // from the result model's own Monitor.
                    AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                    AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                    // The report path is the history save path from the settings, which is the
                    // location the success message points the user to.
                    AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                    // The record copies the identifying fields from the result. It stores the
                    // action type as its ToString text and the whole Detail object as JSON
                    // produced by JsonHelper.
                    var record = new Record
                    {
                        Name = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.Monitor.Name,
                        DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.Monitor.DisplayName,
                        IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.Detail.Judgement,
                        DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.DoActionTime,
                        ActionType = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.ActionType.ToString(),
                        Sn = AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.Monitor.Sn,
                        Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.CheckSensorsQaResultsModel.Detail),
                    };

                    // The record is assigned last, after the monitor, the user and the path, and
                    // just before the export call.
                    AppServiceProxy.HistoryService.HistoryManager.Record = record;

                    try
                    {
                        // Any status other than Succeed counts as a failure. No dialog is shown
                        // here in that case; the caller reports it.
                        if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and the save-failure text is shown here. When
                        // the call comes from the button handler, that handler then shows
                        // alartReportFailed for the false result, so the user sees two messages in
                        // turn.
                        LogHelper.WriteLog("SaveAsPdf", ex);
                        messageTips.FillMessage(alartSaveReport);
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    // Reached when a result model exists but its Judgement is null.
                    return false;
                }
            }
            else
            {
                // Reached when any link from CurrentMonitorHandler to the result model is null.
                return false;
            }
        }

        /// <summary>
        /// Same steps and return rules as SaveCheckSensorsAsPdf, reading
        /// CheckBrightnessQaResultModel from the brightness service instead.
        /// </summary>
        public bool SaveCheckBrightnessAsPdf()
        {
            if (AppServiceProxy.CurrentMonitorHandler?.CheckBrightnessAppService?.CheckBrightnessQaResultModel != null)
            {
                if (AppServiceProxy.CurrentMonitorHandler?.CheckBrightnessAppService?.CheckBrightnessQaResultModel?.Detail.Judgement != null)
                {
                    // These shared HistoryManager fields are the same ones every save method
                    // writes, so they hold whatever the most recent save set.
                    AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                    AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                    AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                    var record = new Record
                    {
                        Name = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Monitor.Name,
                        DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Monitor.DisplayName,
                        IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Detail.Judgement,
                        DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.DoActionTime,
                        ActionType = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.ActionType.ToString(),
                        Sn = AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Monitor.Sn,
                        Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Detail),
                    };

                    // Only the brightness record is attached, so the export sees this check's
                    // result and not one left over from an earlier save of another tab.
                    AppServiceProxy.HistoryService.HistoryManager.Record = record;

                    try
                    {
                        if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Same logging tag and dialog text as the other save methods, so the log
                        // entry alone does not tell which check failed.
                        LogHelper.WriteLog("SaveAsPdf", ex);
                        messageTips.FillMessage(alartSaveReport);
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps and return rules as SaveCheckSensorsAsPdf, for the Gsdf service's
        /// CheckGsdfQaResultModel.
        /// </summary>
        public bool SaveCheckGsdfAsPdf()
        {
            if (AppServiceProxy.CurrentMonitorHandler?.CheckGsdfAppService?.CheckGsdfQaResultModel != null)
            {
                if (AppServiceProxy.CurrentMonitorHandler?.CheckGsdfAppService?.CheckGsdfQaResultModel?.Detail.Judgement != null)
                {
                    AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                    AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                    AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                    var record = new Record
                    {
                        Name = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Monitor.Name,
                        DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Monitor.DisplayName,
                        IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail.Judgement,
                        DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.DoActionTime,
                        ActionType = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.ActionType.ToString(),
                        Sn = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Monitor.Sn,
                        Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail),
                    };

                    // Replaces any record a previous save left on HistoryManager.
                    AppServiceProxy.HistoryService.HistoryManager.Record = record;

                    try
                    {
                        if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The export exception is logged and shown, then reported to the caller as
                        // false.
                        LogHelper.WriteLog("SaveAsPdf", ex);
                        messageTips.FillMessage(alartSaveReport);
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps and return rules as SaveCheckSensorsAsPdf, for the uniformity service's
        /// CheckUniformityQaResultsModel.
        /// </summary>
        public bool SaveCheckUniformityAsPdf()
        {
            if (AppServiceProxy.CurrentMonitorHandler?.CheckUniformityAppService?.CheckUniformityQaResultsModel != null)
            {
                if (AppServiceProxy.CurrentMonitorHandler?.CheckUniformityAppService?.CheckUniformityQaResultsModel?.Detail.Judgement != null)
                {
                    AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                    AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                    AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                    var record = new Record
                    {
                        Name = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.Monitor.Name,
                        DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.Monitor.DisplayName,
                        IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.Detail.Judgement,
                        DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.DoActionTime,
                        ActionType = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.ActionType.ToString(),
                        Sn = AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.Monitor.Sn,
                        Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.CheckUniformityQaResultsModel.Detail),
                    };

                    // Assigned after the monitor, user and path, like in every other save method.
                    AppServiceProxy.HistoryService.HistoryManager.Record = record;

                    try
                    {
                        if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // On this path the button handler also shows alartReportFailed after this
                        // dialog closes.
                        LogHelper.WriteLog("SaveAsPdf", ex);
                        messageTips.FillMessage(alartSaveReport);
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Differs from the other save methods by one extra condition. Besides a result model and a
        /// non-null Judgement, Detail.CheckPatternResults must hold at least one entry before
        /// anything is written to HistoryManager.
        /// </summary>
        public bool SaveCheckVisionAsPdf()
        {
            if (AppServiceProxy.CurrentMonitorHandler?.CheckVisionAppService?.CheckVisionQaResultsModel != null)
            {
                if (AppServiceProxy.CurrentMonitorHandler?.CheckVisionAppService?.CheckVisionQaResultsModel?.Detail.Judgement != null)
                {
                    // The lifted comparison makes a null list count as empty: null > 0 is false,
                    // and so is a Count of 0, while a Count of 1 or more goes on to the export.
                    // Detail itself is dereferenced with a plain dot, as in the Judgement check
                    // above.
                    if (AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel?.Detail.CheckPatternResults?.Count > 0)
                    {
                        AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                        AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                        AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                        var record = new Record
                        {
                            Name = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Monitor.Name,
                            DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Monitor.DisplayName,
                            IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Detail.Judgement,
                            DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.DoActionTime,
                            ActionType = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.ActionType.ToString(),
                            Sn = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Monitor.Sn,
                            Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Detail),
                        };

                        AppServiceProxy.HistoryService.HistoryManager.Record = record;

                        try
                        {
                            // Any status other than Succeed returns false, and the dialog is left
                            // to the caller, as in the other save methods.
                            if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("SaveAsPdf", ex);
                            messageTips.FillMessage(alartSaveReport);
                            messageTips.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        // Reached when the check has a verdict but no pattern results. The button
                        // handler then shows alartReportFailed.
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same steps and return rules as SaveCheckSensorsAsPdf, for the colour-space service's
        /// CheckColorSpaceQaResultModel.
        /// </summary>
        public bool SaveCheckColorSpaceAsPdf()
        {
            if (AppServiceProxy.CurrentMonitorHandler?.CheckColorSpaceAppService?.CheckColorSpaceQaResultModel != null)
            {
                if (AppServiceProxy.CurrentMonitorHandler?.CheckColorSpaceAppService?.CheckColorSpaceQaResultModel?.Detail.Judgement != null)
                {
                    AppServiceProxy.HistoryService.HistoryManager.Monitor = AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor;
                    AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                    AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

                    var record = new Record
                    {
                        Name = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Monitor.Name,
                        DisplayName = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Monitor.DisplayName,
                        IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Detail.Judgement,
                        DoAcitonTime = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.DoActionTime,
                        ActionType = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.ActionType.ToString(),
                        Sn = AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Monitor.Sn,
                        Detail = JsonHelper.SerializeObject(AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Detail),
                    };

                    // Overwrites any record left on the shared HistoryManager by an earlier save.
                    AppServiceProxy.HistoryService.HistoryManager.Record = record;

                    try
                    {
                        if (AppServiceProxy.HistoryService.ExportPdfReport() == Status.Succeed)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("SaveAsPdf", ex);
                        messageTips.FillMessage(alartSaveReport);
                        messageTips.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Turns the save method's bool into alartReportSuccess or alartReportFailed. It also
        /// catches anything the save method lets through, such as an exception while building the
        /// record, logs it under this handler's name and shows the failure text. The texts are read
        /// at click time, so a language change applies from the next click on.
        /// </summary>
        private void BtnSaveCheckSensorsReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckSensorsAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnSaveCheckSensorsReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern as the sensors handler, calling SaveCheckBrightnessAsPdf and logging under
        /// its own name.
        /// </summary>
        private void BtnSaveCheckBrightnessReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckBrightnessAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnSaveCheckBrightnessReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern for the Gsdf check.
        /// </summary>
        private void BtnSaveCheckGsdfReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckGsdfAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnSaveCheckGsdfReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern, calling SaveCheckColorSpaceAsPdf; its log tag uses the button's shorter
        /// Color name.
        /// </summary>
        private void BtnSaveCheckColorReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckColorSpaceAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnSaveCheckColorReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Same pattern for the uniformity check.
        /// </summary>
        private void BtnSaveCheckUniformityReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckUniformityAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnSaveCheckUniformityReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }


        /// <summary>
        /// Same pattern for the vision check. A verdict without pattern results also ends in
        /// alartReportFailed here.
        /// </summary>
        private void BtnSaveCheckVisionReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SaveCheckVisionAsPdf())
                {
                    messageTips.FillMessage(alartReportSuccess);
                    messageTips.ShowDialog();
                }
                else
                {
                    messageTips.FillMessage(alartReportFailed);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Exceptions reaching this catch come from outside the export call, because
                // SaveCheckVisionAsPdf already catches export exceptions itself.
                LogHelper.WriteLog("BtnSaveCheckVisionReport", ex);
                messageTips.FillMessage(alartReportFailed);
                messageTips.ShowDialog();
            }
        }

    }
}
