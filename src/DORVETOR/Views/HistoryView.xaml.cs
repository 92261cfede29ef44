/*
 * Code-behind for the history page, which lists stored check records in a grid paged 12 rows at a
 * time. The date, action-type and result combo boxes, plus a free-text box, are turned into
 * conditions on the SearchBy model owned by HistoryService. After each search, UpdateData copies
 * the service's records into a DataTable for the grid. The combo boxes are read by index, not
 * text, so a language switch can replace their item lists as long as the order of entries stays
 * the same. Double-clicking a row opens that record's PDF report, and the report is exported first
 * if the file is not found.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models.History;
using SOLVORIO.WEBQA.Client.ViewModels;
using DORVETOR.Properties;
using DORVETOR.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DORVETOR
{
    /// <summary>
    /// HistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryView : Page
    {
        #region SearchBy

        /// <summary>
        /// SearchBy is a class, because its properties are assigned through this getter. Every
        /// write in this page therefore changes the model held by HistoryService itself.
        /// </summary>
        public SearchBy SearchBy => AppServiceProxy.HistoryService.SearchByModel;

        #endregion

        #region RecordsModels

        /// <summary>
        /// Only the keys are used on this page, and the bool values are never read.
        /// </summary>
        private Dictionary<Record, bool> _recordsModels;

        #endregion


        /// <summary>
        /// These English labels are not read; the combo boxes show _selectTime.
        /// </summary>
        private string time1 = "All Dates";
        private string time2 = "LastWeek";
        private string time3 = "LastMonth";
        private string time4 = "LastThreeMonths";
        private string time5 = "LastSixMonths";
        private string time6 = "LastYear";

        /// <summary>
        /// The order of these arrays is fixed: BtnSearch_OnClick maps index 1 to 5 to the ranges 7
        /// days, 1, 3 and 6 months, and 1 year. The Chinese arrays in ChangeLanguage follow the
        /// same order.
        /// </summary>
        private string[] _selectTime = {"All Dates", "LastWeek", "LastMonth", "LastThreeMonths", "LastSixMonths", "LastYear"};

        /// <summary>
        /// Index 0, "All", means no filter, and indexes 1 to 7 map to the action-type names written
        /// in BtnSearch_OnClick.
        /// </summary>
        private string[] _selectType = {"All", "CheckOneKeyRun", "CheckBrightness", "CheckGsdf", "CheckSensors", "CheckVision", "CheckUniformity", "CheckColorSpace"};
        private string[] _selectJudgement = {"All", "Passed", "Failed"};

        public HistoryView()
        {
            InitializeComponent();           
            List<string> timelist = new List<string>();
            // Items must be empty before ItemsSource is assigned, because WPF throws if a control
            // already holds direct items.
            CbxDate.Items.Clear();
            for (int i = 0; i < _selectTime.Length; i++)
            {
                timelist.Add(_selectTime[i]);
            }
            CbxDate.ItemsSource = timelist;
            List<string> typelist = new List<string>();
            CbxActionType.Items.Clear();
            for (int i = 0; i < _selectType.Length; i++)
            {
                typelist.Add(_selectType[i]);
            }
            CbxActionType.ItemsSource = typelist;
            List<string> judgementlist = new List<string>();
            CbxResultFlag.Items.Clear();
            for (int i = 0; i < _selectJudgement.Length; i++)
            {
                judgementlist.Add(_selectJudgement[i]);
            }
            CbxResultFlag.ItemsSource = judgementlist;
            // Selecting index 0 makes each filter start at "All", which BtnSearch_OnClick treats
            // as no condition.
            if (_selectTime.Length > 1)
            {
                CbxDate.SelectedIndex = 0;
            }
            if (_selectType.Length > 1)
            {
                CbxActionType.SelectedIndex = 0;
            }
            if (_selectJudgement.Length > 1)
            {
                CbxResultFlag.SelectedIndex = 0;
            }
        }

        public void ChangeLanguage(LanguageEnum language)
        {
            // The selections are saved first because assigning a new ItemsSource resets
            // SelectedIndex. They are restored after the lists are rebuilt.
            int date = CbxDate.SelectedIndex;
            int actionType = CbxActionType.SelectedIndex;
            int judgement = CbxResultFlag.SelectedIndex;            
            // The pager control is relabelled through its own ChangeLanguage.
            gridpage.ChangeLanguage(language);
            var oldLanguageRDs = new List<ResourceDictionary>();
            foreach (var item in Resources.MergedDictionaries)
            {
                oldLanguageRDs.Add(item);
            }
            var requestedCulture = string.Empty;
            switch (language) //切换主窗口语言模板
            {
                case LanguageEnum.Chinese:
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";
                    _selectTime = new string[] {"全部", "一周内", "一个月内", "一个季度内", "半年内", "一年内" };
                    _selectType = new string[] { "全部", "一键自检", "亮度", "符合性", "传感器", "视觉", "均匀性", "色彩空间" };
                    _selectJudgement = new string[] { "全部", "通过", "失败" };
                    break;
                case LanguageEnum.English:
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";
                    _selectTime = new string[] { "All Dates", "LastWeek", "LastMonth", "LastThreeMonths", "LastSixMonths", "LastYear" };
                    _selectType = new string[] {"All", "CheckOneKeyRun", "CheckBrightness", "CheckGsdf", "CheckSensors", "CheckVision", "CheckUniformity", "CheckColorSpace" };
                    _selectJudgement = new string[] {"All", "Passed", "Failed" } ;
                    break;
            }
            List<string> timelist = new List<string>();
            for (int i = 0; i < _selectTime.Length; i++)
            {
                timelist.Add(_selectTime[i]);
            }
            CbxDate.ItemsSource = timelist;
            List<string> typelist = new List<string>();
            for (int i = 0; i < _selectType.Length; i++)
            {
                typelist.Add(_selectType[i]);
            }
            CbxActionType.ItemsSource = typelist;
            List<string> judgementlist = new List<string>();
            for (int i = 0; i < _selectJudgement.Length; i++)
            {
                judgementlist.Add(_selectJudgement[i]);
            }
            CbxResultFlag.ItemsSource = judgementlist;

            // Both languages supply arrays of equal length, so the saved index normally survives.
            // The bounds check falls back to "All" only if the lists ever differ in length.
            if(date < _selectTime.Length)
            {
                CbxDate.SelectedIndex = date;
            }
            else
            {
                CbxDate.SelectedIndex = 0;
            }
            if(actionType < _selectType.Length)
            {
                CbxActionType.SelectedIndex = actionType;
            }
            else
            {
                CbxActionType.SelectedIndex = 0;
            }
            if(judgement < _selectJudgement.Length)
            {
                CbxResultFlag.SelectedIndex = judgement;
            }
            else
            {
                CbxResultFlag.SelectedIndex = 0;
            }

            switch (language) //切换dataGrid 语言
            {
                case LanguageEnum.Chinese:
                    // The column headers are plain strings set in code, so they are replaced here
                    // rather than through the resource dictionary.
                    HTime.Header = "日期";
                    HMonitor.Header = "显示器名称";
                    HSN.Header = "序列号";
                    HTask.Header = "任务类型";
                    HJudge.Header = "是否通过";
                    break;
                case LanguageEnum.English:
                    HTime.Header = "Date Time";
                    HMonitor.Header = "Monitor Name";
                    HSN.Header = "Serial Number";
                    HTask.Header = "Task Type";
                    HJudge.Header = "Judgement";
                    break;
            }
            // This uses the same remove-and-re-add step as CalibrationView, so the selected
            // language's dictionary ends up last and takes precedence.
            var languageRD = oldLanguageRDs.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            Resources.MergedDictionaries.Remove(languageRD);
            Resources.MergedDictionaries.Add(languageRD);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The first search runs with whatever SearchBy already holds, and the results are then
            // loaded into the grid.
            AppServiceProxy.HistoryService.Search();
            _recordsModels = AppServiceProxy.HistoryService.RecordsModels;
            UpdateData();
        }

        /// <summary>
        /// 更新显示Datagrid数据
        /// </summary>
        private void UpdateData()
        {
            List<Record> listRecord = new List<Record>();
            // The dictionary is fetched again on every call, so the records from the latest
            // HistoryService.Search are shown.
            _recordsModels = AppServiceProxy.HistoryService.RecordsModels;
            foreach (KeyValuePair<Record, bool> kvp in _recordsModels)
            {
                // Each record is copied into a new Record, so the grid's table is built from
                // copies rather than the service's keys.
                Record record = new Record();
                record.Name = kvp.Key.Name;
                record.DisplayName = kvp.Key.DisplayName;
                record.Sn = kvp.Key.Sn;
                record.ActionType = kvp.Key.ActionType;
                record.IsPassed = kvp.Key.IsPassed;
                // Formatting to seconds and parsing back drops the fractional seconds, so
                // 10:15:30.750 becomes 10:15:30.
                record.DoAcitonTime = Convert.ToDateTime(kvp.Key.DoAcitonTime.ToString("yyyy-MM-dd HH:mm:ss"));
                record.Detail = kvp.Key.Detail;
                listRecord.Add(record);
            }
            // The grid is paged at 12 rows. The DataTable's column order sets the ItemArray
            // indexes read later: 1 Name, 2 DisplayName, 3 Sn, 4 time, 5 ActionType, 6 IsPassed, 7
            // Detail.
            gridpage.ShowPages(datagrid, listRecord.ToDataTable(), 12);
        }
       
        /// <summary>
        /// 按所选条件查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {          
            // The range always ends at the moment of the click. A start of one month back from the
            // 31st lands on the last day of the previous month, because AddMonths clamps the day.
            var endDate = DateTime.Now;
            SearchBy.ByDurationTime.EndDate = endDate;
            switch (CbxDate.SelectedIndex)
            {
                case 1:
                    SearchBy.ByDurationTime.StartDate = endDate.AddDays(-7);
                    break;
                case 2:
                    SearchBy.ByDurationTime.StartDate = endDate.AddMonths(-1);
                    break;
                case 3:
                    SearchBy.ByDurationTime.StartDate = endDate.AddMonths(-3);
                    break;
                case 4:
                    SearchBy.ByDurationTime.StartDate = endDate.AddMonths(-6);
                    break;
                case 5:
                    SearchBy.ByDurationTime.StartDate = endDate.AddYears(-1);
                    break;
                // Index 0, "All Dates", and an empty selection (-1) clear both ends, and
                // ExecuteSearch then treats the date as no condition.
                default:
                    SearchBy.ByDurationTime.StartDate = null;
                    SearchBy.ByDurationTime.EndDate = null;
                    break;
            }
            // Internal action names are written here whatever language the combo box shows. Index
            // 0 writes an empty string, meaning any type.
            switch (CbxActionType.SelectedIndex)
            {
                case 1:
                    SearchBy.ByActionType = "CheckOneKeyRun";
                    break;
                case 2:
                    SearchBy.ByActionType = "CheckBrightness";
                    break;
                case 3:
                    SearchBy.ByActionType = "CheckGsdf";
                    break;
                case 4:
                    SearchBy.ByActionType = "CheckSensor";
                    break;
                case 5:
                    SearchBy.ByActionType = "CheckVision";
                    break;
                case 6:
                    SearchBy.ByActionType = "CheckUniformity";
                    break;
                case 7:
                    SearchBy.ByActionType = "CheckColorSpace";
                    break;
                default:
                    SearchBy.ByActionType = "";
                    break;
            }
            // Index 1 ("Passed") filters on true and index 2 ("Failed") on false. Anything else
            // leaves the flag null, meaning either result.
            if (CbxResultFlag.SelectedIndex == 1)
                SearchBy.ByResultFlag = true;
            else
                if (CbxResultFlag.SelectedIndex == 2)
                SearchBy.ByResultFlag = false;
            else
                SearchBy.ByResultFlag = null;
            SearchBy.ByString = TbxInput.Text.Trim();
            ExecuteSearch();
        }

        /// <summary>
        /// 校验条件有效性, 查询并更新Datagrid 
        /// </summary>
        private void ExecuteSearch()
        {
            // IsIgnoreConditions is set only when every criterion is empty. A date range counts
            // only when both ends are set, so a leftover EndDate with no StartDate adds no
            // condition.
            SearchBy.IsIgnoreConditions = false;
            if ((SearchBy.ByActionType == null || SearchBy.ByActionType.Equals(""))
              && (SearchBy.ByString == null || SearchBy.ByString.Equals(""))
              && (SearchBy.ByName == null || SearchBy.ByName.Equals(""))
              && (!SearchBy.ByDurationTime.StartDate.HasValue || !SearchBy.ByDurationTime.EndDate.HasValue)
              && !SearchBy.ByResultFlag.HasValue)
            {
                SearchBy.IsIgnoreConditions = true;
            }
            // The service reads the updated SearchBy, and UpdateData then rebuilds the grid from
            // its refreshed records.
            AppServiceProxy.HistoryService.Search();
            UpdateData();
        }

        /// <summary>
        /// 下拉框选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbxResultFlag_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void CbxActionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 清除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Clean(object sender, RoutedEventArgs e)
        {
            // The combo boxes are reset to index 0, "All" in either language.
            CbxActionType.SelectedIndex = 0;
            // ByDurationTime.EndDate is not cleared here. ExecuteSearch still treats the date as
            // no condition, because StartDate is null.
            CbxDate.SelectedIndex = 0;
            CbxResultFlag.SelectedIndex = 0;
            TbxInput.Text = "";
            SearchBy.ByActionType = "";
            SearchBy.ByDurationTime.StartDate = null;
            // ByName is cleared here, even though it is not set elsewhere in this page.
            SearchBy.ByName = "";
            SearchBy.ByResultFlag = null;
            SearchBy.ByString = "";
            ExecuteSearch();
        }

        /// <summary>
        /// 查看pdf局部信息
        /// </summary>
        /// <param name="selectedRow"></param>
        private bool SaveAsPdf(DataRowView selectedRow)
        {
            try
            {
                // The record is rebuilt from the row's columns by index, so these indexes must
                // match the DataTable layout produced in UpdateData.
                var currentRecord = new Record
                {
                    Name = selectedRow.Row.ItemArray[1].ToString(),
                    DisplayName = selectedRow.Row.ItemArray[2].ToString(),
                    IsPassed = selectedRow.Row.ItemArray[6].ToString(),
                    DoAcitonTime = Convert.ToDateTime(selectedRow.Row.ItemArray[4]),
                    ActionType = selectedRow.Row.ItemArray[5].ToString(),
                    Sn = selectedRow.Row.ItemArray[3].ToString(),
                    Detail = selectedRow.Row.ItemArray[7].ToString()
                };
                // HistoryManager's Record, Monitor, User and ReportPath are all set before
                // ExportPdfReport is called. The monitor is rebuilt from only the record's name
                // and serial number.
                AppServiceProxy.HistoryService.HistoryManager.Record = currentRecord;
                AppServiceProxy.HistoryService.HistoryManager.Monitor = new SOLVORIO.WEBQA.Client.Models.Monitor()
                {
                    Name = currentRecord.Name,
                    Sn = currentRecord.Sn
                };
                AppServiceProxy.HistoryService.HistoryManager.User = AppServiceProxy.UserAppService.UserInformationModel;
                AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;
                // True is returned only for Status.Succeed. Any other status returns false, and an
                // exception is logged and also returns false.
                if (AppServiceProxy.HistoryService.ExportPdfReport() == SOLVORIO.WEBQA.Client.Models.Status.Succeed)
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
                return false;
            }
        }

        private void datagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The element under the cursor is walked up the visual tree until a DataGridRow is
            // found. Double-clicks on headers or empty grid space find no row and do nothing.
            if (sender is DataGrid dataGrid)
            {
                //获取当前鼠标位置的DataGirdRow
                Point point = e.GetPosition(dataGrid);               
                // 测试点击处是否是dataGridRow
                DependencyObject dep = (DependencyObject)dataGrid.InputHitTest(point);
                while (dep != null)
                {
                    if (dep is DataGridRow) //找到，进行相应的功能
                    {
                        try
                        {
                            // The row's data comes from the grid's SelectedItem, not from the
                            // DataGridRow found by the hit test.
                            var currentRow = datagrid.SelectedItem as DataRowView;//赋初值作为比较                          
                            DateTime inputDate = Convert.ToDateTime(currentRow.Row.ItemArray[4]);//读取日期
                            // The name follows the pattern
                            // yyyyMMdd-HH.mm.ss_Name_Sn_ActionType_IsPassed.PDF, built from
                            // columns 4, 1, 3, 5 and 6, and it is looked up in the configured
                            // history folder.
                            string fileName = inputDate.ToString("yyyyMMdd-HH.mm.ss") + "_" + currentRow.Row.ItemArray[1].ToString()
                                              + "_" + currentRow.Row.ItemArray[3].ToString() + "_" + currentRow.Row.ItemArray[5].ToString()
                                              + "_" + currentRow.Row.ItemArray[6].ToString() + ".PDF";
                            //获取定制路径下文件信息
                            AppServiceProxy.HistoryService.HistoryManager.ReportPath = AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;
                            //获取定制路径+文件名信息
                            string toPath = AppServiceProxy.HistoryService.HistoryManager.ReportPath + "\\" + fileName;
                            if (File.Exists(toPath))//判断该路径下是否存在文件
                            {
                                //存在直接打开
                                try
                                {
                                    // Process.Start opens the file with its associated
                                    // application. A failure when the file already exists is
                                    // swallowed, so no message is shown.
                                    Process.Start(toPath);
                                }
                                catch
                                {
                                }
                            }
                            else//不存在，创建pdf文档进行添加
                            {
                                // The result of SaveAsPdf is ignored. If the export fails,
                                // Process.Start throws, and the outer catch logs and shows it.
                                SaveAsPdf(currentRow);
                                Process.Start(toPath);
                            }

                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("datagrid_MouseDoubleClick", ex);
                            new MessageTips(ex.Message).ShowDialog();
                        }
                        // Handling stops at the first row found, whether or not opening the report
                        // succeeded.
                        return;
                    }
                    dep = VisualTreeHelper.GetParent(dep);
                }
            }
        }

        private void datagrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops MouseDown from bubbling past the grid to its
            // ancestors.
            e.Handled = true;
        }
        private void TbxInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // The trimmed text is also written to SearchBy when the box loses focus, so it is
            // already in the model before the next search.
            SearchBy.ByString = TbxInput.Text.Trim();
        }
    }
}
