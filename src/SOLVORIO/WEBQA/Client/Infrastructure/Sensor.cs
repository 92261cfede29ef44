using Devices;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;

namespace SOLVORIO.WEBQA.Client.Infrastructure
{
    /// <summary>
    /// The selected light sensor. Each measurement connects to the device, so a device plugged in or
    /// out after the selection is noticed at the next measurement.
    /// </summary>
    public class Sensor
    {
        public Sensor(SensorHelper.SensorType sensorType)
        {
            SensorType = sensorType;
        }

        public SensorHelper.SensorType SensorType { get; }

        /// <summary>
        /// Reads the light of the patch the monitor shows. The Ca310 throws a COMException when no
        /// probe is attached; the front sensor gives luminance only.
        /// </summary>
        public Measurement Measure(MonitorApi monitor)
        {
            switch (SensorType)
            {
                case SensorHelper.SensorType.Ca310:
                    var ca310 = new Ca310();
                    ca310.AutoConnect();
                    ca310.Measure(monitor);
                    return new Measurement { Cx = ca310.Sx, Cy = ca310.Sy, Y = ca310.Lv };
                case SensorHelper.SensorType.ColorMaster:
                    var colorMaster = new ColorMaster();
                    if (!colorMaster.Open())
                    {
                        throw new ColorMasterConnectFailedException("The sensor 'ColorMaster' is not connected.");
                    }
                    double[] xyz = colorMaster.ReadXyz(monitor);
                    double sum = xyz[0] + xyz[1] + xyz[2];
                    return sum > 0 ? new Measurement { Cx = xyz[0] / sum, Cy = xyz[1] / sum, Y = xyz[1] } : new Measurement();
                default:
                    return new Measurement { Y = monitor.ReadFrontSensor() };
            }
        }
    }
}
