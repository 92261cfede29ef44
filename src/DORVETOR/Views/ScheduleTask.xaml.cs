/*
 * Manages the page that lists scheduled checks and adds, clears or refreshes them. The service's
 * ScheduleTaskModel is a single shared object: each add overwrites it before Add() stores it.
 * After a successful add, the same model is sent to the QA server when connected. Add_Click
 * rejects a start time within five minutes of a listed task, and the timeState field carries that
 * verdict within the click. Refreash replaces the list with the server's tasks and hands them to
 * the local service. ChangeLanguage switches the string dictionary and the two failure texts.
 */
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.ViewModels.ScheduleTask;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SOLVORIO.CommInterface;
using System.Net;

namespace DORVETOR
{
    /// <summary>
    /// ScheduleTask.xaml 的交互逻辑
    /// </summary>
    public partial class ScheduleTask : Page
    {

        /// <summary>
        /// One dialog is reused for the clear and refresh failure prompts; ChangeLanguage also
        /// switches its language.
        /// </summary>
        private MessageTips messageTips;

        /// <summary>
        /// Holds ScheduleTasks, the collection this page fills on load, appends to on add, empties
        /// on clear and replaces on refresh.
        /// </summary>
        public ScheduleTaskViewModel SchTaskViewModel { get; set; }
        #region 文本格式
        private string alartFailClear = "Failed to clear, please execute this action as administrator.";
        private string alartFailRefresh = "Fail to refresh, Please connect QA server first.";
        /// <summary>
        /// Set to false by Add_Click when a conflicting start time is found, and reset to true
        /// after the warning. Because it is a field, its value persists between clicks.
        /// </summary>
        private bool timeState = true;//控制计划时间
        #endregion

