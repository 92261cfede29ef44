using Devices;

namespace SOLVORIO.WEBQA.Client.Infrastructure
{
    /// <summary>
    /// Access to the connected monitor's SDK object.
    /// </summary>
    public static class WebqaMonitorHelper
    {
        /// <summary>
        /// The connected monitor, or null when none is connected.
        /// </summary>
        public static MonitorApi GetMoniorApiInstance()
        {
            return MonitorApi.Connected;
        }

        /// <summary>
        /// Takes (true) or releases (false) control of the connected monitor over its serial port.
        /// </summary>
        public static void SetSerialPortControl(bool isControlled)
        {
            GetMoniorApiInstance()?.SetSerialPortControl(isControlled);
        }
    }
}
