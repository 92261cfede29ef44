/*
 * Acts as the application's static hub for the QA tool. Initialize builds the service objects, and
 * Refresh binds the online monitors to handlers, gives every manager the error standard and the
 * chosen sensor, and relays their progress events. Excute runs one check or calibration over each
 * handler on a worker task and reports each stage through QAExecutionStatusChanged, while Cancel
 * trips the shared token and stops the current handler's service. Failures are logged and shown
 * through Notice, the mail methods build a report notice from the report file name, and
 * ConnectToServer signs the user and monitors in to the server. Initialize must run before
 * Refresh, and Refresh before Excute.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client.Application;
using SOLVORIO.WEBQA.Client.Application.About;
using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using SOLVORIO.WEBQA.Client.Application.History;
using SOLVORIO.WEBQA.Client.Application.Monitor;
using SOLVORIO.WEBQA.Client.Application.ScheduleTask;
using SOLVORIO.WEBQA.Client.Application.Settings;
using SOLVORIO.WEBQA.Client.Application.ToServer;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.History;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;
using SOLVORIO.WEBQA.Client.Models.Settings;
using SOLVORIO.WEBQA.Client.Models.ToServer;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace SOLVORIO.WEBQA.Client
{
    /// <summary>
    /// All state lives in static members, so every caller in the process shares one set of
    /// services, one current monitor handler, one cancellation source and one pair of events.
    /// Nothing here takes a lock: Excute's worker task and the calling thread both write fields
    /// such as _currentMonitorHandler and _actionType.
    /// </summary>
    public static class AppServiceProxy
    {
        /// <summary>
        /// Turns true only on the last line of Initialize, so it stays false if any constructor
        /// there throws. IsRefreshed likewise turns true only after Refresh has wired every handler
        /// and started the server connection.
        /// </summary>
        public static bool IsInitialed { get; private set; } = false;
        public static bool IsRefreshed { get; private set; } = false;

        #region MessageTips

        /// <summary>
        /// Created by Initialize and reused for every dialog: Notice and SendEmailToClientBySelf
        /// fill it and show it, and ChangeLanguage switches its language. It is null until
        /// Initialize runs, which ChangeLanguage tolerates through its null-conditional calls.
        /// </summary>
        private static DORVETOR.MessageTips messageTips;
        /// <summary>
        /// These twelve texts start in English even though Language defaults to Chinese, and only
        /// ChangeLanguage rewrites them. The catch blocks in Excute show these fields in place of
        /// raw exception messages. Editing a text here changes what the user sees but not which
        /// case is matched, because the matching tests the exception's own English wording.
        /// </summary>
        private static string MessageCaliFailed = "The calibration action failed. Please contact your administrator.";
        private static string Message3DLut = "The Display Function 3D Lut is not exist on this monitor! Please use other features.";
        private static string MessageFrontSer = "This Monitor dosen't have front sensor, Please select other sensors in the Settings.";
        private static string MessageMininumLight = "The measured brightness is less than 0.05, so GSDF can not be verified!";
        private static string MessageDicomFunc = "The Display Function DICOM is not exist on this monitor! Please use other features.";
        private static string MessageBoxTextAdminEmail = "You did not select any administrator to send the check report.";
        private static string MessageBoxTextExcuteFirst = "Please check and download the report before sending the email notification.";
        private static string MessageBoxTextAdminRight = "This operation needs to be performed by the administrator and the result cannot be changed. Are you sure you want to continue?";
        private static string MessageBoxTextColorMasterNotConnected = "The sensor 'ColorMaster' you selected is not connected, please select other sensors.";
        private static string MessageBoxText310NotConnected = "The sensor 'Ca310' you selected is not connected, please select other sensors.";
        /// <summary>
        /// Used as a prefix that Excute formats with the action type. With the English text and
        /// CheckGsdf, the printed line reads "The action is currently executing: CheckGsdf",
        /// because string.Format writes the enum member's name.
        /// </summary>
        private static string MessageBoxTextRuningCheckings = "The action is currently executing: ";
        private static string MessageSingalWindows = "The current test needs to be performed in single-screen mode.";

        #endregion MessageTips

        #region Services

        /// <summary>
        /// Holds the working directory captured at Initialize and is passed to HistoryService.
        /// _appFullName holds the running executable's full path and goes to
        /// ScheduleTaskAppService.
        /// </summary>
        private static string _appPath;
        private static string _appFullName;
        private static IMonitorAppService _monitorAppService;
        /// <summary>
        /// Refresh points this at the first handler. Each Excute loop then moves it to the handler
        /// being processed, so after a run it is left on the last monitor reached. Notice,
        /// PostRecordToServer, ConnectToServer and the Cancel paths all act on whichever handler it
        /// holds at that moment.
        /// </summary>
        private static MonitorHandler _currentMonitorHandler;
        private static IConnectToServerService _connectToServerService;
        private static IAboutService _aboutService;
        private static IScheduleTaskAppService _scheduleTaskAppService;
        private static ISettingsAppService _settingsAppService;
        private static IUserAppService _userAppService;
        private static IHistoryService _historyService;
        private static IToServerAppService _toServerAppService;
        public static IConnectToServerService ConnectToServerService => _connectToServerService;
        public static IAboutService AboutService => _aboutService;
        public static IScheduleTaskAppService ScheduleTaskAppService => _scheduleTaskAppService;
        public static ISettingsAppService SettingsAppService => _settingsAppService;
        public static IUserAppService UserAppService => _userAppService;
        public static IHistoryService HistoryService => _historyService;

        /// <summary>
        /// Unlike the other services this one has a setter, so outside code can swap the server
        /// service after Initialize. ConnectToServer, Notice and PostRecordToServer read it at call
        /// time and so use the replacement.
        /// </summary>
        public static IToServerAppService ToServerAppService
        {
            get => _toServerAppService;
            set => _toServerAppService = value;
        }


        #endregion Services

        #region Flags

        /// <summary>
        /// Returns AppServiceBase's list itself, so this class and the monitor services see the
        /// same handlers. It is null until that list is filled, which is what Refresh's early
        /// return tests.
        /// </summary>
        public static List<MonitorHandler> MonitorHandlers => AppServiceBase.MonitorHandlers;
        public static MonitorHandler CurrentMonitorHandler => _currentMonitorHandler;
        /// <summary>
        /// Set to true when Excute begins and back to false after its switch and outer catch,
        /// including when the user declines a calibration. Excute does not read it, so it only
        /// reports state to other code.
        /// </summary>
        public static bool IsRuning { get; set; }
        /// <summary>
        /// Starts as Chinese. Assigning it directly does not retranslate the message texts; only
        /// ChangeLanguage does that.
        /// </summary>
        public static LanguageEnum Language { get; set; } = LanguageEnum.Chinese;
        /// <summary>
        /// When true, the next Notice first sends a message to the server and then clears this
        /// flag, so only one notice per remote command reaches the server.
        /// </summary>
        public static bool IsDoingRemoterQaCommand { get; set; } = false;
        /// <summary>
        /// One settings instance shared by every monitor. The one-key-run case assigns it to each
        /// handler's service just before that handler runs, so a change made here applies to all
        /// monitors on the next run.
        /// </summary>
        public static CheckOneKeyRunSetting CheckOneKeyRunSetting { get; } = new CheckOneKeyRunSetting();

        #endregion Flags

        #region Events

        /// <summary>
        /// Carries each stage of a run as a CurrentStatus string. A run raises ExcuteBegin, then
        /// Excute and Print for each monitor (plus ExcuteSucceed on an Ok result), then
        /// ExcuteFinish. Errors and a declined calibration end with Finish instead. Cancel raises
        /// CancelBegin and CancelFinish, and relayed progress uses Excuting. The sender is null in
        /// every raise, and handlers run on the raising thread, which is a worker thread inside the
        /// Task.Run bodies.
        /// </summary>
        public static event EventHandler<ExecutionStatus> QAExecutionStatusChanged;

        /// <summary>
        /// Raised only by ConnectToServer, with a status word: WebSocetConnected, WebSocetLogin,
        /// WebSocetLoginFailed, WebSocetConnectedFailed, CheckUserInfoIsNotValid or FailedToLogin.
        /// The sender is null.
        /// </summary>
        public static event EventHandler<string> ConnectedStatusChanged;

        #endregion Events

        #region CancellationTokenSource

        /// <summary>
        /// Replaced with a new source at the start of each Excute, and Cancel cancels whatever
        /// source this holds, so a cancel targets the latest run. It is null until the first
        /// Excute, and because it is public, other code can also cancel it.
        /// </summary>
        public static CancellationTokenSource source;
        /// <summary>
        /// The action type attached to relayed progress events. Excute, Cancel and five of the
        /// progress handlers overwrite it. The uniformity, vision and both calibration handlers
        /// only read it, so they report the type last stored here.
        /// </summary>
        private static Models.ActionType _actionType;

        #endregion CancellationTokenSource

        #region QaAction

        /// <summary>
        /// Picked once in Initialize and handed to MonitorAppService. It stays null when the
        /// bundle, its context or the service lookup yields null.
        /// </summary>
        private static IMonitorInterface _monitorInterface;

        #endregion QaAction

        /// <summary>
        /// Builds the services in a fixed order and then sets IsInitialed. No guard stops a second
        /// call, which would replace every service object. Refresh reads _monitorAppService and
        /// SettingsAppService from here, so this must run first.
        /// </summary>
        public static void Initialize()
        {
            #region MonitorInterface

            // Keeps the IMonitorInterface entry whose ToString text contains HostWindow. A null
            // link before Find leaves the field null instead of throwing.
            _monitorInterface = DORVETOR.Activator.Bundle?.Context?.GetService<IMonitorInterface>()?
                .Find(s => s.ToString().Contains("HostWindow"));

            #endregion MonitorInterface

            #region MessageTips

            // Created before any dialog can be shown and set to the current Language. The twelve
            // message fields are not touched here, so they keep their English text until
            // ChangeLanguage runs.
            messageTips = new DORVETOR.MessageTips();
            messageTips.ChangeLanguage(Language);

            #endregion MessageTips

            // Application Path
            _appPath = Environment.CurrentDirectory;
            // MainModule.FileName is the full path of the running executable.
            // ScheduleTaskAppService receives it, or an empty string if it is null.
            _appFullName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

            // Services
            _monitorAppService = new MonitorAppService(_monitorInterface);
            // Every service here except MonitorAppService and ToServerAppService is constructed
            // with coreService set to null.
            _connectToServerService = new ConnectToServerService(coreService: null);
            _aboutService = new AboutService(coreService: null);
            _scheduleTaskAppService = new ScheduleTaskAppService(coreService: null, appPath: _appFullName ?? "");
            _settingsAppService = new SettingsAppService(coreService: null);
            _userAppService = new UserAppService(coreService: null);
            _historyService = new HistoryService(coreService: null, appPath: _appPath);
            // Must come after the ConnectToServerService line, because the server service is built
            // from the instance that ConnectToServerService.GetToServerInstance returns.
            _toServerAppService = new ToServerAppService(_connectToServerService.GetToServerInstance());

            // Reached only when every constructor above succeeded. An exception leaves IsInitialed
            // false and passes up to the caller.
            IsInitialed = true;
        }

        /// <summary>
        /// Stores the language first, so Language changes even for a value neither case handles. In
        /// that case messageTips and the message texts keep their previous language.
        /// </summary>
        internal static void ChangeLanguage(LanguageEnum language)
        {
            AppServiceProxy.Language = language;
            // Both cases set the same twelve fields. A new message field has to be added to each
            // case as well as to the field list to be translated.
            switch (language)
            {
                case LanguageEnum.Chinese:
                    messageTips?.ChangeLanguage(language);
                    MessageBoxText310NotConnected = "您选择的亮度计‘Ca310’没有连接，请选择其他亮度计。";
                    MessageBoxTextColorMasterNotConnected = "您选择的亮度计‘ColorMaster’没有连接，请选择其他亮度计。";
                    MessageBoxTextAdminRight = "此操作是校准操作，需要取得管理员同意，并且执行结果不可更改，您确定要继续执行吗？";
                    MessageBoxTextExcuteFirst = "请先做检查，然后导出报告，再发送邮件提醒。";
                    MessageBoxTextAdminEmail = "您没有设置任何管理员邮件地址作为报告发送地址,请先设置管理员邮箱。";
                    MessageDicomFunc = "当前显示器没有此项功能，请选择其他功能";
                    MessageMininumLight = "实测的最小亮度值小于0.05，无法进行GSDF标准的校验。";
                    MessageFrontSer = "当前显示器没有前置探头，请选择其他功能";
                    Message3DLut = "当前显示器没有此项功能，请选择其他功能";
                    MessageCaliFailed = "校准未全部完成，请尝试重新校准";
                    MessageBoxTextRuningCheckings = "正在执行QA动作：";
                    MessageSingalWindows = "当前校验需要在单屏模式下进行。";
                    break;

                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(language);
                    MessageBoxText310NotConnected = "The sensor 'Ca310' you selected is not connected, please select other sensors.";
                    MessageBoxTextColorMasterNotConnected = "The sensor 'ColorMaster' you selected is not connected, please select other sensors.";
                    MessageBoxTextAdminRight = "This operation needs to be performed by the administrator and the result cannot be changed. Are you sure you want to continue?";
                    MessageBoxTextExcuteFirst = "Please check and download the report before sending the email notification.";
                    MessageBoxTextAdminEmail = "You did not select any administrator to send the check report.";
                    MessageDicomFunc = "The Display Function DICOM is not exist on this monitor! Please use other features.";
                    MessageMininumLight = "The measured brightness is less than 0.05, so GSDF can not be verified!";
                    MessageFrontSer = "This Monitor dosen't have front sensor, Please select other sensors in the Settings.";
                    Message3DLut = "The Display Function 3D Lut is not exist on this monitor! Please use other features.";
                    MessageCaliFailed = "The calibration action failed. Please contact your administrator.";
                    MessageBoxTextRuningCheckings = "The action is currently executing: ";
                    MessageSingalWindows = "The current test needs to be performed in single-screen mode.";
                    break;
            }
        }

        ///<remarks>
        /// For the Results UI refresh mechanism and get the online monitors only once when the application start.
        /// First Excute 'SetOnlienMonitors'
        ///</remarks>
        public static void Refresh(Models.Monitor monitor)
        {
            // Goes on only while the shared handler list is null, so the binding, setup and event
            // wiring below run once. When the list is already filled, nothing is refreshed and
            // IsRefreshed keeps its value. Refresh itself has no catch, so a null or unknown
            // sensor name makes Enum.Parse on the next step throw to the caller.
            if (MonitorHandlers != null)
            {
                return;
            }

            // Initialization sensor type
            SensorAppService.SetDefaultSensor((Infrastructure.SensorHelper.SensorType)Enum.Parse(
                typeof(Infrastructure.SensorHelper.SensorType), SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType?.Name));
            // Binding Monitor To MonitorHandler eg. CheckUniformityAppService.CheckUniformityManager
            _monitorAppService.SetOnlienMonitors(monitor);
            // Export CurrentMonitorHandler
            _currentMonitorHandler = MonitorHandlers.FirstOrDefault();

            // EmailSettings Reminders
            SettingsAppService.AllSettingsModel.EmailNotifierSettings.Reminders = UserAppService.UserInformationModel.EmailReminders;

            // Export QaErrorStandard
            MonitorHandlers.ForEach(m => m.CheckBrightnessAppService.CheckBrightnessManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);
            // The same QaErrorStandard value goes to the brightness, GSDF and uniformity managers.
            // These three loops use MonitorHandlers without ?. and rely on SetOnlienMonitors
            // having filled it; otherwise they throw.
            MonitorHandlers.ForEach(m => m.CheckGsdfAppService.CheckGsdfManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);
            MonitorHandlers.ForEach(m => m.CheckUniformityAppService.CheckUniformityManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);

            // Export sensor type
            MonitorHandlers?.ForEach(m => m.CheckBrightnessAppService.CheckBrightnessManager.SensorHelper = SensorAppService.SelectedSensor);
            // All managers share the sensor picked by SetDefaultSensor above. Because this is read
            // once at refresh time, choosing another sensor later does not reach these managers
            // through this method.
            MonitorHandlers?.ForEach(m => m.CheckGsdfAppService.CheckGsdfManager.SensorHelper = SensorAppService.SelectedSensor);
            MonitorHandlers?.ForEach(m => m.CheckUniformityAppService.CheckUniformityManager.SensorHelper = SensorAppService.SelectedSensor);

            MonitorHandlers?.ForEach(m => m.CalibrationAppService.CalibrationManager.SensorHelper = SensorAppService.SelectedSensor);
            MonitorHandlers?.ForEach(m => m.Calibration3DLutAppService.Calibration3DLutManager.SensorHelper = SensorAppService.SelectedSensor);

            // Export sensor type For OneKeyRun
            MonitorHandlers?.ForEach(m => m.CheckOneKeyRunAppService.CheckOneKeyRunManager.SensorHelper = SensorAppService.SelectedSensor);

            // Subscribes one lambda to each service event on every handler. Because the guard
            // above lets this run only while the list is null, each handler is subscribed once.
            // Each lambda wraps the progress value in an ExecutionStatus marked Excuting and
            // raises QAExecutionStatusChanged.
            MonitorHandlers.ForEach(s =>
            {
                // QA Status Changed
                s.CheckBrightnessAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    // Brightness progress stamps _actionType first. Both this event and later
                    // relays from handlers that do not stamp a type then carry CheckBrightness.
                    _actionType = Models.ActionType.CheckBrightness;
                    QAExecutionStatusChanged?.Invoke(
                       null,
                        new ExecutionStatus
                        {
                            CurrentStatus = "Excuting",
                            ActionType = _actionType,
                            CheckProgress = checkProgress,
                        });
                };
                s.CheckGsdfAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    // GSDF progress stamps CheckGsdf before raising, in the same way as the
                    // brightness handler.
                    _actionType = Models.ActionType.CheckGsdf;
                    QAExecutionStatusChanged?.Invoke(
                       null,
                        new ExecutionStatus
                        {
                            CurrentStatus = "Excuting",
                            ActionType = _actionType,
                            CheckProgress = checkProgress,
                        });
                };

                s.CheckSensorsAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    // Sensor-check progress stamps CheckSensors before raising.
                    _actionType = Models.ActionType.CheckSensors;
                    QAExecutionStatusChanged?.Invoke(
                       null,
                        new ExecutionStatus
                        {
                            CurrentStatus = "Excuting",
                            ActionType = _actionType,
                            CheckProgress = checkProgress,
                        });
                };

                // Uniformity progress does not set _actionType, so its status carries the type
                // last stored. That is normally CheckUniformity, because Excute stores the action
                // type before starting.
                s.CheckUniformityAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    QAExecutionStatusChanged?.Invoke(
                        null,
                         new ExecutionStatus
                         {
                             CurrentStatus = "Excuting",
                             ActionType = _actionType,
                             CheckProgress = checkProgress,
                         });
                };

                // Vision progress also leaves _actionType as it is and reports the stored type.
                s.CheckVisionAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    QAExecutionStatusChanged?.Invoke(
                        null,
                         new ExecutionStatus
                         {
                             CurrentStatus = "Excuting",
                             ActionType = _actionType,
                             CheckProgress = checkProgress,
                         });
                };
                // One-key-run progress stamps CheckOneKeyRun, so this event and later relays from
                // handlers that do not stamp a type carry that label.
                s.CheckOneKeyRunAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    _actionType = Models.ActionType.CheckOneKeyRun;
                    QAExecutionStatusChanged?.Invoke(
                       null,
                        new ExecutionStatus
                        {
                            CurrentStatus = "Excuting",
                            ActionType = _actionType,
                            CheckProgress = checkProgress,
                        });
                };
                // DICOM calibration progress reports _actionType without setting it and relies on
                // Excute having stored CalibrationDicom before the run.
                s.CalibrationAppService.CheckProgressChanged += (sender, checkProgress) =>
                {
                    QAExecutionStatusChanged?.Invoke(
                        null,
                         new ExecutionStatus
                         {
                             CurrentStatus = "Excuting",
                             ActionType = _actionType,
                             CheckProgress = checkProgress,
                         });
                };
                // 3D Lut calibration progress works like the calibration handler: it keeps the
                // type Excute stored, which is Calibration3DLut during its own run.
                s.Calibration3DLutAppService.CheckProgressChanged += (sender, checkProgress) =>
                {
                    QAExecutionStatusChanged?.Invoke(
                        null,
                        new ExecutionStatus
                        {
                            CurrentStatus = "Excuting",
                            ActionType = _actionType,
                            CheckProgress = checkProgress,
                        });
                };
                // Color-space progress stamps CheckColorSpace before raising the event.
                s.CheckColorSpaceAppService.CheckResultsChanged += (sender, checkProgress) =>
                {
                    _actionType = Models.ActionType.CheckColorSpace;
                    QAExecutionStatusChanged?.Invoke(
                        null,
                         new ExecutionStatus
                         {
                             CurrentStatus = "Excuting",
                             ActionType = _actionType,
                             CheckProgress = checkProgress,
                         });
                };
            });

            // The server connection starts only when at least one handler exists, because
            // ConnectToServer reads the current handler's monitor name and serial number.
            if (CurrentMonitorHandler != null)
            {
                // The returned task is discarded, so Refresh does not wait for the login.
                // ConnectToServer catches and logs its own exceptions and reports progress through
                // ConnectedStatusChanged.
                _ = ConnectToServer();
            }

            // Set even when the server connection is still running in the background.
            IsRefreshed = true;
        }

        #region SystemAction

        /// <param name="actionType">1Brightness;2Gsdf;3Sensors;4Uniformity;5Vision;6Calibrate;7Lut,8Color;10OneKeyRun</param>
        public async static void Excute(Models.ActionType actionType)
        {
            // Because this method is async void, callers cannot await the run; they see its end
            // only through QAExecutionStatusChanged and IsRuning. Each case catches its own errors
            // and the outer catch handles the rest, so IsRuning is reset unless Notice itself
            // throws inside the outer catch.
            IsRuning = true;
            // A fresh source per run. Its token goes both to Task.Run and to each service's
            // Execute, so Cancel can prevent a worker that has not started yet and can signal a
            // running service through the token it holds.
            source = new CancellationTokenSource();
            CancellationToken token = source.Token;
            try
            {
                // Stored before the begin event, so relayed progress from services that do not
                // stamp a type reports this action.
                _actionType = actionType;
                QAExecutionStatusChanged?.Invoke(
                    null,
                    new ExecutionStatus
                    {
                        CurrentStatus = "ExcuteBegin",
                        ActionType = actionType,
                        PrintMessage = "",
                    });
                // Every case except the two calibration prompts follows one pattern. It runs on
                // the thread pool and loops over the handlers in list order. For each handler it
                // raises Excute and Print, runs the service, and raises ExcuteSucceed on
                // ActionStatus.Ok; after the loop it raises ExcuteFinish. An unlisted type falls
                // to default and raises only ExcuteBegin.
                switch (actionType)
                {
                    case Models.ActionType.CheckBrightness:
                        // Passing the token to Task.Run means that if it is cancelled before the
                        // worker starts, the body never runs. The await then throws
                        // TaskCanceledException, which only the outer catch sees.
                        await Task.Run(() =>
                        {
                            try
                            {
                                // ForEach stops at the first exception. If monitor 1 of 3 fails,
                                // monitors 2 and 3 are not checked in this run, and ExcuteFinish
                                // is not raised.
                                MonitorHandlers.ForEach(s =>
                                {
                                    // Moved to the monitor about to run, so the catch blocks below
                                    // cancel, and Notice names, the monitor that actually failed.
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    //FrontSensor
                                        if (s.OnlineMonitor.Monitor.FunctionList.FrontSensorFunctionFlag != 1 && SensorAppService.SelectedSensor.SensorType == Infrastructure.SensorHelper.SensorType.FrontSensor)
                                    {
                                        // Thrown when the monitor's FrontSensorFunctionFlag is
                                        // anything but 1 while the front sensor is selected. The
                                        // catch below finds this English text by its "dosen't have
                                        // front sensor" fragment and shows the localized
                                        // MessageFrontSer instead.
                                        throw new Exception("This Monitor dosen't have front sensor, Please select other sensors in the Settings.");
                                    }
                                    // A result other than ActionStatus.Ok raises no event for this
                                    // monitor, and the loop moves on. Only an exception stops the
                                    // loop.
                                    if (s.CheckBrightnessAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                // Raised once after the loop, and only when no handler threw.
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                // Cancellation arrives here when the service or the token throws
                                // OperationCanceledException. The user sees the exception's own
                                // message, the run is reported as Finish, and the current
                                // handler's service is also told to cancel.
                                LogHelper.WriteLog("CheckBrightness", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                // Cancels the failed monitor's brightness service, because
                                // _currentMonitorHandler still points at the handler the loop was
                                // on.
                                CurrentMonitorHandler?.CheckBrightnessAppService.Cancel();
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                LogHelper.WriteLog("CheckBrightness", ex);
                                // A COMException is shown as MessageBoxText310NotConnected instead
                                // of the COM error text.
                                Notice(actionType, MessageBoxText310NotConnected);

                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckBrightnessAppService.Cancel();
                            }
                            catch (ColorMasterConnectFailedException ex)
                            {
                                // A ColorMasterConnectFailedException is shown as
                                // MessageBoxTextColorMasterNotConnected in the current language.
                                LogHelper.WriteLog("CheckBrightness", ex);
                                Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckBrightnessAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckBrightness", ex);
                                // Matches only the exact DICOM text. Any other wording falls
                                // through to the front-sensor fragment test and then to the raw
                                // message.
                                if (ex.Message.Equals("The Display Function DICOM is not exist on this monitor!"))
                                {
                                    Notice(actionType, MessageDicomFunc);
                                }
                                else if (ex.Message.Contains("dosen't have front sensor"))
                                {
                                    Notice(actionType, MessageFrontSer);
                                }
                                else
                                {
                                    Notice(actionType, ex.Message);
                                }
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckBrightnessAppService.Cancel();
                            }
                        }, token);
                        // The await resumes here after the worker ends. Since the worker has its
                        // own catches, only a failure to start or a cancelled start reaches the
                        // outer catch.
                        break;

                    case Models.ActionType.CheckGsdf:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    //FrontSensor
                                    if (s.OnlineMonitor.Monitor.FunctionList.FrontSensorFunctionFlag != 1 && SensorAppService.SelectedSensor.SensorType == Infrastructure.SensorHelper.SensorType.FrontSensor)
                                    {
                                        // Same front-sensor guard as brightness, caught below by
                                        // the same "dosen't have front sensor" fragment.
                                        throw new Exception("This Monitor dosen't have front sensor, Please select other sensors in the Settings.");
                                    }
                                    if (s.CheckGsdfAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                // Each case logs under its own tag, here CheckGsdf, so the log
                                // shows which action failed.
                                LogHelper.WriteLog("CheckGsdf", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckGsdfAppService.Cancel();
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                LogHelper.WriteLog("CheckGsdf", ex);
                                Notice(actionType, MessageBoxText310NotConnected);

                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckGsdfAppService.Cancel();
                            }
                            catch (ColorMasterConnectFailedException ex)
                            {
                                LogHelper.WriteLog("CheckGsdf", ex);
                                Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckGsdfAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckGsdf", ex);
                                if (ex.Message.Equals("The Display Function DICOM is not exist on this monitor!"))
                                {
                                    Notice(actionType, MessageDicomFunc);
                                }
                                else if (ex.Message.Contains("less than 0.05"))
                                {
                                    // Shown when the service's message contains "less than 0.05",
                                    // the GSDF case where the measured brightness is too low to
                                    // verify. The message tests run in order: exact DICOM text,
                                    // then this fragment, then front sensor.
                                    Notice(actionType, MessageMininumLight);
                                }
                                else if (ex.Message.Contains("dosen't have front sensor"))
                                {
                                    Notice(actionType, MessageFrontSer);
                                }
                                else
                                {
                                    Notice(actionType, ex.Message);
                                }
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckGsdfAppService.Cancel();
                            }
                        }, token);
                        break;

                    case Models.ActionType.CheckSensors:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    // The sensor check has no front-sensor guard and only two
                                    // catches. COM and ColorMaster failures here therefore show
                                    // their raw exception messages through the general catch.
                                    if (s.CheckSensorsAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                LogHelper.WriteLog("CheckSensor", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckSensorsAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckSensor", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                // Cancels the sensor service of whichever handler was running when
                                // the exception was thrown.
                                CurrentMonitorHandler?.CheckSensorsAppService.Cancel();
                            }
                        }, token);
                        break;

                    case Models.ActionType.CheckUniformity:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    // Uniformity has no front-sensor guard, so every selected
                                    // sensor reaches the service.
                                    if (s.CheckUniformityAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                LogHelper.WriteLog("CheckUniformity", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckUniformityAppService.Cancel();
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                LogHelper.WriteLog("CheckUniformity", ex);
                                Notice(actionType, MessageBoxText310NotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckUniformityAppService.Cancel();
                            }
                            catch (ColorMasterConnectFailedException ex)
                            {
                                LogHelper.WriteLog("CheckUniformity", ex);
                                Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckUniformityAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckUniformity", ex);
                                // The single-screen requirement is detected by the English
                                // fragment "single-screen mode" in the service's message and shown
                                // as MessageSingalWindows in the current language.
                                if (ex.Message.Contains("single-screen mode"))
                                {
                                    Notice(actionType, MessageSingalWindows);
                                }
                                else
                                {
                                    Notice(actionType, ex.Message);
                                }
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckUniformityAppService.Cancel();
                            }
                        }, token);
                        break;

                    case Models.ActionType.CheckVision:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    // The vision check's return value is not read, so this case
                                    // never raises ExcuteSucceed. It goes straight from Print to
                                    // the next monitor.
                                    s.CheckVisionAppService.Execute(token);
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                LogHelper.WriteLog("CheckVision", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                // Vision has only the cancel and general catches, so any other
                                // failure shows its raw message.
                                CurrentMonitorHandler?.CheckVisionAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckVision", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckVisionAppService.Cancel();
                            }
                        }, token);
                        break;

                    case Models.ActionType.CheckColorSpace:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });

                                    //FrontSensor DONT SUPPORT FRONT SENSOR
                                    if (SensorAppService.SelectedSensor.SensorType == Infrastructure.SensorHelper.SensorType.FrontSensor)
                                    {
                                        // Unlike the checks that test FrontSensorFunctionFlag,
                                        // this rejects the front sensor on every monitor. Its
                                        // English text matches no test in the catch below and is
                                        // shown as written.
                                        throw new Exception("This action does't support Front Sensor, Please select other sensors in the Settings.");
                                    }

                                    if (s.CheckColorSpaceAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                LogHelper.WriteLog("CheckColorSpace", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckColorSpaceAppService.Cancel();
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                LogHelper.WriteLog("CheckColorSpace", ex);
                                Notice(actionType, MessageBoxText310NotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckColorSpaceAppService.Cancel();
                            }
                            catch (ColorMasterConnectFailedException ex)
                            {
                                LogHelper.WriteLog("CheckColorSpace", ex);
                                Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckColorSpaceAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckColorSpace", ex);
                                // A service message containing "3D Lut is not exist" is shown as
                                // the localized Message3DLut.
                                if (ex.Message.Contains("3D Lut is not exist"))
                                {
                                    Notice(actionType, Message3DLut);
                                }
                                else
                                {
                                    Notice(actionType, ex.Message);
                                }
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckColorSpaceAppService.Cancel();
                            }
                        }, token);
                        break;

                    case Models.ActionType.CalibrationDicom:
                        // The confirmation dialog appears before the worker task, on the thread
                        // that called Excute. Answering No skips the whole calibration and raises
                        // only Finish.
                        if (MessageBox.Show(MessageBoxTextAdminRight, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            await Task.Run(() =>
                            {
                                try
                                {
                                    MonitorHandlers.ForEach(s =>
                                    {
                                        _currentMonitorHandler = s;
                                        QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "Print",
                                                ActionType = actionType,
                                                PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                            });
                                        // Each monitor is calibrated in turn, and an exception
                                        // aborts the remaining monitors just as in the checks.
                                        if (s.CalibrationAppService.Execute(token) == ActionStatus.Ok)
                                        {
                                            QAExecutionStatusChanged?.Invoke(
                                                null,
                                                new ExecutionStatus
                                                {
                                                    CurrentStatus = "ExcuteSucceed",
                                                    ActionType = actionType,
                                                });
                                        }
                                    });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "ExcuteFinish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                }
                                catch (OperationCanceledException ex)
                                {
                                    LogHelper.WriteLog("CalibrateDicom", ex);
                                    Notice(actionType, ex.Message);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.CalibrationAppService.Cancel();
                                }
                                catch (System.Runtime.InteropServices.COMException ex)
                                {
                                    LogHelper.WriteLog("CalibrateDicom", ex);
                                    Notice(actionType, MessageBoxText310NotConnected);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.CalibrationAppService.Cancel();
                                }
                                catch (ColorMasterConnectFailedException ex)
                                {
                                    LogHelper.WriteLog("CalibrateDicom", ex);
                                    Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.CalibrationAppService.Cancel();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.WriteLog("CalibrateDicom", ex);
                                    if (ex.Message.Equals("The Display Function DICOM is not exist on this monitor!"))
                                    {
                                        Notice(actionType, MessageDicomFunc);
                                    }
                                    else
                                    {
                                        // Any failure other than the exact DICOM text shows
                                        // MessageCaliFailed, then a newline, then the exception's
                                        // message. With the English text, the dialog's first line
                                        // reads "The calibration action failed. Please contact
                                        // your administrator."
                                        Notice(actionType, MessageCaliFailed + "\n" + ex.Message);
                                    }
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.CalibrationAppService.Cancel();
                                }
                            }, token);
                        }
                        else
                        {
                            // Declining still raises Finish, so listeners that saw ExcuteBegin
                            // also see the run end.
                            QAExecutionStatusChanged?.Invoke(
                                null,
                                new ExecutionStatus
                                {
                                    CurrentStatus = "Finish",
                                    ActionType = actionType,
                                    PrintMessage = "",
                                });
                        }
                        break;

                    case Models.ActionType.Calibration3DLut:

                        // Asks for the same confirmation as DICOM calibration, using
                        // MessageBoxTextAdminRight.
                        if (MessageBox.Show(MessageBoxTextAdminRight, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            await Task.Run(() =>
                            {
                                try
                                {
                                    MonitorHandlers.ForEach(s =>
                                    {
                                        _currentMonitorHandler = s;
                                        QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "Print",
                                                ActionType = actionType,
                                                PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                            });
                                        //FrontSensor DONT SUPPORT FRONT SENSOR
                                        if (SensorAppService.SelectedSensor.SensorType == Infrastructure.SensorHelper.SensorType.FrontSensor)
                                        {
                                            // The 3D Lut calibration rejects the front sensor on
                                            // every monitor, whatever its FrontSensorFunctionFlag.
                                            throw new Exception("This action does't support Front Sensor, Please select other sensors in the Settings.");
                                        }
                                        if (s.Calibration3DLutAppService.Execute(token) == ActionStatus.Ok)
                                        {
                                            QAExecutionStatusChanged?.Invoke(
                                                null,
                                                new ExecutionStatus
                                                {
                                                    CurrentStatus = "ExcuteSucceed",
                                                    ActionType = actionType,
                                                });
                                        }
                                    });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "ExcuteFinish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                }
                                catch (OperationCanceledException ex)
                                {
                                    LogHelper.WriteLog("Calibrate3DLut", ex);
                                    Notice(actionType, ex.Message);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.Calibration3DLutAppService.Cancel();
                                }
                                catch (System.Runtime.InteropServices.COMException ex)
                                {
                                    LogHelper.WriteLog("Calibrate3DLut", ex);
                                    Notice(actionType, MessageBoxText310NotConnected);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.Calibration3DLutAppService.Cancel();
                                }
                                catch (ColorMasterConnectFailedException ex)
                                {
                                    LogHelper.WriteLog("Calibrate3DLut", ex);
                                    Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.Calibration3DLutAppService.Cancel();
                                }
                                catch (Exception ex)
                                {
                                    // The message tests run in order: equality with the current
                                    // MessageFrontSer text, then the "3D Lut is not exist"
                                    // fragment. Anything else is shown as the raw message.
                                    LogHelper.WriteLog("Calibrate3DLut", ex);
                                    if (ex.Message.Equals(MessageFrontSer))
                                    {
                                        Notice(actionType, MessageFrontSer);
                                    }
                                    else if (ex.Message.Contains("3D Lut is not exist"))
                                    {
                                        Notice(actionType, Message3DLut);
                                    }
                                    else
                                    {
                                        Notice(actionType, ex.Message);
                                    }
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Finish",
                                            ActionType = actionType,
                                            PrintMessage = "",
                                        });
                                    CurrentMonitorHandler?.Calibration3DLutAppService.Cancel();
                                }
                            }, token);
                        }
                        else
                        {
                            QAExecutionStatusChanged?.Invoke(
                                null,
                                new ExecutionStatus
                                {
                                    CurrentStatus = "Finish",
                                    ActionType = actionType,
                                    PrintMessage = "",
                                });
                        }
                        break;

                    case Models.ActionType.CheckOneKeyRun:
                        await Task.Run(() =>
                        {
                            try
                            {
                                MonitorHandlers.ForEach(s =>
                                {
                                    _currentMonitorHandler = s;
                                    // The one-key run raises the same per-monitor Excute and Print
                                    // events as the single checks.
                                    QAExecutionStatusChanged?.Invoke(null, new ExecutionStatus { CurrentStatus = "Excute", ActionType = actionType });
                                    QAExecutionStatusChanged?.Invoke(
                                        null,
                                        new ExecutionStatus
                                        {
                                            CurrentStatus = "Print",
                                            ActionType = actionType,
                                            PrintMessage = string.Format("{0}{1}", MessageBoxTextRuningCheckings, actionType),
                                        });
                                    //FrontSensor
                                    if (s.OnlineMonitor.Monitor.FunctionList.FrontSensorFunctionFlag != 1 && SensorAppService.SelectedSensor.SensorType == Infrastructure.SensorHelper.SensorType.FrontSensor)
                                    {
                                        throw new Exception("This Monitor dosen't have front sensor, Please select other sensors in the Settings.");
                                    }
                                    // Hands the shared CheckOneKeyRunSetting to this monitor's
                                    // service just before it runs, so settings changed between
                                    // runs take effect on the next one.
                                    s.CheckOneKeyRunAppService.CheckOneKeyRunSetting = CheckOneKeyRunSetting;
                                    if (s.CheckOneKeyRunAppService.Execute(token) == ActionStatus.Ok)
                                    {
                                        QAExecutionStatusChanged?.Invoke(
                                            null,
                                            new ExecutionStatus
                                            {
                                                CurrentStatus = "ExcuteSucceed",
                                                ActionType = actionType,
                                            });
                                    }
                                });
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "ExcuteFinish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                            }
                            catch (OperationCanceledException ex)
                            {
                                LogHelper.WriteLog("CheckOneKeyRun", ex);
                                Notice(actionType, ex.Message);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckOneKeyRunAppService.Cancel();
                            }
                            catch (System.Runtime.InteropServices.COMException ex)
                            {
                                LogHelper.WriteLog("CheckOneKeyRun", ex);
                                Notice(actionType, MessageBoxText310NotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckOneKeyRunAppService.Cancel();
                            }
                            catch (ColorMasterConnectFailedException ex)
                            {
                                LogHelper.WriteLog("CheckOneKeyRun", ex);
                                Notice(actionType, MessageBoxTextColorMasterNotConnected);
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckOneKeyRunAppService.Cancel();
                            }
                            catch (Exception ex)
                            {
                                LogHelper.WriteLog("CheckOneKeyRun", ex);
                                // Tests the DICOM text, the front-sensor fragment and the "less
                                // than 0.05" fragment in that order, and shows the matching
                                // localized text. Other messages are shown raw.
                                if (ex.Message.Equals("The Display Function DICOM is not exist on this monitor!"))
                                {
                                    Notice(actionType, MessageDicomFunc);
                                }
                                else if (ex.Message.Contains("dosen't have front sensor"))
                                {
                                    Notice(actionType, MessageFrontSer);
                                }
                                else if (ex.Message.Contains("less than 0.05"))
                                {
                                    Notice(actionType, MessageMininumLight);
                                }
                                else
                                {
                                    Notice(actionType, ex.Message);
                                }
                                QAExecutionStatusChanged?.Invoke(
                                    null,
                                    new ExecutionStatus
                                    {
                                        CurrentStatus = "Finish",
                                        ActionType = actionType,
                                        PrintMessage = "",
                                    });
                                CurrentMonitorHandler?.CheckOneKeyRunAppService.Cancel();
                            }
                        }, token);
                        break;

                    // Any other action type raises ExcuteBegin with no matching Finish or
                    // ExcuteFinish, and then only clears IsRuning.
                    default:
                        break;
                }
            }

            catch (Exception ex)
            {
                // Handles what the case catches cannot: a cancelled Task.Run start, an error from
                // the confirmation dialog, or an exception thrown by Notice inside a case catch.
                LogHelper.WriteLog("ActionExcute " + actionType, ex);
                Notice(actionType, ex.Message);
                QAExecutionStatusChanged?.Invoke(
                   null,
                    new ExecutionStatus
                    {
                        CurrentStatus = "Finish",
                        ActionType = actionType,
                        PrintMessage = "",
                    });
            }
            // Cleared only after the awaited work and its events have finished.
            IsRuning = false;
        }

        /// <summary>
        /// Shows a message to the user, and during a remote command reports it to the server first.
        /// It is called from the case catches on worker threads and from Excute's outer catch.
        /// </summary>
        private static void Notice(Models.ActionType actionType, string message)
        {
            if (IsDoingRemoterQaCommand == true)
            {
                // The server text names the current monitor's serial number and the user's name.
                // For serial 123 and user A it reads: [Client Message] The monitor '123' belong to
                // user 'A' has been finished with message :"…". A null CurrentMonitorHandler
                // throws here.
                ToServerAppService?.ToServerManager?.SendMessage("[Client Message] The monitor '" + CurrentMonitorHandler.OnlineMonitor.Monitor.Sn + "' belong to user '" + UserAppService.UserInformationModel.Name + "' has been finished with message :\"" + message + "\".");
                // Cleared after one send, so only the first notice of a remote command goes to the
                // server. A send that throws leaves the flag set.
                IsDoingRemoterQaCommand = false;
            }

            // The dialog is filled and shown through the dispatcher of DORVETOR.QA.Instance,
            // because most callers run on Task.Run worker threads.
            DORVETOR.QA.Instance.Dispatcher.Invoke(new Action(() =>
            {
                messageTips.FillMessage(message);
                messageTips.ShowDialog();
            }));
        }

        /// <summary>
        /// Uploads one history record, but only while the server service is marked connected. Each
        /// failure, including a null service, user or current handler, is logged and swallowed, so
        /// the caller gets no error and no result.
        /// </summary>
        public static void PostRecordToServer(Models.History.Record record)
        {
            try
            {
                if (ToServerAppService.IsConnected)
                {
                    // Files the record under the current user's Id and the current monitor's Id,
                    // with the third argument passed as null.
                    ToServerAppService?.QaHistoryManager?.Create(UserAppService.UserInformationModel.Id, CurrentMonitorHandler.OnlineMonitor.Monitor.Id, null, record);
                }
            }

            catch (Exception ex)
            {
                // Logged only; the record is not kept for a later retry here.
                LogHelper.WriteLog("PostRecordToServer", ex);
            }
        }

        /// <summary>
        /// Because this is async void, callers learn the cancel has ended only through the
        /// CancelFinish event. It raises CancelBegin, stops the matching service on a worker task,
        /// and raises CancelFinish from finally.
        /// </summary>
        public async static void Cancel(Models.ActionType actionType)
        {
            // Stored so that progress relayed during the cancel carries this type.
            _actionType = actionType;
            QAExecutionStatusChanged?.Invoke(
                null,
                 new ExecutionStatus
                 {
                     CurrentStatus = "CancelBegin",
                     ActionType = actionType,
                     PrintMessage = "",
                 });
            try
            {
                switch (actionType)
                {
                    case Models.ActionType.CheckBrightness:
                        await Task.Run(() =>
                        {
                            // Cancels the token from the latest Excute, then asks the current
                            // handler's service to stop. If Excute never ran, source is null: the
                            // exception is caught below and CancelFinish is still raised.
                            source.Cancel();
                            CurrentMonitorHandler?.CheckBrightnessAppService.Cancel();
                            // Blocks this worker for 5000 ms, so CancelFinish comes no earlier
                            // than five seconds after the cancel calls.
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckGsdf:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckGsdfAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckSensors:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckSensorsAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckUniformity:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckUniformityAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckVision:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckVisionAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CalibrationDicom:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CalibrationAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckColorSpace:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckColorSpaceAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    case Models.ActionType.CheckOneKeyRun:
                        await Task.Run(() =>
                        {
                            source.Cancel();
                            CurrentMonitorHandler?.CheckOneKeyRunAppService.Cancel();
                            Task.Delay(5000).Wait();
                        });
                        break;

                    // Calibration3DLut shares the default branch, so neither its token nor its
                    // service is cancelled here. Only CancelBegin and CancelFinish are raised.
                    case Models.ActionType.Calibration3DLut:
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the cancel work are logged but do not stop CancelFinish.
                LogHelper.WriteLog("Cancel", ex);
            }
            finally
            {
                LogHelper.WriteLog("CancelFinish");
                // Raised in finally, so listeners get CancelFinish even when the cancel work
                // threw.
                QAExecutionStatusChanged?.Invoke(
                 null,
                  new ExecutionStatus
                  {
                      CurrentStatus = "CancelFinish",
                      ActionType = actionType,
                      PrintMessage = "",
                  });
            }
        }

        #endregion SystemAction

        #region SendMail

        /// <summary>
        /// Sends the report notice automatically, but only for a Failed result with
        /// IsFailedSendMail set or a Passed result with IsPassedSendMail set. Every other outcome,
        /// including a parse or send failure, returns false, and exceptions are logged instead of
        /// thrown.
        /// </summary>
        public static bool SendEmailToClient()
        {
            try
            {
                var name = HistoryService.HistoryManager.ReportName;
                var emailSettings = SettingsAppService.AllSettingsModel.EmailNotifierSettings;
                var attachmentfile = HistoryService.HistoryManager.ReportFileFullName;
                User user = UserAppService.UserInformationModel;

                // The report name must split on underscores into at least five parts: part 0 is a
                // dotted time, part 3 the count shown as operations, and part 4 the result plus
                // four trailing characters. For example, "10.20.30_a_b_6_Failed.pdf" gives result
                // "Failed", times "6" and exeTime "10:20:30".
                string[] nameSplit = name.Split('_');
                if (nameSplit.Length > 4)
                {
                    // Drops the last four characters of part 4. If the part is shorter than four
                    // characters, Substring throws and the catch returns false.
                    string result = nameSplit[4].Substring(0, nameSplit[4].Length - 4);

                    // The comparison is exact and case-sensitive, so "failed" sends nothing.
                    if (result == "Failed" && emailSettings.IsFailedSendMail == true)
                    {
                        // Part 3 is inserted as the number of checks in the mail text.
                        var times = nameSplit[3];
                        // Replace turns every dot in part 0 into a colon, so "10.20.30" becomes
                        // "10:20:30".
                        var exeTime = nameSplit[0].Replace(".", ":");
                        var userName = UserAppService.UserInformationModel.Name;
                        string content = string.Format(
                            @"
Dear {4}:<br/><br/>

Notice!<br/><br/>[Message] You have a solvorio quality control action checking's result that is '{0}'!
                                                     
<br/><br/>[Checkings] Because you performed the check {1} operations that may be failed.
                                                     
<br/><br/>[Execution Date] Execution time is {2}.
                                                     
<br/><br/>[Report Name] The quality control report name is '{3}'.",
result, times, exeTime, name, userName);
                        // Only EmailContent is set on the input. Host, port, sender, password and
                        // title stay at their SendEmailInput defaults, and the emailSettings
                        // argument is not read by SendEmail.
                        return SendEmail(new SendEmailInput { EmailContent = content }, emailSettings, user, attachmentfile);
                    }
                    else if (result == "Passed" && emailSettings.IsPassedSendMail == true)
                    {
                        var times = nameSplit[3];
                        var exeTime = nameSplit[0].Replace(".", ":");
                        var userName = UserAppService.UserInformationModel.Name;
                        var content = string.Format(
                            @"
Dear {4}:<br/><br/>

Notice!<br/><br/>[Message]  You have a solvorio quality control action checking's result that is '{0}'!

<br/><br/>[Checkings]  Because you performed the check {1} operations

<br/><br/>[Execution Date]  Execution time is {2}.

<br/><br/>[Report Name]  The quality control report name is '{3}'.",
result, times, exeTime, name, userName);
                        return SendEmail(new SendEmailInput { EmailContent = content }, emailSettings, user, attachmentfile);
                    }
                }

                // Reached when the name has four or fewer parts, when the result is neither Failed
                // nor Passed, or when the matching send switch is off.
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SendEmailToClient", ex);
                return false;
            }
        }

        /// <summary>
        /// The send the user starts by hand. Unlike SendEmailToClient it ignores the result and
        /// both send switches. Instead it requires a produced report and at least one selected
        /// reminder, and shows a dialog and returns false if either is absent.
        /// </summary>
        public static bool SendEmailToClientBySelf()
        {
            try
            {
                // A null ReportFileFullName means no report exists yet, so the user is told to
                // check and download first.
                if (HistoryService.HistoryManager.ReportFileFullName == null)
                {
                    DORVETOR.QA.Instance.Dispatcher.Invoke(new Action(() =>
                    {
                        messageTips.FillMessage(MessageBoxTextExcuteFirst);
                        messageTips.ShowDialog();
                    }));
                    return false;
                }

                bool anySelected = false;
                // The loop does not stop at the first match; anySelected ends true when any reminder
                // is selected.
                foreach (var e in UserAppService.UserInformationModel.EmailReminders)
                {
                    if (e.IsSelected == true)
                    {
                        anySelected = true;
                    }
                }
                // When no reminder address is selected, the user sees MessageBoxTextAdminEmail and
                // no mail is sent.
                if (anySelected == false)
                {
                    DORVETOR.QA.Instance.Dispatcher.Invoke(new Action(() =>
                    {
                        messageTips.FillMessage(MessageBoxTextAdminEmail);
                        messageTips.ShowDialog();
                    }));
                    return false;
                }

                var name = HistoryService.HistoryManager.ReportName;
                var emailSettings = SettingsAppService.AllSettingsModel.EmailNotifierSettings;
                var attachmentfile = HistoryService.HistoryManager.ReportFileFullName;
                User user = UserAppService.UserInformationModel;

                // Parsed the same way as in SendEmailToClient, but any result text is sent. For
                // example, part 4 "Passed.pdf" becomes "Passed".
                string[] nameSplit = name.Split('_');
                if (nameSplit.Length > 4)
                {
                    string result = nameSplit[4].Substring(0, nameSplit[4].Length - 4);

                    var times = nameSplit[3];
                    var exeTime = nameSplit[0].Replace(".", ":");
                    var userName = UserAppService.UserInformationModel.Name;
                    var content = string.Format(
@"
Dear {4}:<br/><br/>

Notice!<br/><br/>[Message]  You have a solvorio quality control action checking's result that is '{0}'!

<br/><br/>[Checkings]  Because you performed the check {1} operations

<br/><br/>[Execution Date]  Execution time is {2}.

<br/><br/>[Report Name]  The quality control report name is '{3}'.",
result, times, exeTime, name, userName);
                    return SendEmail(new SendEmailInput { EmailContent = content }, emailSettings, user, attachmentfile);
                }
                // A name with four or fewer underscore parts sends nothing and returns false
                // without a dialog.
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("SendEmailToClientBySelf", ex);
                return false;
            }
        }

        /// <summary>
        /// The send runs on a thread-pool task and this waits for it, so it returns whether the mail
        /// went out. An SMTP failure is logged under the "SendEmailToClientBySelf" tag whichever
        /// caller started it.
        /// </summary>
        private static bool SendEmail(SendEmailInput input, EmailNotifierSettings emailSettings, User user, string attachmentfile)
        {
            // The lambda catches every exception itself, so .Result yields true or false instead
            // of throwing an AggregateException.
            return Task.Run(() =>
            {
                try
                {
                    using SmtpClient smtp = new SmtpClient
                    {
                        Host = input.EmailHost,
                        Port = input.Port,
                        UseDefaultCredentials = false,
                        DeliveryMethod = SmtpDeliveryMethod.Network,
                        Credentials = new NetworkCredential(input.SendEmailAddress, input.SendEmailPwd),
                    };
                    // Disposing the mail also disposes its attachment and so closes the report file.
                    using MailMessage mail = new MailMessage
                    {
                        From = new MailAddress(input.SendEmailAddress),
                    };

                    // Recipients are read from the current user model at send time: each selected
                    // reminder address, then the user's own address. An empty or malformed address
                    // makes Add throw, and the method returns false.
                    foreach (var e in UserAppService.UserInformationModel.EmailReminders)
                    {
                        if (e.IsSelected == true)
                        {
                            mail.To.Add(e.EmailAddress);
                        }
                    }
                    mail.To.Add(user.EmailAddress);

                    mail.Subject = input.EmailTitle;
                    mail.Body = input.EmailContent;
                    mail.SubjectEncoding = Encoding.UTF8;
                    mail.BodyEncoding = Encoding.UTF8;
                    mail.Priority = MailPriority.High;
                    // The body is HTML, which the <br/> tags in the callers' content rely on.
                    // Subject and body are UTF-8 encoded.
                    mail.IsBodyHtml = true;

                    // The attachment opens the report file at the given path. A path that does not
                    // exist throws, and the method returns false.
                    mail.Attachments.Add(new Attachment(attachmentfile));

                    // Send is synchronous, so true is returned only after the SMTP exchange has
                    // completed without an exception.
                    smtp.Send(mail);
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("SendEmailToClientBySelf", ex);
                    return false;
                }
            }).Result;
        }

        #endregion SendMail

        #region ToServer

        /// <summary>
        /// Returns at once when already connected. Otherwise it signs in the account, checks the
        /// user's name and email, and tests the connection. It then signs in over the server
        /// channel with a UserLoginDto, and on success uploads the user and each monitor. Each
        /// stage reports through ConnectedStatusChanged, and any exception is logged, not rethrown.
        /// </summary>
        public async static Task ConnectToServer()
        {
            try
            {
                // A null ToServerAppService throws here and is caught below.
                if (ToServerAppService.IsConnected)
                {
                    return;
                }
                // The account login comes first. A false result marks the service disconnected and
                // raises FailedToLogin.
                if (await ToServerAppService.UserAccountManager.Login())
                {
                    // An empty name or email stops here after a successful account login. It
                    // raises CheckUserInfoIsNotValid and leaves IsConnected false, as the check
                    // above found it.
                    if (!CheckUserInfoIsValid())
                    {
                        ConnectedStatusChanged?.Invoke(null, "CheckUserInfoIsNotValid");
                        return;
                    }

                    // The connection test must return Status.Succeed before the server-channel
                    // login is tried.
                    if (await ConnectToServerService.TestConnect() == Models.Status.Succeed)
                    {
                        ConnectedStatusChanged?.Invoke(null, "WebSocetConnected");
                        // The DTO takes the user and organization names from the local user model,
                        // and the monitor name and serial from the current handler. A null
                        // CurrentMonitorHandler throws here. DaysDuringLastCheck is sent as 0.
                        UserLoginDto userLoginDto = new UserLoginDto()
                        {
                            UserName = UserAppService.UserInformationModel.Name,
                            OrganizationName = UserAppService.UserInformationModel.Organization,
                            MonitorName = CurrentMonitorHandler.OnlineMonitor.Monitor?.Name,
                            MonitorSn = CurrentMonitorHandler.OnlineMonitor.Monitor?.Sn,
                            DaysDuringLastCheck = 0,
                        };
                        // Stored on ToServerManager before the login, so the manager holds the DTO
                        // it signed in with.
                        ToServerAppService.ToServerManager.UserLoginDto = userLoginDto;
                        // Only this login sets IsConnected to true. Every later upload and
                        // PostRecordToServer depends on it.
                        if (await ToServerAppService.ToServerManager.Login(userLoginDto: userLoginDto))
                        {
                            ToServerAppService.IsConnected = true;
                            ConnectedStatusChanged?.Invoke(null, "WebSocetLogin");
                        }
                        else
                        {
                            ToServerAppService.IsConnected = false;
                            ConnectedStatusChanged?.Invoke(null, "WebSocetLoginFailed");
                        }
                    }
                    else
                    {
                        // A failed connection test marks the service disconnected, so the uploads
                        // below are skipped.
                        ToServerAppService.IsConnected = false;
                        ConnectedStatusChanged?.Invoke(null, "WebSocetConnectedFailed");
                    }
                    if (ToServerAppService.IsConnected)
                    {
                        // Uploads run only after the server login set IsConnected. A false result
                        // from the user upload skips the monitor uploads.
                        if (await ToServerAppService.UserAccountManager.CreateOrEdit(UserAppService.UserInformationModel))
                        {
                            // Monitors are uploaded one after another, each awaited, under
                            // UserAccountManager.CurrentOrganizationUnitId. An exception on one
                            // stops the rest.
                            foreach (var mon in MonitorHandlers)
                            {
                                await ToServerAppService.MonitorInformationManager.CreatOrEdit(ToServerAppService.UserAccountManager.CurrentOrganizationUnitId, UserAppService.UserInformationModel.Id, mon.OnlineMonitor.Monitor);
                            }
                        }
                    }
                }

                else
                {
                    // Clears IsConnected so PostRecordToServer and later calls treat the server as
                    // unavailable.
                    ToServerAppService.IsConnected = false;
                    ConnectedStatusChanged?.Invoke(null, "FailedToLogin");
                    LogHelper.WriteLog("Can't Login To Server");
                }
            }

            catch (Exception ex)
            {
                // Logged only. IsConnected keeps whatever value it had when the exception was
                // thrown.
                LogHelper.WriteLog("ConnectToServer", ex);
            }
        }

        /// <summary>
        /// True only when the local user model has both a non-empty Name and a non-empty
        /// EmailAddress. A null user model makes this throw, and ConnectToServer catches it.
        /// </summary>
        private static bool CheckUserInfoIsValid()
        {
            if (String.IsNullOrEmpty(UserAppService.UserInformationModel.Name) || String.IsNullOrEmpty(UserAppService.UserInformationModel.EmailAddress))
            {
                return false;
            }

            return true;
        }

        #endregion ToServer
    }
}