        public ScheduleTask()
        {
            InitializeComponent();
            messageTips = new MessageTips();
            SchTaskViewModel = new ScheduleTaskViewModel();
            // The combo boxes hold the enum values themselves; Add_Click reads them back by
            // turning the selected item's text into a value with Enum.Parse.
            foreach (var item in Enum.GetValues(typeof(ScheduleFrequencyEnum)))
            {
                CmbFrequency.Items.Add(item);
            }
            foreach (var item in Enum.GetValues(typeof(ScheduleType)))
            {
                CmbCheckType.Items.Add(item);
            }
            this.DataContext = SchTaskViewModel;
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
                    messageTips?.ChangeLanguage(language);//更改提示框
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";
                    alartFailClear = "清除失败，请先获取管理员权限";
                    alartFailRefresh = "刷新失败，请先连接QA服务器";
                    break;
                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(language);//更改提示框
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";
                    alartFailClear = "Failed to clear, please execute this action as administrator.";
                    alartFailRefresh = "Fail to refresh, Please connect QA server first.";
                    break;
                default:
                    break;
            }
            // As on the other pages, the matched dictionary is moved to the end of
            // MergedDictionaries so that its strings take precedence.
            var languageDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            this.Resources.MergedDictionaries.Remove(languageDictionary);
            this.Resources.MergedDictionaries.Add(languageDictionary);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The list shows the stored tasks, which the schedule poller runs.
            SchTaskViewModel.ScheduleTasks.Clear();
            // The list is refilled after the Clear above, so loading the page again does not list
            // the same tasks twice.
            foreach (var item in AppServiceProxy.ScheduleTaskAppService.ScheduleTasksModel)
            {
                SchTaskViewModel.ScheduleTasks.Add(item);
            }
        }
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // A start time and a frequency must both be chosen before the check type is examined;
            // each missing choice stops the add with a notice.
            if (string.IsNullOrEmpty(dateTimePicker1.textBlock1.Text) || string.IsNullOrEmpty(CmbFrequency.SelectedItem?.ToString()))
            {
                MessageBox.Show("Please select Frequency firstly.", "Notice", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (string.IsNullOrEmpty(CmbCheckType.SelectedItem?.ToString()))
            {
                MessageBox.Show("Please select Definition firstly.", "Notice", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            try
            {
                // Id and name prefix come from the current task count: with 3 stored tasks, Id is
                // 3 and Name is "3_<type>_<frequency>".
                AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.Id = AppServiceProxy.ScheduleTaskAppService.ScheduleTasksModel.Count;
                //此处的命名规则可以更改
                AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.Name = $"{AppServiceProxy.ScheduleTaskAppService.ScheduleTasksModel.Count}_{CmbCheckType.SelectedItem.ToString()}_{CmbFrequency.SelectedItem.ToString()}";
                AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.Frequency = (ScheduleFrequencyEnum)Enum.Parse(typeof(ScheduleFrequencyEnum), CmbFrequency.SelectedItem.ToString());
                AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.ScheduleType = (ScheduleType)Enum.Parse(typeof(ScheduleType), CmbCheckType.SelectedItem.ToString());
                // The picker text is parsed and stored as "yyyy-MM-dd HH:mm:ss". Text that cannot
                // be parsed throws, and the outer catch shows it.
                AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.StartTime = Convert.ToDateTime(dateTimePicker1.textBlock1.Text).ToString("yyyy-MM-dd HH:mm:ss");
                    // Only list items whose text splits into at least three "--" parts are
                    // compared. The third part is read as a time, which matches the layout of the
                    // names built after a successful add.
                    foreach (var item in ListViewSchedules.Items)
                    {
                        var parts = item.ToString().Split(new string[] { "--" }, StringSplitOptions.None);
                        if (parts.Length > 2)
                        {
                            DateTime listedTime = Convert.ToDateTime(parts[2]);
                            TimeSpan interval = Convert.ToDateTime(AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.StartTime) - listedTime;
                            // Hours and Days must be zero, so Minutes here is the whole difference
                            // in minutes, with seconds dropped. Examples: 10:04:59 against a
                            // listed 10:00 gives 4 and conflicts; 10:05 gives 5 and is allowed;
                            // 09:57 gives -3 and conflicts.
                            if (Math.Abs(interval.Minutes) < 5 && interval.Hours == 0 && interval.Days == 0)
                            {
                                timeState = false;
                            }
                        }
                    }
                    if (timeState)
                    {
                        // The view list gains the entry only when the local service reports Ok,
                        // using the "Check type--frequency--start" name.
                        if (AppServiceProxy.ScheduleTaskAppService.Add() == ScheduleTaskStatus.Ok)
                        {
                            var name = $"Check {AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.ScheduleType}--{AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.Frequency}--{AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.StartTime}";
                            SchTaskViewModel.ScheduleTasks.Add(new SOLVORIO.WEBQA.Client.Models.ScheduleTask
                            {
                                Name = name,
                                ScheduleType = AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.ScheduleType,
                                Frequency = AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.Frequency,
                                StartTime = AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel.StartTime,
                            });
                            try
                            {
                                // The server copy is created only while connected, with the
                                // current monitor's id. Any exception from this call is ignored,
                                // so the local add stands either way.
                                if (AppServiceProxy.ToServerAppService.IsConnected)
                                {
                                    AppServiceProxy.ToServerAppService?.ScheduleTaskManager?.Create(AppServiceProxy.CurrentMonitorHandler?.OnlineMonitor?.Monitor?.Id, AppServiceProxy.ScheduleTaskAppService.ScheduleTaskModel);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Time interval must be more than 5 minutes !");
                        // Reset so that the next click starts without the conflict flag set.
                        timeState = true;
                    }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnAddSchedule", ex);
                // Any other failure in the add, such as a start time that cannot be parsed, is
                // logged and shown as the full exception text.
                MessageBox.Show(ex.ToString(), "Warining", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view list is emptied only when the service reports Ok, so it stays in step
                // with the stored tasks.
                if (AppServiceProxy.ScheduleTaskAppService.Clear() == ScheduleTaskStatus.Ok)
                {
                    SchTaskViewModel.ScheduleTasks.Clear();
                }
            }
            catch (WebException ex)
            {
                // A WebException is only logged, with no dialog; other exceptions also show the
                // administrator-rights message.
                LogHelper.WriteLog("BtnClear", ex);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnClear", ex);
                messageTips.FillMessage(alartFailClear);
                messageTips.ShowDialog();
            }
        }

        private async void Update_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the refresh is awaited, so clicks cannot start
            // overlapping refreshes. Refreash handles its own exceptions, so a failed refresh
            // still reaches the line that re-enables it.
            BtnUpdate.IsEnabled = false;
            await Refreash();
            BtnUpdate.IsEnabled = true;
        }

        /// <summary>
        /// Replaces the list with the server's tasks, then passes that list to the local service;
        /// an exception is logged and the refresh failure shown.
        /// </summary>
        private async Task Refreash()
        {
            try
            {
                if (AppServiceProxy.ToServerAppService.IsConnected)
                {
                    //删除eis得考量服务器的处理能力，如果删除表中的信息后立马添加会报错，异步线程的执行时间快于本地软件的处理能力，添加线程先执行
                    System.Threading.Thread.Sleep(500);
                    // The Sleep above runs on the calling UI thread before any await, so the page
                    // does not respond for half a second. The list is cleared before the fetch, so
                    // a failed fetch leaves it empty.
                    SchTaskViewModel.ScheduleTasks.Clear();
                    // If the server or its manager is null, awaiting the null result throws, and
                    // the catch below shows the refresh failure.
                    foreach (var item in await AppServiceProxy.ToServerAppService?.ScheduleTaskManager?.GetAll())
                    {
                        SchTaskViewModel.ScheduleTasks.Add(item);
                    }
                    // The server list is passed to the local service. A result other than Ok ends
                    // the method without any message.
                    if (AppServiceProxy.ScheduleTaskAppService.Refresh(SchTaskViewModel.ScheduleTasks.ToList()) == ScheduleTaskStatus.Ok)
                    {
                        return;
                    }
                }
                else
                {
                    messageTips.FillMessage(alartFailRefresh);
                    messageTips.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("BtnUpdate", ex);
                messageTips.FillMessage(alartFailRefresh);
                messageTips.ShowDialog();
            }
        }
    }
}
