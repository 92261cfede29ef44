/*
 * Hosts the QA screens of a WPF client: one page per section is built once, kept in a name-keyed
 * map and shown in a frame when a navigation button is clicked. Load initialises the shared
 * AppServiceProxy, builds a Monitor from JSON the host returns, verifies the license and refreshes
 * the proxy while holding the CommWebQA conflict claim. Start runs the chosen ActionType through
 * DoActionType. Status events from the proxy drive progress, results, record saving, PDF export,
 * email and server posts, and release the claim. Server commands and a minute-by-minute schedule
 * loop can also start checks.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Application.Monitor;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.About;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;
using SOLVORIO.WEBQA.Client.Models.Settings;
using SOLVORIO.WEBQA.Client.Models.ToServer;
using DORVETOR.ViewModels;
using DORVETOR.Views;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZedGraph;

namespace DORVETOR
{
    /// <summary>
    /// QA.xaml 的交互逻辑
    /// </summary>
    public partial class QA : UserControl
    {
        /// <summary>
        /// Each page is created once in the constructor and reused on every navigation, so whatever
        /// a page shows or holds survives switching between sections.
        /// </summary>
        private OverallView _overallView;
        private SingleView _singleView;
        private CalibrationView _calibrationView;
        private HistoryView _historyView;
        private SettingsView _settingsView;
        private ScheduleTask _scheduleTaskView;
        /// <summary>
        /// A new Vision window is created for every vision check in DoActionType; this field holds
        /// the latest one and stays null until the first vision check runs.
        /// </summary>
        private Vision _checkVisionServiceView;
        /// <summary>
        /// Loaded from the local database in Load. After a successful verification it carries the
        /// accepted license key, which ExecuteVerifyLicense writes back to the database.
        /// </summary>
        private AboutInformation _aboutInfo;
        /// <summary>
        /// One dialog instance is reused for every alert. Callers fill the text with FillMessage
        /// and then call ShowDialog, which blocks until the user closes it.
        /// </summary>
        private MessageTips messageTips;
        /// <summary>
        /// The keys are the literal strings used by the click handlers and the schedule code. A key
        /// spelled differently there would throw KeyNotFoundException when indexing.
        /// </summary>
        private Dictionary<string, Page> _allNavigateViews;
        /// <summary>
        /// Backing field for the lazily created single instance returned by Instance.
        /// </summary>
        private static QA _instance;

        /// <summary>
        /// 给页面赋值用的
        /// </summary>
        public void ChangeLanguage(LanguageEnum language)
        {
            // Stored so that later SetConflict calls and each new Vision window use the language
            // chosen here.
            _language = language;
            _overallView.ChangeLanguage(language);
            _singleView.ChangeLanguage(language);
            _calibrationView.ChangeLanguage(language);
            _historyView.ChangeLanguage(language);
            _settingsView.ChangeLanguage(language);
            _scheduleTaskView.ChangeLanguage(language);
            AppServiceProxy.ChangeLanguage(language);
            // The merged dictionaries are copied into a separate list first, because the
            // collection itself is changed by the remove and add at the end of this method.
            List<ResourceDictionary> source = new List<ResourceDictionary>();
            foreach (var dictionary in Resources.MergedDictionaries)
            {
                source.Add(dictionary);
            }
            // Only the Chinese and English branches pick a string-resource path and replace the
            // alert texts. Any other language leaves every alert text and the path untouched.
            string requestedCulture = String.Empty;
            switch (language)
            {
                case LanguageEnum.Chinese:
                    {
                        messageTips?.ChangeLanguage(language);
                        requestedCulture = @"Resources\Styles\StringResource.zh-CN.xaml";
                        MainWindowViewModel.HasLicense = "证书验证失败，请检查证书.";
                        AboutForm.AboutMassage.Text = "请联系巨鲨显示器厂商获取质控模块的证书。";
                        alartChooseSensor = "当前功能不支持前置传感器，请选择其他传感器！";
                        alartUser = "请注册用户信息以连接服务器";
                        alartNotice = "通知";
                        alartConnectServer = "如果您需要连接到服务器，请检查巨鲨显示器和服务器IP配置";
                        alartLicenseFail = "您有一项QA的计划任务，但是您当前未通过License验证";
                        alartIsRunning = "另一项操作正在进行中";
                        alartFail = "检测不到任何显示器连接";
                        alartPathology = "该功能仅对病理显示器开放";
                        alartprivileges = "请关闭比QA更高权限的应用";
                        alartCalibration = "请选择‘标准DICOM符合性’或‘标准色彩空间’其中一项";
                        alartLoginFailed = "当前用户无法连接至服务器！";
                        alartWebsocketConnectFailed = "无法通过Websocket连接至服务器";
                    }
                    break;
                case LanguageEnum.English:
                    {
                        messageTips?.ChangeLanguage(language);
                        requestedCulture = @"Resources\Styles\StringResource.en-US.xaml";
                        MainWindowViewModel.HasLicense = "Activation failed, please check License.";
                        AboutForm.AboutMassage.Text = "Please contact the SOLVORIO display manufacturer for the license of quality control module.";
                        alartChooseSensor = "This action does't support Front Sensor, Please select other sensors in the Settings.";
                        alartUser = "Please enroll user information to connect WEBQA server.";
                        alartNotice = "Notice";
                        alartConnectServer = "If you need to connect to server, please check the configration of SOLVORIO monitor and Server IP";
                        alartLicenseFail = "You have a scheduled task for QA, but you are currently not licensed";
                        alartIsRunning = "Another operation is running.";
                        alartFail = "Can't find any monitors on this client.";
                        alartPathology = "This function is only open to pathological display.";
                        alartprivileges = "Please close applications with higher privileges than QA";
                        alartCalibration = "Please choose either 'Calibration DICOM 3.14' or 'Calibration Color Space'";
                        alartLoginFailed = "The current user cannot connect to the server";
                        alartWebsocketConnectFailed = "The Websocket cannot connect to the server";
                    }
                    break;
                default:
                    break;
            }
            // The matching dictionary is removed and then added again, which moves it to the end
            // of the merged list. WPF looks resource keys up from the last merged dictionary
            // first, so the strings of the requested culture take precedence over those of the
            // other culture.
            var removedResource = source.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            Resources.MergedDictionaries.Remove(removedResource);
            Resources.MergedDictionaries.Add(removedResource);
        }


        /// <summary>
        /// English defaults, in use until ChangeLanguage switches language. Each alert string below
        /// is shown through messageTips or the status line when its condition arises.
        /// </summary>
        private string alartprivileges = "Please close applications with higher privileges than QA";
        private string alartPathology = "This function is only open to pathological display.";
        private string alartFail = "Can't find any monitors on this client.";
        private string alartIsRunning = "Another operation is running.";
        private string alartLicenseFail = "You have a scheduled task for QA, but you are currently not licensed";
        private string alartConnectServer = "If you need to connect to server, please check the configration of SOLVORIO monitoer and Server IP";
        private string alartUser = "Please enroll user information to connect WEBQA server.";
        private string alartNotice = "Notice";
        private string alartChooseSensor = "This action does't support Front Sensor, Please select other sensors in the Settings.";
        private string alartCalibration = "You must choose either 'Calibration DICOM 3.14' or 'Calibration Color Space'";
        private string alartLoginFailed = "The current user cannot connect to the server";
        private string alartWebsocketConnectFailed = "The Websocket cannot connect to the server";

        /// <summary>
        /// Gets instance
        /// </summary>
        public static QA Instance 
        {
            // The constructor is private, so this getter is the only way to obtain the control.
            // The first access creates the instance, and every later access returns that same
            // object.
            get
            {
                if (_instance == null)
                {
                    _instance = new QA();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The action Start runs and Cancel stops. Selection handlers change it only while
        /// AppServiceProxy is not running, so during a run it still names the running action and
        /// Cancel targets that one.
        /// </summary>
        public ActionType CurrentActionType { get; set; } = ActionType.CheckOneKeyRun;

        /// <summary>
        /// Tracks the user's latest selection even during a run. StartBtn_Click copies it into
        /// CurrentActionType when the proxy is idle, so a selection made mid-run is honoured at the
        /// next Start.
        /// </summary>
        private ActionType _currentActionTypeIgnoryIsRuning = ActionType.CheckSensors;

        /// <summary>
        /// Set true in the constructor. The schedule polling loop runs for as long as it stays true
        /// and checks it again after every one-second wait.
        /// </summary>
        public bool IsRuning { get; private set; }

        /// <summary>
        /// Gets or sets monitor
        /// </summary>
        public SOLVORIO.WEBQA.Client.Models.Monitor Monitor { get; set; }

        /// <summary>
        /// Gets or sets viewmodel
        /// </summary>
        public QAViewModel MainWindowViewModel { get; set; }
        
        /// <summary>
        /// Created once in the constructor. Its HasLicense state gates the refresh in Load and
        /// VerifyBtn_Click, and SetLicenseState(false) forces verification to run again.
        /// </summary>
        public SOLVORIO.WEBQA.Client.CheckLicense CheckLicense { get; }

        /// <summary>
        /// False until the first Loaded event, which opens the Settings page with Start hidden and
        /// then sets it to true.
        /// </summary>
        public bool IsFirstLoaded { get; set; }

        /// <summary>
        /// The most characters the license text box accepts through typing; tb_PreviewTextInput
        /// enforces it.
        /// </summary>
        private int MasLength = 20;

        /// <summary>
        /// Defaults to English until ChangeLanguage is called. It is passed to SetConflict and to
        /// each new Vision window.
        /// </summary>
        private LanguageEnum _language = LanguageEnum.English;

        private QA()
        {
            // Builds the named XAML elements, such as mainFrame, the navigation buttons and
            // StartBtn, that every handler below uses.
            InitializeComponent();
            messageTips = new MessageTips();
            _overallView = new OverallView();
            _singleView = new SingleView();
            _calibrationView = new CalibrationView();
            _historyView = new HistoryView();
            _settingsView = new SettingsView();
            _scheduleTaskView = new ScheduleTask();
            // The map is filled with the exact keys the handlers index, one per navigable page.
            _allNavigateViews = new Dictionary<string, Page>();
            _allNavigateViews.Add("OverallView", _overallView);
            _allNavigateViews.Add("SingleView", _singleView);
            _allNavigateViews.Add("CalibrationView", _calibrationView);
            _allNavigateViews.Add("HistoryView", _historyView);
            _allNavigateViews.Add("SettingsView", _settingsView);
            _allNavigateViews.Add("ScheduleTask", _scheduleTaskView);
            MainWindowViewModel = new QAViewModel();
            CheckLicense = new SOLVORIO.WEBQA.Client.CheckLicense();
            // Selection changes inside SingleView update the action types through the same
            // idle-only rule as the navigation handlers.
            _singleView.SingleCheckChanged += _singleView_SingleCheckChanged;
            IsRuning = true;
            // Binding to the view model lets the XAML show Status and other view-model values that
            // the handlers set.
            DataContext = MainWindowViewModel;
        }

        private void _singleView_SingleCheckChanged(object sender, ActionType e)
        {
            // While a run is in progress CurrentActionType is left alone so Cancel still targets
            // the running action. The shadow field always takes the new choice.
            if (!AppServiceProxy.IsRuning)
            {
                CurrentActionType = e;
            }
            _currentActionTypeIgnoryIsRuning = e;
        }

        /// <summary>
        /// Returns null when there is no monitor API instance or when either host read deserialises
        /// to null. Otherwise it makes two host reads, one for basic information and one for the
        /// function list, and combines them into a Monitor bound to that API.
        /// </summary>
        public SOLVORIO.WEBQA.Client.Models.Monitor InitMonitor()
        {
            var moniorApi = WebqaMonitorHelper.GetMoniorApiInstance();
            if (moniorApi != null)
            {
                var monitorInfo = GetMonitorInfoByHost();
                var monitorFuncitonInfo = GetMonitorFuncitonInfoByHost();
                if (monitorInfo != null && monitorFuncitonInfo != null)
                {
                    // Each host function flag is copied field by field into the client's flag
                    // model. The Monitor keeps this model as FunctionList, and DoActionType reads
                    // its ThreeDLut value.
                    MonitorFunctionFlags funcitonFlags = new MonitorFunctionFlags
                    {
                        BackLightStableFunctionFlag = monitorFuncitonInfo.backLightStable,
                        EnvLightAutoAdaptFunctionFlag = monitorFuncitonInfo.envLightAutoAdapt,
                        EnvLightOffset = monitorFuncitonInfo.envLightOffset,
                        ReadPictureLight = monitorFuncitonInfo.xRayLight,
                        CGAfunction = monitorFuncitonInfo.CGA,
                        FocusLightFunction = monitorFuncitonInfo.focusLight,
                        BodySensorFunctionFlag = monitorFuncitonInfo.bodySensor,
                        TemprateSensorFunctionFlag = monitorFuncitonInfo.temprateSensor,
                        Fan = monitorFuncitonInfo.fan,
                        SingleAndDoubleScreen = monitorFuncitonInfo.singleAndDoubleScreen,
                        KeyLight = monitorFuncitonInfo.keyBoradLight,
                        FrontSensorFunctionFlag = monitorFuncitonInfo.frontSensor,
                        InsertPic = monitorFuncitonInfo.insertPic,
                        SmartTouch = monitorFuncitonInfo.smartTouch,
                        RealTimeLut = monitorFuncitonInfo.realTimeLut,
                        ThreeDLut = monitorFuncitonInfo._3DLut,
                        SLE = monitorFuncitonInfo.SLE,
                    };
                    // Strings are built from the host values. For example, a resolution of 1920 by
                    // 1080 becomes "1920*1080", and a size of 520 by 320 becomes
                    // "W:520,H:320(mm)".
                    SOLVORIO.WEBQA.Client.Models.Monitor monitor = new SOLVORIO.WEBQA.Client.Models.Monitor() 
                    {
                        Name = monitorInfo.DisplayName,
                        IsSolvorioMonitor = true,
                        Sn = monitorInfo.SN,
                        MaxResolution = monitorInfo.ResolutionWidth + "*" + monitorInfo.ResolutionHeight,
                        WxHx = "W:" + monitorInfo.MonitorWidth + ",H:" + monitorInfo.MonitorHeight+"(mm)",
                        DisplayName = monitorInfo.DisplayName,
                        FunctionList = funcitonFlags,
                        MonitorHandler = new SOLVORIO.WEBQA.Client.Models.Monitors.MonitorHandler() { ActionRule = ActionRule.Monitor, MonitorApi = moniorApi },
                        PlatForm = monitorInfo.platform
                    };
                    return monitor;
                }
            }
            return null;
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first load forces the Settings page, unchecks the other navigation buttons
            // and hides Start. Later loads keep whatever page was showing.
            if (!IsFirstLoaded)
            {
                mainFrame.Navigate(_allNavigateViews["SettingsView"]);
                OverallBtn.IsChecked = false;
                SingleBtn.IsChecked = false;
                CalibrateBtn.IsChecked = false;
                HistoryBtn.IsChecked = false;
                SettingsBtn.IsChecked = true;
                ScheduleByn.IsChecked = false;
                StartBtn.Visibility = Visibility.Hidden;
                IsFirstLoaded = true;
            }
            // Runs on every Loaded event. Its boolean result is not used here; the schedule path
            // uses it to decide whether to proceed.
            Load();
        }
        /// <summary>
        /// Returns true only when a monitor exists, the license is valid and the proxy has been
        /// refreshed, either just now or earlier. The first call initialises the proxy and
        /// subscribes the status handlers once, guarded by IsInitialed. Later calls rebuild the
        /// Monitor only when the host reports a different display name.
        /// </summary>
        private bool Load()
        {
            if (!AppServiceProxy.IsInitialed)
            {

                AppServiceProxy.Initialize();
                AppServiceProxy.QAExecutionStatusChanged += AppServiceProxy_QAExecutionStatusChanged;
                AppServiceProxy.ConnectedStatusChanged += ConnectToServerControl_ConnectedStatusChanged;
                // About information is read before InitMonitor so that the stored license key can
                // be filled into the text box below.
                _aboutInfo = LoaclDbHepler.WEBQADAL.GetAboutInformation();
                Monitor = this.InitMonitor();
            }
            else
            {
                var monitorInfo = this.GetMonitorInfoByHost();
                if (monitorInfo != null)
                {
                    // The display name is compared to detect a different monitor. A null Monitor
                    // from an earlier failed read also triggers a rebuild.
                    if (Monitor==null||Monitor.Name != monitorInfo.DisplayName)
                    {
                        _aboutInfo = LoaclDbHepler.WEBQADAL.GetAboutInformation();
                        Monitor = this.InitMonitor();
                        // The license state is reset because verification takes the monitor
                        // serial. A new monitor must pass VerifyLicense again before the proxy is
                        // refreshed.
                        CheckLicense.SetLicenseState(false);

                    }

                }
            }
            if (Monitor != null)
            {
                // The stored key is filled in first, so that ExecuteVerifyLicense below can verify
                // without the user typing it again.
                if (_aboutInfo != null && !string.IsNullOrWhiteSpace(_aboutInfo.Key))
                {
                    LicenseCode.Text = _aboutInfo.Key;
                }
                // HasLicense is tested a second time after verifying, because ExecuteVerifyLicense
                // may have changed the state through CheckLicense.VerifyLicense.
                if (!CheckLicense.HasLicense)
                {
                    this.ExecuteVerifyLicense();
                }
                if (CheckLicense.HasLicense)
                {
                    if (!AppServiceProxy.IsRefreshed)
                    {
                        // The refresh happens only while the CommWebQA claim is held. The claim is
                        // released in both branches, so it is never kept after Load returns.
                        if (SetConflict(FunctionEnum.CommWebQA, _language) == FunctionEnum.Successed)
                        {
                            AppServiceProxy.Refresh(Monitor);
                            ReleaseConflict(FunctionEnum.CommWebQA);
                            return true;
                        }
                        else
                        {
                            ReleaseConflict(FunctionEnum.CommWebQA);
                            return false;
                        }

                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Each navigation handler follows the same pattern: navigate, uncheck the other navigation
        /// buttons, and show Start only on pages that run an action. One-key run is chosen for both
        /// action fields, with CurrentActionType changed only when the proxy is idle.
        /// </summary>
        private void Overall_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(_allNavigateViews["OverallView"]);
            SingleBtn.IsChecked = false;
            CalibrateBtn.IsChecked = false;
            HistoryBtn.IsChecked = false;
            SettingsBtn.IsChecked = false;
            ScheduleByn.IsChecked = false;
            StartBtn.Visibility = Visibility.Visible;
            if (!AppServiceProxy.IsRuning)
            {
                CurrentActionType = ActionType.CheckOneKeyRun;
            }
            _currentActionTypeIgnoryIsRuning = ActionType.CheckOneKeyRun;
        }

        private void Signal_Click(object sender, RoutedEventArgs e)
        {
            // Navigation itself does not depend on whether a run is in progress; only the action
            // types below do.
            mainFrame.Navigate(_allNavigateViews["SingleView"]);
            OverallBtn.IsChecked = false;
            CalibrateBtn.IsChecked = false;
            HistoryBtn.IsChecked = false;
            SettingsBtn.IsChecked = false;
            ScheduleByn.IsChecked = false;
            StartBtn.Visibility = Visibility.Visible;
            if (!AppServiceProxy.IsRuning)
            {
                // Indices 0 to 5 follow the order of the SingleView tabs, as SingleView maps them:
                // uniformity, colour space, GSDF, sensors, vision, brightness. Any other index
                // leaves the action unchanged.
                switch (_singleView.SingleTab.SelectedIndex)
                {
                    case 0:
                        {
                            CurrentActionType = ActionType.CheckUniformity;
                        }
                        break;
                    case 1:
                        {
                            CurrentActionType = ActionType.CheckColorSpace;
                        }
                        break;
                    case 2:
                        {
                            CurrentActionType = ActionType.CheckGsdf;
                        }
                        break;
                    case 3:
                        {
                            CurrentActionType = ActionType.CheckSensors;
                        }
                        break;
                    case 4:
                        {
                            CurrentActionType = ActionType.CheckVision;
                        }
                        break;
                    case 5:
                        {
                            CurrentActionType = ActionType.CheckBrightness;
                        }
                        break;
                    default:
                        break;
                }
            }
            // This repeats the mapping for the shadow field without the idle check, so the latest
            // tab is remembered even during a run. An index outside 0 to 5 leaves it unchanged.
            switch (_singleView.SingleTab.SelectedIndex)
            {
                case 0:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckUniformity;
                    }
                    break;
                case 1:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckColorSpace;
                    }
                    break;
                case 2:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckGsdf;
                    }
                    break;
                case 3:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckSensors;
                    }
                    break;
                case 4:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckVision;
                    }
                    break;
                case 5:
                    {
                        _currentActionTypeIgnoryIsRuning = ActionType.CheckBrightness;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses DICOM or 3D LUT calibration from the two check boxes on the calibration page.
        /// </summary>
        private void Calibrate_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(_allNavigateViews["CalibrationView"]);
            OverallBtn.IsChecked = false;
            SingleBtn.IsChecked = false;
            HistoryBtn.IsChecked = false;
            SettingsBtn.IsChecked = false;
            ScheduleByn.IsChecked = false;
            StartBtn.Visibility = Visibility.Visible;
            if (!AppServiceProxy.IsRuning)
            {
                // When neither box is checked and the proxy is idle, DICOM is checked and chosen,
                // so the page never starts with no calibration type.
                if (_calibrationView.IsCaliDicom.IsChecked.Value)
                {
                    CurrentActionType = ActionType.CalibrationDicom;
                }
                else if (_calibrationView.IsCali3DLut.IsChecked.Value)
                {
                    CurrentActionType = ActionType.Calibration3DLut;
                }
                else
                {
                    _calibrationView.IsCaliDicom.IsChecked = true;
                    CurrentActionType = ActionType.CalibrationDicom;
                }
            }
            // During a run with neither box checked, the shadow field keeps its previous value.
            // When idle, DICOM was checked above, so it is chosen here.
            if (_calibrationView.IsCaliDicom.IsChecked.Value)
            {
                _currentActionTypeIgnoryIsRuning = ActionType.CalibrationDicom;
            }
            else if (_calibrationView.IsCali3DLut.IsChecked.Value)
            {
                _currentActionTypeIgnoryIsRuning = ActionType.Calibration3DLut;
            }
        }

        /// <summary>
        /// History, Settings and Schedule pages hide Start and leave both action fields unchanged.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(_allNavigateViews["HistoryView"]);
            OverallBtn.IsChecked = false;
            SingleBtn.IsChecked = false;
            CalibrateBtn.IsChecked = false;
            SettingsBtn.IsChecked = false;
            ScheduleByn.IsChecked = false;
            StartBtn.Visibility = Visibility.Hidden;
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(_allNavigateViews["SettingsView"]);
            OverallBtn.IsChecked = false;
            SingleBtn.IsChecked = false;
            CalibrateBtn.IsChecked = false;
            HistoryBtn.IsChecked = false;
            ScheduleByn.IsChecked = false;
            StartBtn.Visibility = Visibility.Hidden;
        }

        private void Schedule_Click(object sender, RoutedEventArgs e)
        {
            mainFrame.Navigate(_allNavigateViews["ScheduleTask"]);
            OverallBtn.IsChecked = false;
            SingleBtn.IsChecked = false;
            CalibrateBtn.IsChecked = false;
            HistoryBtn.IsChecked = false;
            SettingsBtn.IsChecked = false;
            StartBtn.Visibility = Visibility.Hidden;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help popup defined in XAML.
            HelpDialog.IsOpen = true;
        }

        /// <summary>
        /// Manual license check from the license view. After a successful verification it refreshes
        /// the proxy under the CommWebQA claim, like Load does, skipping the refresh when there is
        /// no Monitor but still releasing the claim.
        /// </summary>
        private void VerifyBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ExecuteVerifyLicense();
            if (!AppServiceProxy.IsRefreshed && CheckLicense.HasLicense)
            {
                if (SetConflict(FunctionEnum.CommWebQA, _language) == FunctionEnum.Successed)
                {
                    if (Monitor != null)
                    {
                        AppServiceProxy.Refresh(Monitor);
                    }
                    ReleaseConflict(FunctionEnum.CommWebQA);
                }
                else
                {
                    ReleaseConflict(FunctionEnum.CommWebQA);
                }
            }
        }

        private void ExecuteVerifyLicense()
        {
            // Surrounding spaces are trimmed before the check, so a code made only of spaces
            // counts as empty.
            string licenseCode = LicenseCode.Text.Trim();
            if (String.IsNullOrEmpty(licenseCode))
            {
                // With no code the error message is hidden and nothing else changes. The license
                // and main views keep their current visibility. The value returned by the lambda
                // is not used.
                Dispatcher.Invoke(() =>
                {
                    LicenseMessage.Visibility = Visibility.Hidden;
                    return Visibility.Hidden;
                });
                return;
            }
            // The license is checked against the monitor serial. Without a Monitor, null is passed
            // as the serial.
            var solvedResult = CheckLicense.VerifyLicense(licenseCode, Monitor?.Sn);
            if (solvedResult)
            {
                // On success the key is stored in the about information and saved to the local
                // database, so Load can fill it in and verify it again on later starts.
                _aboutInfo.Key = licenseCode;
                LoaclDbHepler.WEBQADAL.SetAboutInformation(_aboutInfo);
                LicenseView.Visibility = Visibility.Hidden;
                MainView.Visibility = Visibility.Visible;
            }
            else
            {
                // On failure the license view replaces the main view and the error message is
                // shown.
                LicenseView.Visibility = Visibility.Visible;
                MainView.Visibility = Visibility.Hidden;
                Dispatcher.Invoke(() =>
                {
                    LicenseMessage.Visibility = Visibility.Visible;
                    return Visibility.Visible;
                });
            }
        }

        /// <summary>
        /// Amount check
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The length is checked before the content. With MasLength at 20 and 20 characters
            // already entered, any further input is blocked, whatever it is.
            if ((sender as TextBox).Text.Length >= MasLength)
            {
                // 汉字无法根据长度设置TextBox最大长度，只能在输入时进行判断，超出最大长度时标记事件已经处理，不显示输入内容
                e.Handled = true;
                return;
            }

            // Only ASCII letters and digits are let through, case-insensitively. For example, "a"
            // and "7" pass, and "-" or a space is rejected by setting Handled.
            Regex re = new Regex("(?i)^[0-9A-Z]+$");
            e.Handled = !re.IsMatch(e.Text);
        }

        /// <summary>
        /// The proxy reports a run as a sequence of status strings, each handled by its own
        /// independent if: begin, execute, repeated progress, success, finish, cancel, print.
        /// Unknown strings are ignored. UI elements are changed through Dispatcher.Invoke, and
        /// conflict release happens on Finish and ExcuteFinish.
        /// </summary>
        private void AppServiceProxy_QAExecutionStatusChanged(object sender, ExecutionStatus e)
        {
            if (e.CurrentStatus.Equals("ExcuteBegin"))
            {
                // At the start of a run, Start is shown checked and the progress bar is reset.
                this.SetStartButton(true);
                this.SetProgressBar(0);
            }
            if (e.CurrentStatus.Equals("Excute"))
            {
                // For single checks nothing happens at this stage. One-key run shows the spinners
                // of its selected sub-checks, and each calibration shows its own flag.
                switch (e.ActionType)
                {
                    case ActionType.CheckBrightness:
                    case ActionType.CheckGsdf:
                    case ActionType.CheckSensors:
                    case ActionType.CheckUniformity:
                    case ActionType.CheckVision:
                    case ActionType.CheckColorSpace:
                        {
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            IsShowRuningFlag(e.ActionType, true);
                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            // Start is disabled and the previous result cleared while DICOM
                            // calibration runs. Start is enabled again on success or Finish.
                            Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = false;
                                _calibrationView.CalibrationViewModel.CurrentCalibrationResult = "";
                                _calibrationView.CaliDICOMRuingFlag.Visibility = Visibility.Visible;
                            });
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = false;
                                _calibrationView.CalibrationViewModel.CurrentCalibration3DLutResult = "";
                                _calibrationView.CaliColorRuingFlag.Visibility = Visibility.Visible;
                            });
                        }
                        break;
                    default:
                        break;
                }
            }

            // In each check branch the record is saved first. The auto-save PDF, the email and the
            // server post happen only when SaveRecord returns Succeed.
            if (e.CurrentStatus.Equals("ExcuteSucceed"))
            {
                switch (e.ActionType)
                {
                    case ActionType.CheckBrightness:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.SaveRecord() == Status.Succeed)
                            {
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _singleView.SaveCheckBrightnessAsPdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckBrightnessAppService.Record);
                            }
                        }
                        break;
                    case ActionType.CheckGsdf:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.SaveRecord() == Status.Succeed)
                            {
                                // The GSDF chart is drawn, and handed to HistoryService, before
                                // the PDF step runs.
                                DrawGsdfResultsInZgc();
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _singleView.SaveCheckGsdfAsPdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.Record);
                            }
                        }
                        break;
                    case ActionType.CheckSensors:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.SaveRecord() == Status.Succeed)
                            {
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _singleView.SaveCheckSensorsAsPdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckSensorsAppService.Record);
                            }
                        }
                        break;
                    case ActionType.CheckUniformity:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.SaveRecord() == Status.Succeed)
                            {
                                // Uniformity and colour space post to the server before the PDF
                                // and email steps; the other checks post last.
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckUniformityAppService.Record);
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _singleView.SaveCheckUniformityAsPdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                            }
                        }
                        break;
                    case ActionType.CheckColorSpace:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.SaveRecord() == Status.Succeed)
                            {
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckColorSpaceAppService.Record);
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _singleView.SaveCheckColorSpaceAsPdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                            }
                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            // Calibrations save no record here. The 3D LUT record is saved when
                            // its progress reaches 100 in the Excuting branch.
                            MainWindowViewModel.Status = "";
                            this.Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = true;
                                _calibrationView.CaliDICOMRuingFlag.Visibility = Visibility.Hidden;
                                _calibrationView.CalibrationViewModel.CurrentCalibrationResult = "Passed";
                            });
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            MainWindowViewModel.Status = "";
                            Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = true;
                                _calibrationView.CaliColorRuingFlag.Visibility = Visibility.Hidden;
                                _calibrationView.CalibrationViewModel.CurrentCalibration3DLutResult = "Passed";
                            });
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            if (AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.SaveRecord() == Status.Succeed)
                            {
                                // The chart is redrawn only when GSDF was among the one-key
                                // sub-checks, because the GSDF result exists only then.
                                if (AppServiceProxy.CheckOneKeyRunSetting.IsCheckGsdfSelected)
                                {
                                    DrawGsdfResultsInZgc();
                                }
                                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                                {
                                    _overallView.SavePdf();
                                }
                                AppServiceProxy.SendEmailToClient();
                                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckOneKeyRunAppService.Record);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            if (e.CurrentStatus.Equals("Print"))
            {
                // Intermediate messages from the proxy appear in the status text bound to the view
                // model.
                MainWindowViewModel.Status = e.PrintMessage;
            }

            // Status and progress are cleared, the calibration and one-key controls unlocked,
            // Start unchecked, and the CommWebQA claim taken in DoActionType released.
            if (e.CurrentStatus.Equals("Finish"))
            {
                MainWindowViewModel.Status = "";
                SetProgressBar(0);
                switch (e.ActionType)
                {
                    case ActionType.CheckBrightness:
                    case ActionType.CheckGsdf:
                    case ActionType.CheckSensors:
                    case ActionType.CheckUniformity:
                    case ActionType.CheckVision:
                    case ActionType.CheckColorSpace:
                        {
                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = true;
                                _calibrationView.CaliDICOMRuingFlag.Visibility = Visibility.Hidden;
                            });
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            Dispatcher.Invoke(() =>
                            {
                                StartBtn.IsEnabled = true;
                                _calibrationView.CaliColorRuingFlag.Visibility = Visibility.Hidden;
                            });
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    case ActionType.None:
                        break;
                    default:
                        break;
                }
                this.SetStartButton(false);
                ReleaseConflict(FunctionEnum.CommWebQA);
            }

            // Same cleanup as Finish, without re-enabling Start for calibrations. The claim is
            // released here as well.
            if (e.CurrentStatus.Equals("ExcuteFinish"))
            {
                MainWindowViewModel.Status = "";
                SetStartButton(false);
                this.SetProgressBar(0);
                switch (e.ActionType)
                {
                    case ActionType.CheckBrightness:
                    case ActionType.CheckGsdf:
                    case ActionType.CheckSensors:
                    case ActionType.CheckUniformity:
                    case ActionType.CheckVision:
                    case ActionType.CheckColorSpace:
                        {
                           
                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            IsShowRuningFlag(e.ActionType, false);
                        }
                        break;
                    default:
                        break;
                }
                ReleaseConflict(FunctionEnum.CommWebQA);
            }

            if (e.CurrentStatus.Equals("CancelBegin"))
            {
                // Start stays disabled from CancelBegin until CancelFinish, so a second toggle
                // cannot be sent while the cancel is in progress.
                Dispatcher.Invoke(() =>
                {
                    StartBtn.IsEnabled = false;
                });
            }
            if (e.CurrentStatus.Equals("CancelFinish"))
            {
                Dispatcher.Invoke(() =>
                {
                    StartBtn.IsEnabled = true;
                });
                MainWindowViewModel.Status = "";
                IsShowRuningFlag(e.ActionType, false);
            }

            // Progress events carry a payload whose generic type depends on the action. Each cast
            // must match what the proxy sends. Brightness, GSDF, sensors and colour space wrap the
            // cast and update in an empty catch, so failures are dropped; the other branches have
            // no catch.
            if (e.CurrentStatus.Equals("Excuting"))
            {
                switch (e.ActionType)
                {
                    case ActionType.CheckBrightness:
                        {
                            try
                            {
                                var checkProgress = (CheckProgress<QaResult<CheckBrightnessResult>>)e.CheckProgress;
                                Dispatcher.Invoke(() =>
                                {
                                    _singleView.SingleViewModel.CheckBrightnessResult = checkProgress.CurrentStatus.Detail.Judgement;
                                    // Lmax is shown with its unit appended. For example, 350
                                    // becomes "350cd/m^2".
                                    _singleView.SingleViewModel.CheckBrightnessDefaultDetail = checkProgress.CurrentStatus.Detail.Lmax + "cd/m^2";
                                    _singleView.SingleViewModel.CheckBrightnessMaxDetail = checkProgress.CurrentStatus.Detail.Lmax;
                                    SetProgressBar(checkProgress.CompletionRates);
                                });
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case ActionType.CheckGsdf:
                        {
                            try
                            {
                                var checkProgress = (CheckProgress<QaResult<CheckGsdfResult>>)e.CheckProgress;
                                Dispatcher.Invoke(() =>
                                {
                                    // The last entry of GrayLevel is used as the total. A current
                                    // level of 128 with a final entry of 255 shows "128/255".
                                    _singleView.SingleViewModel.CurrentGrayLevel = checkProgress.CurrentStatus.Detail.CurrentGrayLevel + "/" + checkProgress.CurrentStatus.Detail.GrayLevel[checkProgress.CurrentStatus.Detail.GrayLevel.Length - 1];
                                    // Four decimals are kept. A luminance of 123.45678 shows as
                                    // "123.4568cd/m^2".
                                    _singleView.SingleViewModel.CurrentBrightness = checkProgress.CurrentStatus.Detail.CurrentMeasuredLuminance.ToString("0.0000") + "cd/m^2";
                                    _singleView.SingleViewModel.CheckGsdfResult = checkProgress.CurrentStatus.Detail.Judgement;
                                    // Only the largest GSDF error rate is shown, with two
                                    // decimals. Rates of 1.2 and 3.456 show "3.46%".
                                    _singleView.SingleViewModel.CheckGsdfResultDetail = checkProgress.CurrentStatus.Detail.GsdfErrorRate.Max().ToString("0.00") + "%";
                                    SetProgressBar(checkProgress.CompletionRates);
                                });
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case ActionType.CheckSensors:
                        {
                            try
                            {
                                var checkProgress = (CheckProgress<QaResult<CheckSensorsResults>>)e.CheckProgress;
                                Dispatcher.Invoke(() =>
                                {
                                    _singleView.SingleViewModel.CurrentAmbientSensor = checkProgress.CurrentStatus.Detail.CheckAmbientSensor;
                                    _singleView.SingleViewModel.CurrentBackLight = checkProgress.CurrentStatus.Detail.CheckBackLight;
                                    _singleView.SingleViewModel.CurrentBodySensor = checkProgress.CurrentStatus.Detail.CheckBodySensor;
                                    _singleView.SingleViewModel.CurrentFrontSensor = checkProgress.CurrentStatus.Detail.CheckFrontSensor;
                                    _singleView.SingleViewModel.CurrentTemperature = checkProgress.CurrentStatus.Detail.CheckTemperature;
                                    _singleView.SingleViewModel.CheckSensorsResult = checkProgress.CurrentStatus.Detail.Judgement;
                                    SetProgressBar(checkProgress.CompletionRates);
                                });
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case ActionType.CheckUniformity:
                        {
                            var checkProgress = (CheckProgress<QaResult<CheckUniformityResult>>)e.CheckProgress;
                            Dispatcher.Invoke(() =>
                            {
                                // Detail may be null. The null-conditional reads then give null,
                                // and the concatenation on the next line yields just "cd/m^2".
                                _singleView.SingleViewModel.CheckUniformityResult = checkProgress.CurrentStatus.Detail?.Judgement;
                                _singleView.SingleViewModel.CurrentMeasurement = checkProgress.CurrentStatus.Detail?.CurrentMeasurement.Y.ToString("0.0000") + "cd/m^2";
                                _singleView.SingleViewModel.CurrentGrayScale = checkProgress.CurrentStatus.Detail?.CurrentGrayScale.ToString();
                                _singleView.SingleViewModel.CheckUniformityCurrentLocation = checkProgress.CurrentStatus.Detail?.CurrentLocation.ToString();
                                // The "0.00%" format multiplies by 100, so 0.1234 shows as
                                // "12.34%".
                                _singleView.SingleViewModel.CheckUniformityResultDeatail = checkProgress.CurrentStatus.Detail?.LumMaxErrorRateG204.ToString("0.00%");
                                SetProgressBar(checkProgress.CompletionRates);
                            });
                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            var checkProgress = (CheckProgress<string>)e.CheckProgress;
                            Dispatcher.Invoke(() =>
                            {
                                SetProgressBar(checkProgress.CompletionRates);
                                // For DICOM calibration the progress payload is a plain string,
                                // shown directly as the current result.
                                _calibrationView.CalibrationViewModel.CurrentCalibrationResult = checkProgress.CurrentStatus;
                            });
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            var checkProgress = (CheckProgress<CheckColorSpaceResult>)e.CheckProgress;
                            Dispatcher.Invoke(() =>
                            {
                                SetProgressBar(checkProgress.CompletionRates);
                                // Only the event reporting exactly 100 saves the 3D LUT record.
                                // The report export and email are logged on failure, and the
                                // server post still runs afterwards.
                                if (checkProgress.CompletionRates == 100)
                                {
                                    if (AppServiceProxy.CurrentMonitorHandler.Calibration3DLutAppService.SaveRecord() == Status.Succeed)
                                    {
                                        try
                                        {
                                            AppServiceProxy.HistoryService.HistoryManager.Record = AppServiceProxy.CurrentMonitorHandler.Calibration3DLutAppService.Record;
                                            AppServiceProxy.HistoryService.ExportPdfReport();
                                            AppServiceProxy.SendEmailToClient();
                                        }
                                        catch (Exception ex)
                                        {
                                            LogHelper.WriteLog("Calibrate3DLut", ex);
                                        }
                                        AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.Calibration3DLutAppService.Record);
                                    }
                                    _calibrationView.CalibrationViewModel.CurrentCalibration3DLutResult = checkProgress.CurrentStatus.Judgement;
                                }
                            });
                        }
                        break;
                    case ActionType.CheckColorSpace:
                        {
                            try
                            {
                                var checkProgress = (CheckProgress<QaResult<CheckColorSpaceResult>>)e.CheckProgress;
                                Dispatcher.Invoke(() =>
                                {
                                    _singleView.SingleViewModel.CheckColorResult = checkProgress.CurrentStatus.Detail.Judgement;
                                    SetProgressBar(checkProgress.CompletionRates);
                                });
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            var checkProgress = (CheckProgress<QaResult<CheckOneKeyRunResult>>)e.CheckProgress;
                            Dispatcher.Invoke(() =>
                            {
                                SetProgressBar(checkProgress.CompletionRates);

                                // Each sub-result stays null until its sub-check finishes. A
                                // spinner is hidden and its detail filled only once that judgement
                                // appears.
                                _overallView.CheckOneKeyRunViewModel.CheckBrightnessCurrentResult = checkProgress.CurrentStatus.Detail.CheckBrightnessResult?.Judgement;
                                _overallView.CheckOneKeyRunViewModel.CheckGsdfCurrentResult = checkProgress.CurrentStatus.Detail.CheckGsdfResult?.Judgement;
                                _overallView.CheckOneKeyRunViewModel.CheckSensorsCurrentResult = checkProgress.CurrentStatus.Detail.CheckSensorsResult?.Judgement;
                                
                                if (checkProgress.CurrentStatus.Detail.CheckSensorsResult?.Judgement != null)
                                {
                                    _overallView.SernsorRuingFlag.Visibility = Visibility.Hidden;
                                    // A sensors judgement of "Passed" shows "All"; any other
                                    // judgement shows "Except".
                                    _overallView.CheckSensorDetails.Content = checkProgress.CurrentStatus.Detail.CheckSensorsResult.Judgement == "Passed" ? "All" : "Except";
                                }
                                if (checkProgress.CurrentStatus.Detail.CheckBrightnessResult?.Judgement != null)
                                {
                                    _overallView.BrightRuingFlag.Visibility = Visibility.Hidden;
                                    _overallView.CheckBrightnessDetails.Content = checkProgress.CurrentStatus.Detail.CheckBrightnessResult.Lmax + "cd/m^2";
                                }
                                if (checkProgress.CurrentStatus.Detail.CheckGsdfResult?.Judgement != null)
                                {
                                    _overallView.GsdfRuingFlag.Visibility = Visibility.Hidden;
                                    // The largest GSDF error rate is shown with four decimals
                                    // here, while the single GSDF page uses two.
                                    _overallView.CheckGsdfDetails.Content = checkProgress.CurrentStatus.Detail.CheckGsdfResult.GsdfErrorRate.Max().ToString("0.0000") + "%";
                                }

                            });
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Start is a toggle. Checking it starts CurrentActionType and unchecking it cancels that
        /// same action. The progress bar is reset in both cases before the dispatcher block runs.
        /// </summary>
        private void StartBtn_Click(object sender, RoutedEventArgs e)
        {
            SetProgressBar(0);
            Dispatcher.Invoke(() =>
            {
                if (StartBtn.IsChecked == true)// Start
                {
                    if (!AppServiceProxy.IsRuning)
                    {
                        // When idle, the selection remembered in the shadow field becomes the
                        // action to run. During a run the running action is kept.
                        CurrentActionType = _currentActionTypeIgnoryIsRuning;
                    }
                    // For calibrations the check boxes are read again. With neither checked, Start
                    // is unchecked, the calibration alert shown and nothing runs.
                    if (CurrentActionType == ActionType.CalibrationDicom || CurrentActionType == ActionType.Calibration3DLut)
                    {
                        if (_calibrationView.IsCaliDicom.IsChecked == true)
                        {
                            CurrentActionType = ActionType.CalibrationDicom;
                        }
                        else if (_calibrationView.IsCali3DLut.IsChecked == true)
                        {
                            CurrentActionType = ActionType.Calibration3DLut;
                        }
                        else
                        {
                            SetStartButton(false);
                            messageTips.FillMessage(alartCalibration);
                            messageTips.ShowDialog();
                            return;
                        }
                    }
                    this.DoActionType(CurrentActionType);
                }
                else
                {
                    // CurrentActionType was left unchanged during the run, so cancel targets the
                    // running action.
                    AppServiceProxy.Cancel(CurrentActionType);
                }
            });
        }
        /// <summary>
        /// First checks per-type preconditions; a failed check unchecks Start, shows an alert and
        /// returns. The action's controls are then locked, and finally the CommWebQA claim is taken
        /// before execution. The claim is released on Finish or ExcuteFinish.
        /// </summary>
        private void DoActionType(ActionType ActionType)
        {
            switch (ActionType)
            {
                case ActionType.CheckBrightness:
                    break;
                case ActionType.CheckGsdf:
                    break;
                case ActionType.CheckSensors:
                    break;
                case ActionType.CheckUniformity:
                    {
                        // A null sensor type passes. Only a sensor named "FrontSensor" is
                        // rejected, here and for colour space and 3D LUT calibration.
                        if (AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType != null && AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType.Name.Equals("FrontSensor"))
                        {
                            SetStartButton(false);
                            messageTips.FillMessage(alartChooseSensor);
                            messageTips.ShowDialog();
                            return;
                        }
                    }
                    break;
                case ActionType.CheckVision:
                    {
                        // The vision window opens before execution starts, and its status events
                        // go to Vision_CheckVisionStatusChanged. Without a current handler no
                        // window opens, but the claim and execution below still run.
                        if (AppServiceProxy.CurrentMonitorHandler!=null)
                        {
                            _checkVisionServiceView = new Vision(_language);
                            _checkVisionServiceView.CheckVisionStatusChanged += Vision_CheckVisionStatusChanged;
                            _checkVisionServiceView.Show();
                        }
                    }
                    break;
                case ActionType.CheckColorSpace:
                    {
                        // Colour space runs only when the monitor's ThreeDLut flag equals 1. Any
                        // other value shows the pathology alert. With no current handler this
                        // check is skipped.
                        if (AppServiceProxy.CurrentMonitorHandler!=null&&AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor.FunctionList.ThreeDLut!=1)
                        {
                            messageTips.FillMessage(alartPathology);
                            messageTips.ShowDialog();
                            SetStartButton(false);
                            return;
                        }
                        if (AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType != null && AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType.Name.Equals("FrontSensor"))
                        {
                            SetStartButton(false);
                            messageTips.FillMessage(alartChooseSensor);
                            messageTips.ShowDialog();
                            return;
                        }
                    }
                    break;
                case ActionType.CalibrationDicom:
                    {
                        // Both calibration boxes are locked for the run. IsShowRuningFlag unlocks
                        // them when the run finishes or is refused.
                        _calibrationView.IsCaliDicom.IsEnabled = false;
                        _calibrationView.IsCali3DLut.IsEnabled = false;
                    }
                    break;
                case ActionType.Calibration3DLut:
                    {
                        if (AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType != null && AppServiceProxy.SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType.Name.Equals("FrontSensor"))
                        {
                            SetStartButton(false);
                            messageTips.FillMessage(alartChooseSensor);
                            messageTips.ShowDialog();
                            return;
                        }
                        _calibrationView.IsCaliDicom.IsEnabled = false;
                        _calibrationView.IsCali3DLut.IsEnabled = false;
                    }
                    break;
                case ActionType.CheckOneKeyRun:
                    {
                        // The one-key check box choices are copied into the run settings before
                        // the boxes are locked. IsShowRuningFlag and the success handler later
                        // read these settings to decide which spinners show and whether to draw
                        // GSDF.
                        AppServiceProxy.CheckOneKeyRunSetting.IsCheckSensorsSelected = _overallView.CbbCheckSensors.IsChecked.Value;
                        AppServiceProxy.CheckOneKeyRunSetting.IsCheckBrightnessSelected = _overallView.CbbCheckBrightness.IsChecked.Value;
                        AppServiceProxy.CheckOneKeyRunSetting.IsCheckGsdfSelected = _overallView.CbbCheckDicom.IsChecked.Value;
                        _overallView.CbbCheckSensors.IsEnabled = false;
                        _overallView.CbbCheckBrightness.IsEnabled = false;
                        _overallView.CbbCheckDicom.IsEnabled = false;

                        // Details from the previous run are cleared so that only this run's
                        // results appear as sub-checks finish.
                        _overallView.CheckSensorDetails.Content = "";
                        _overallView.CheckBrightnessDetails.Content = "";
                        _overallView.CheckGsdfDetails.Content = "";
                    }
                    break;
                case ActionType.None:
                    break;
                default:
                    break;
            }


            // If the claim is refused, Start and the controls disabled above are reset, the user
            // is asked to close higher-privileged applications and nothing runs.
            if (SetConflict(FunctionEnum.CommWebQA, _language) == FunctionEnum.Successed)
            {
                AppServiceProxy.Excute(ActionType);
            }
            else
            {
                SetStartButton(false);
                IsShowRuningFlag(ActionType, false);
                messageTips.FillMessage(alartprivileges);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Setting IsChecked this way does not start or cancel anything itself; it only mirrors the
        /// run state on the toggle.
        /// </summary>
        public void SetStartButton(bool isStart)
        {
            this.Dispatcher.Invoke(() => { StartBtn.IsChecked = isStart; });
        }

        /// <summary>
        /// For one-key run, the spinners of the selected sub-checks are shown or hidden, and the
        /// check boxes are unlocked on hide. For calibrations the boxes are unlocked whatever the
        /// value of show. Single checks change nothing here.
        /// </summary>
        private void IsShowRuningFlag(ActionType actionType, bool show)
        {
            this.Dispatcher.Invoke(() =>
            {
                Visibility visibility = show ? Visibility.Visible : Visibility.Hidden;
                switch (actionType)
                {
                    case ActionType.CheckBrightness:
                    case ActionType.CheckGsdf:
                    case ActionType.CheckSensors:
                    case ActionType.CheckUniformity:
                    case ActionType.CheckVision:
                    case ActionType.CheckColorSpace:
                        {

                        }
                        break;
                    case ActionType.CalibrationDicom:
                        {
                            _calibrationView.IsCali3DLut.IsEnabled = true;
                            _calibrationView.IsCaliDicom.IsEnabled = true;
                        }
                        break;
                    case ActionType.Calibration3DLut:
                        {
                            _calibrationView.IsCali3DLut.IsEnabled = true;
                            _calibrationView.IsCaliDicom.IsEnabled = true;
                        }
                        break;
                    case ActionType.CheckOneKeyRun:
                        {
                            if (AppServiceProxy.CheckOneKeyRunSetting.IsCheckSensorsSelected)
                            {
                                _overallView.SernsorRuingFlag.Visibility = visibility;
                            }
                            if (AppServiceProxy.CheckOneKeyRunSetting.IsCheckBrightnessSelected)
                            {
                                _overallView.BrightRuingFlag.Visibility = visibility;
                            }
                            if (AppServiceProxy.CheckOneKeyRunSetting.IsCheckGsdfSelected)
                            {
                                _overallView.GsdfRuingFlag.Visibility = visibility;
                            }
                            if (!show)
                            {
                                _overallView.CbbCheckSensors.IsEnabled = true;
                                _overallView.CbbCheckBrightness.IsEnabled = true;
                                _overallView.CbbCheckDicom.IsEnabled = true;
                            }
                        }
                        break;
                    default:
                        break;
                }
            });
        }
        /// <summary>
        /// Only a "Finish" status is handled. The first pattern's pass flag is written to the view
        /// model, then the overall judgement is read, records are saved and, with auto-save on, the
        /// PDF is exported.
        /// </summary>
        private void Vision_CheckVisionStatusChanged(object sender, CheckVisionStatus e)
        {
            var vision = (Vision)sender;
            if (e.Status.Equals("Finish"))
            {
                this.Dispatcher.Invoke(() =>
                {
                    switch (e.PatternIndex)
                    {
                        case 0:
                            {
                                _singleView.SingleViewModel.CheckVisionImage1Result = vision.CheckPatterns[e.PatternIndex].IsPassed.ToString();
                            }
                            break;
                        default:
                            break;
                    }
                });

                // Unlike the UI updates above, these steps run on the thread that raised the
                // event, not through the dispatcher.
                _singleView.SingleViewModel.CheckVisionResult = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Detail.Judgement;
                vision.SaveRecords();
                if (AppServiceProxy.SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave)
                {
                    _singleView.SaveCheckVisionAsPdf();
                    // The email is sent on a thread-pool task that is not awaited, so the handler
                    // returns without waiting for it.
                    Task.Run(() => { return AppServiceProxy.SendEmailToClient(); });
                }
            }
        }

        private void SetProgressBar(double value)
        {
            // Marshalled to the UI thread so progress events raised on other threads can set the
            // bar. Values come from CompletionRates, and 0 resets the bar.
            this.Dispatcher.Invoke(() => { ProgressBar.Value = value; });
        }

        /// <summary>
        /// Plots the last GSDF result on the SingleView chart. The "Standard" curve uses the target
        /// values, "Measuring points" the actual values, and two bounds lie at 90 and 110 percent
        /// of the target.
        /// </summary>
        public void DrawGsdfResultsInZgc()
        {
            // The chart control is handed to the history manager, so history exports can use the
            // same chart that is drawn below.
            AppServiceProxy.HistoryService.HistoryManager.Zgc = _singleView.zgc;
            this.Dispatcher.Invoke(() =>
            {
                PointPairList pointPairList = new PointPairList();
                PointPairList pointPairListTarget = new PointPairList();
                PointPairList pointPairListLowerTarget = new PointPairList();
                PointPairList pointPairListUpperTarget = new PointPairList();

                var lastResult = AppServiceProxy.CurrentMonitorHandler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail;
                for (int index = 0; index < lastResult.Jnd17Index.Length; index++)
                {
                    // For one specific monitor name, the first point is left out of every curve.
                    // All other points are added with the same JND index on each curve. A target
                    // of 0.02 gives bounds of 0.018 and 0.022.
                    if (!(AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor.Name == "C510" && index == 0))
                    {
                        pointPairList.Add(lastResult.Jnd17Index[index], lastResult.Gsdf17TargetValue[index]);
                        pointPairListTarget.Add(lastResult.Jnd17Index[index], lastResult.Gsdf17ActualValue[index]);
                        pointPairListLowerTarget.Add(lastResult.Jnd17Index[index], lastResult.Gsdf17TargetValue[index] * 0.9);
                        pointPairListUpperTarget.Add(lastResult.Jnd17Index[index], lastResult.Gsdf17TargetValue[index] * 1.1);
                    }
                }
                if (_singleView.zgc != null)
                {
                    GraphPane graphPane = _singleView.zgc.GraphPane;
                    // Curves and objects from the previous drawing are removed, so redrawing does
                    // not stack curves on each other.
                    graphPane.CurveList.Clear();
                    graphPane.GraphObjList.Clear();

                    graphPane.Title.Text = "AAPM";
                    graphPane.XAxis.Title.Text = "JND";
                    graphPane.YAxis.Title.Text = "△L/L for JND";
                    graphPane.XAxis.IsVisible = true;
                    graphPane.YAxis.IsVisible = true;
                    graphPane.XAxis.CrossAuto = true;
                    graphPane.YAxis.Scale.Max = 0.1;
                    LineItem myCurve = graphPane.AddCurve("Standard", pointPairList, System.Drawing.Color.Green, SymbolType.None);
                    var lowerCurve = graphPane.AddCurve("Lower bound", pointPairListLowerTarget, System.Drawing.Color.Red, SymbolType.None);
                    var upperCurve = graphPane.AddCurve("Upper bound", pointPairListUpperTarget, System.Drawing.Color.Red, SymbolType.None);
                    LineItem myCurve2 = graphPane.AddCurve("Measuring points", pointPairListTarget, System.Drawing.Color.Black, SymbolType.Circle);
                    myCurve.Line.IsVisible = true;
                    myCurve.Line.IsSmooth = true;
                    graphPane.XAxis.CrossAuto = true;
                    graphPane.YAxis.Scale.Max = 0.1;
                    myCurve2.Symbol.Fill = new Fill(System.Drawing.Color.Black);
                    myCurve2.Symbol.Size = 4f;
                    myCurve2.Line.IsVisible = false;
                    myCurve2.Line.IsSmooth = true;
                    // The last assignments decide the scale: Y runs from 0 to 0.035, and X from 0
                    // to the last JND index plus 10. An index of 1000 gives 1010.
                    graphPane.YAxis.Scale.Max = 0.035;
                    graphPane.YAxis.Scale.Min = 0;
                    graphPane.XAxis.Scale.Max = lastResult.Jnd17Index[lastResult.Jnd17Index.Length - 1] + 10;
                    graphPane.XAxis.Scale.Min = 0;
                    // AxisChange recalculates the axes and SetScrollRangeFromData sets the scroll
                    // range; RestoreScale and Refresh then repaint the chart.
                    _singleView.zgc.AxisChange();
                    _singleView.zgc.SetScrollRangeFromData();
                    _singleView.zgc.RestoreScale(graphPane);
                    _singleView.zgc.Refresh();
                }
            });
        }
        /// <summary>
        /// Maps the proxy's connection status strings to the server status on the Settings page and
        /// to alerts. Unknown strings are ignored.
        /// </summary>
        private void ConnectToServerControl_ConnectedStatusChanged(object sender, string message)
        {
            switch (message)
            {
                case "CheckUserInfoIsNotValid":
                    {
                        MainWindowViewModel.Status = alartUser;
                        messageTips.FillMessage(alartUser);
                        messageTips.ShowDialog();
                    }
                    break;
                case "WebSocetConnected":
                    {

                        // Server event handlers are attached only once the websocket reports
                        // connected and the to-server manager exists.
                        if (AppServiceProxy.ToServerAppService != null && AppServiceProxy.ToServerAppService?.ToServerManager != null)
                        {
                            AppServiceProxy.ToServerAppService.ToServerManager.ReceivedQaCommandFromServer += ToServerManager_ReceivedQaCommandFromServer;
                            AppServiceProxy.ToServerAppService.ToServerManager.ReceivedMessageFromServer += ToServerManager_ReceivedMessageFromServer;
                            AppServiceProxy.ToServerAppService.ToServerManager.ReceivedErrorFromServer += ToServerManager_ReceivedErrorFromServer;

                        }
                    }
                    break;
                case "WebSocetLogin":
                    {
                        _settingsView.SettingsViewModel.ConnectServer = "Success";
                    }
                    break;
                case "WebSocetLoginFailed":
                    {
                        _settingsView.SettingsViewModel.ConnectServer = "Failed";
                        messageTips.FillMessage(alartLoginFailed);
                        messageTips.ShowDialog();
                    }
                    break;
                case "FailedToLogin":
                    {
                        _settingsView.SettingsViewModel.ConnectServer = "Failed";
                        messageTips.FillMessage(alartConnectServer);
                        messageTips.ShowDialog();
                    }
                    break;
                case "WebSocetConnectedFailed":
                    {
                        _settingsView.SettingsViewModel.ConnectServer = "Failed";
                        messageTips.FillMessage(alartWebsocketConnectFailed);
                        messageTips.ShowDialog();
                    }
                    break;
                default:
                    break;
            }
        }

        private void ToServerManager_ReceivedErrorFromServer(object sender, RemoteControlDto e)
        {
            // Only a "Connection_Closed" error is handled. It marks the server as failed and is
            // logged; other error contents are ignored.
            if (e.Content.Equals("Connection_Closed"))
            {
                _settingsView.SettingsViewModel.ConnectServer = "Failed";
                Dispatcher.Invoke(() => { _settingsView.SettingsViewModel.ConnectServer = "Failed"; });
                LogHelper.WriteLog("Recive Messgae Form Server:Connection_Closed");
            }
        }

        private void ToServerManager_ReceivedMessageFromServer(object sender, RemoteControlDto e)
        {
            // Any message text from the server replaces the status line.
            MainWindowViewModel.Status = e.Content;
        }

        private void ToServerManager_ReceivedQaCommandFromServer(object sender, RemoteControlDto e)
        {
            // The whole command is handled on the UI thread, because the Notice dialog and alerts
            // must be shown from it.
            this.Dispatcher.Invoke(() =>
            {
                // 圈选用户执行QA
                if (e.MessageType == MessageType.Execute)
                {
                    var messageInformation = "";
                    //  是否包含当前用户选择的显示器
                    bool isSelected = false;
                    // A null command leaves isSelected false, so the client ignores it. A match
                    // needs both the user name and the organization to equal the local user
                    // information.
                    var commandDto = JsonHelper.DeserializeJsonToObject<ExecuteCommandDto>(e.Content);
                    if (commandDto != null)
                    {
                        foreach (var loginDto in commandDto.SelectedUsers)
                        {
                            if (AppServiceProxy.UserAppService.UserInformationModel.Name == loginDto.UserName && AppServiceProxy.UserAppService.UserInformationModel.Organization == loginDto.OrganizationName)
                            {
                                isSelected = true;
                                if (AppServiceProxy.MonitorHandlers.Count > 0)
                                {
                                    // The serial of the first monitor handler is used in the busy
                                    // reply sent during a run.
                                    messageInformation = AppServiceProxy.MonitorHandlers.FirstOrDefault().OnlineMonitor.Monitor.Sn;
                                }
                            }
                        }
                    }
                    // 带连接显示器
                    bool hasMonitor = false;
                    if (AppServiceProxy.MonitorHandlers.Count > 0)
                    {
                        hasMonitor = true;
                    }
                    // Only a client whose user is selected acts. When idle, the user is asked through
                    // Notice; accepting with a monitor starts the commanded check as a remote run,
                    // accepting without one, or declining, is reported to the server. During a run the
                    // server is told the monitor is busy, using the serial found above, which stays
                    // empty if no monitor exists.
                    if (!isSelected)
                    {
                        return;
                    }
                    if (!AppServiceProxy.IsRuning)
                    {
                        Notice notice = new Notice();
                        notice.ShowDialog();
                        if (notice.CheckRightNow)
                        {
                            if (!hasMonitor)
                            {
                                AppServiceProxy.ToServerAppService?.ToServerManager?.SendMessage($"[Client Message] The user '{AppServiceProxy.UserAppService.UserInformationModel.Name}' you selected is not connected to any of the SOLVORIO monitors.");
                            }
                            else
                            {
                                // The flag marks the run as started remotely before execution
                                // begins.
                                AppServiceProxy.IsDoingRemoterQaCommand = true;
                                AppServiceProxy.Excute(commandDto.ActionType);
                            }
                        }
                        else
                        {
                            AppServiceProxy.ToServerAppService?.ToServerManager?.SendMessage($"[Client Message] The action on the monitor was actively rejected by user {AppServiceProxy.UserAppService.UserInformationModel.Name}.");
                        }
                    }
                    else
                    {
                        AppServiceProxy.ToServerAppService?.ToServerManager?.SendMessage($"[Client Message] The monitor '{messageInformation}' belong to user '{AppServiceProxy.UserAppService.UserInformationModel.Name}' is doing a QA checking, please wait a few seconds.");
                    }
                }
            });
        }

        /// <summary>
        /// Called from the schedule loop's thread. It runs the whole step on the UI thread and
        /// blocks with Wait, so the loop stays paused until the user answers Notice and the step
        /// returns.
        /// </summary>
        private void DoCheckWhenScheduleWorking(ActionType ActionType)
        {
            Task.Run(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    // Load must return true, meaning a monitor, a valid license and a refreshed
                    // proxy. Otherwise the scheduled check is skipped without any message.
                    if (this.Load())
                    {
                        Notice notice = new Notice();
                        notice.ShowDialog();
                        bool hasMonitor = false;
                        if (AppServiceProxy.MonitorHandlers.Count > 0)
                        {
                            hasMonitor = true;
                        }
                        if (notice.CheckRightNow)
                        {
                            // A check runs only when the user agreed, the proxy is idle and at
                            // least one monitor handler exists.
                            if (!AppServiceProxy.IsRuning && hasMonitor)
                            {
                                // Only sensors, brightness, GSDF and one-key run navigate to their
                                // page and tab; the tab indices follow the SingleView tab order
                                // (2 GSDF, 3 sensors, 5 brightness). Other scheduled types start
                                // without changing the page.
                                switch (ActionType)
                                {
                                    case ActionType.CheckSensors:
                                        {
                                            mainFrame.Navigate(_allNavigateViews["SingleView"]);
                                            OverallBtn.IsChecked = false;
                                            CalibrateBtn.IsChecked = false;
                                            HistoryBtn.IsChecked = false;
                                            SettingsBtn.IsChecked = false;
                                            ScheduleByn.IsChecked = false;
                                            StartBtn.Visibility = Visibility.Visible;
                                            _singleView.SingleTab.SelectedIndex = 3;
                                        }
                                        break;
                                    case ActionType.CheckBrightness:
                                        {
                                            mainFrame.Navigate(_allNavigateViews["SingleView"]);
                                            OverallBtn.IsChecked = false;
                                            CalibrateBtn.IsChecked = false;
                                            HistoryBtn.IsChecked = false;
                                            SettingsBtn.IsChecked = false;
                                            ScheduleByn.IsChecked = false;
                                            StartBtn.Visibility = Visibility.Visible;
                                            _singleView.SingleTab.SelectedIndex = 5;
                                        }
                                        break;
                                    case ActionType.CheckGsdf:
                                        {
                                            mainFrame.Navigate(_allNavigateViews["SingleView"]);
                                            OverallBtn.IsChecked = false;
                                            CalibrateBtn.IsChecked = false;
                                            HistoryBtn.IsChecked = false;
                                            SettingsBtn.IsChecked = false;
                                            ScheduleByn.IsChecked = false;
                                            StartBtn.Visibility = Visibility.Visible;
                                            _singleView.SingleTab.SelectedIndex = 2;
                                        }
                                        break;
                                    case ActionType.CheckOneKeyRun:
                                        {
                                            mainFrame.Navigate(_allNavigateViews["OverallView"]);
                                            SingleBtn.IsChecked = false;
                                            CalibrateBtn.IsChecked = false;
                                            HistoryBtn.IsChecked = false;
                                            SettingsBtn.IsChecked = false;
                                            ScheduleByn.IsChecked = false;
                                            StartBtn.Visibility = Visibility.Visible;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                // Execution goes to the proxy directly rather than through
                                // DoActionType, so none of DoActionType's checks, control locks or
                                // claim handling apply here.
                                AppServiceProxy.Excute(ActionType);
                            }
                            else
                            {
                                // A busy proxy shows the running alert and returns. Otherwise the
                                // only other reason to land here is a missing monitor, which shows
                                // the no-monitor alert.
                                if (AppServiceProxy.IsRuning)
                                {
                                    messageTips.FillMessage(alartIsRunning);
                                    messageTips.ShowDialog();
                                    return;
                                }
                                if (!hasMonitor)
                                {
                                    messageTips.FillMessage(alartFail);
                                    messageTips.ShowDialog();
                                }
                            }
                        }
                    }
                });
            }).Wait();
        }
        /// <summary>
        /// Starts a background loop that reads the schedule from the local database on each pass.
        /// Each task's start time is compared with the current time to the minute, using its
        /// frequency. When several tasks match, the last one wins, so at most one check starts per
        /// pass.
        /// </summary>
        public void ListenToScheduleTaskCanExecute()
        {
            Task.Run(() =>
            {
                Task.Run(() =>
                {
                    while (IsRuning)
                    {
                        var scheduleTasks = LoaclDbHepler.WEBQADAL.GetScheduleTasks();
                        if (scheduleTasks != null && scheduleTasks.Count > 0)
                        {
                            SOLVORIO.WEBQA.Client.Models.ScheduleTask checkTask = null;
                            bool isChecking = false;
                            foreach (var singleTask in scheduleTasks)
                            {
                                var currentDate = DateTime.Now;
                                var currentYear = currentDate.Year;
                                var currentMonth = currentDate.Month;
                                var currentDay = currentDate.Day;
                                var currentHour = currentDate.Hour;
                                var currentMinute = currentDate.Minute;
                                var currentSecond = currentDate.Second;
                                // The start time is stored as text and parsed here; only its date,
                                // hour and minute are compared below.
                                var taskStart = Convert.ToDateTime(singleTask.StartTime);
                                var taskYear = taskStart.Year;
                                var taskMonth = taskStart.Month;
                                var taskDay = taskStart.Day;
                                var taskHour = taskStart.Hour;
                                var taskMinute = taskStart.Minute;
                                // Whole elapsed days drive the weekly, 90-day and 183-day rules.
                                // For example, a start at 09:30 with now 14 days later at 09:30:20
                                // gives Days 14, and 14 % 7 is 0, so a weekly task matches.
                                var sinceStart = currentDate - taskStart;
                                switch (singleTask.Frequency)
                                {
                                    case ScheduleFrequencyEnum.Once:
                                        {
                                            // A one-off task matches only within the exact minute
                                            // of its start date and time.
                                            if (currentYear == taskYear && currentMonth == taskMonth && currentDay == taskDay && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EveryDay:
                                        {
                                            // A daily task matches whenever the hour and minute
                                            // equal its start time, whatever the date.
                                            if (currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EveryWeek:
                                        {
                                            if ((sinceStart.Days % 7 == 0) && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EveryMonth:
                                        {
                                            // Monthly matching needs the same day of month. A
                                            // start on day 31 matches only in months that have a
                                            // 31st day.
                                            if (currentDay == taskDay && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EveryThreeMonth:
                                        {
                                            // Every 90 elapsed days counts as three months; for
                                            // example, Days 180 matches. Six months uses 183 days.
                                            if ((sinceStart.Days % 90 == 0) && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EverySixMonth:
                                        {
                                            if ((sinceStart.Days % 183 == 0) && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    case ScheduleFrequencyEnum.EveryYear:
                                        {
                                            // A yearly task matches on the same month, day, hour
                                            // and minute as its start.
                                            if (currentMonth == taskMonth && currentDay == taskDay && currentHour == taskHour && currentMinute == taskMinute)
                                            {
                                                isChecking = true;
                                                checkTask = singleTask;
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            if (isChecking && checkTask != null)
                            {
                                // The schedule type is cast straight to ActionType, so stored
                                // numbers must match the enum values.
                                this.DoCheckWhenScheduleWorking((ActionType)checkTask.ScheduleType);
                            }
                            // One-second waits up to the next minute space the passes, so each
                            // minute gets one pass however long the pass took. IsRuning is checked
                            // after each wait, so stopping takes at most about a second. A pass
                            // that starts a scheduled check first waits for
                            // DoCheckWhenScheduleWorking to return.
                            for (int i = DateTime.Now.Second; i < 60; i++)
                            {
                                Task.Delay(1000).Wait();
                                if (!IsRuning)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // With no tasks, the loop waits the same way until the next minute
                            // before reading the schedule again.
                            for (int i = DateTime.Now.Second; i < 60; i++)
                            {
                                Task.Delay(1000).Wait();
                                if (!IsRuning)
                                {
                                    return;
                                }
                            }
                        }
                    }
                });
            });
        }

        private void ReleaseConflict(FunctionEnum fun)
        {
            // Finds the conflict service whose string form contains "HostWindow" and releases the
            // claim. If any link in the chain is null, nothing happens.
            Activator.Bundle?.Context?.GetService<IFunctionConflict>()?.Find(c => c.ToString().Contains("HostWindow"))?.ReleaseFunctionActived(fun);
        }
        private FunctionEnum SetConflict(FunctionEnum fun, LanguageEnum lan)
        {
            // Claims the function through the same service. When the service or host window is not
            // found, the result defaults to Successed, so runs go ahead without a claim.
            return Activator.Bundle?.Context?.GetService<IFunctionConflict>()?.Find(c => c.ToString().Contains("HostWindow"))?.SetFunctionActived(fun, lan, true, true) ?? FunctionEnum.Successed;
        }
        private string ReadFromMonitor(MonitorReadCode aim, string para = "")
        {
            // Asks the host monitor interface for a working-state value. The result is null when
            // the service or host window is not found.
            return Activator.Bundle?.Context?.GetService<IMonitorInterface>()?.Find(c => c.ToString().Contains("HostWindow"))?.GetMonitorWorkingState(aim, para);
        }

        /// <summary>
        /// Gets information from Host monitor
        /// </summary>
        /// <returns></returns>
        private BasicInfo GetMonitorInfoByHost()
        {
            // The host's JSON reply is turned into basic information. InitMonitor and Load treat a
            // null result as no monitor available.
            return JsonHelper.DeserializeJsonToObject<BasicInfo>(this.ReadFromMonitor(MonitorReadCode.BasicInformation));
        }

        /// <summary>
        /// Gets function information from Host monitor
        /// </summary>
        /// <returns></returns>
        private MonitorFunciton GetMonitorFuncitonInfoByHost()
        {
            // The host's JSON function list is turned into the flags InitMonitor copies into the
            // Monitor. InitMonitor returns null when this result is null.
            return JsonHelper.DeserializeJsonToObject<MonitorFunciton>(this.ReadFromMonitor(MonitorReadCode.FunctionList));
        }
    }
}
