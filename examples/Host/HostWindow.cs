using Devices;
using Newtonsoft.Json;
using SOLVORIO.CommInterface;
using System.Windows;

namespace Host
{
    /// <summary>
    /// The host's main window and the services the bundle looks up by the name "HostWindow": the
    /// host itself, the monitor reader and the arbiter that grants one function at a time.
    /// </summary>
    public class HostWindow : Window, ICommInterface, IMonitorInterface, IFunctionConflict
    {
        private readonly object _lock = new object();
        private FunctionEnum? _activeFunction;

        public HostWindow()
        {
            Title = "DORVETOR";
            Width = 1024;
            Height = 768;
        }

        /// <summary>
        /// Answers the monitor's basic information or its function list as JSON, or null when no
        /// monitor is connected.
        /// </summary>
        public string GetMonitorWorkingState(MonitorReadCode code, string para)
        {
            MonitorApi monitor = MonitorApi.Connected;
            if (monitor == null)
            {
                return null;
            }
            switch (code)
            {
                case MonitorReadCode.BasicInformation:
                    return JsonConvert.SerializeObject(new
                    {
                        monitor.DisplayName,
                        monitor.SN,
                        monitor.ResolutionWidth,
                        monitor.ResolutionHeight,
                        monitor.MonitorWidth,
                        monitor.MonitorHeight,
                        platform = monitor.Platform,
                    });
                case MonitorReadCode.FunctionList:
                    // The flags keep the host's JSON names, "3DLut" among them.
                    return JsonConvert.SerializeObject(monitor.Functions);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Grants the function when no other one is active.
        /// </summary>
        public FunctionEnum SetFunctionActived(FunctionEnum function, LanguageEnum language, bool showMessage, bool waitForRelease)
        {
            lock (_lock)
            {
                if (_activeFunction != null && _activeFunction != function)
                {
                    return FunctionEnum.Refused;
                }
                _activeFunction = function;
                return FunctionEnum.Successed;
            }
        }

        public void ReleaseFunctionActived(FunctionEnum function)
        {
            lock (_lock)
            {
                if (_activeFunction == function)
                {
                    _activeFunction = null;
                }
            }
        }

        /// <summary>
        /// The bundle finds its host services by this name, from any thread.
        /// </summary>
        public override string ToString()
        {
            return nameof(HostWindow);
        }
    }
}
