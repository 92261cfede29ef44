using SOLVORIO.WEBQA.Client.Infrastructure;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// DICOM calibration: measures the panel's native grey response through a linear LUT, then
    /// writes the LUT that puts every grey level on the GSDF between the measured black and white.
    /// </summary>
    public class CalibrationManager : QaManagerBase
    {
        public CalibrationManager(Models.Monitor monitor) : base(monitor)
        {
        }

        /// <summary>
        /// Progress gets a status text and a completion rate; the last report is at 100.
        /// </summary>
        public void Calibrate(Sensor sensor, CancellationToken token, Action<string, double> progress)
        {
            RequireDicom();
            MonitorApi.SetSerialPortControl(true);
            double[] previous = MonitorApi.ReadLut();
            try
            {
                MonitorApi.WriteLut(Enumerable.Range(0, 256).Select(level => level / 255.0).ToArray());
                var native = new double[256];
                for (int level = 0; level < 256; level++)
                {
                    // Kept non-decreasing so the response can be inverted.
                    native[level] = Math.Max(MeasureGrey(sensor, token, level).Y, level > 0 ? native[level - 1] : 0);
                    if (level == 0)
                    {
                        RequireGsdfRange(native[0]);
                    }
                    progress(string.Format("Measuring grey level {0}/255: {1:0.000} cd/m2", level, native[level]), 95.0 * level / 256);
                }

                double low = Gsdf.JndIndex(native[0]), high = Gsdf.JndIndex(native[255]);
                var lut = new double[256];
                int k = 0;
                for (int level = 0; level < 256; level++)
                {
                    double target = Gsdf.Luminance(low + (high - low) * level / 255);
                    while (k < 254 && native[k + 1] < target)
                    {
                        k++;
                    }
                    double span = native[k + 1] - native[k];
                    double fraction = span > 0 ? Math.Max(0, Math.Min(1, (target - native[k]) / span)) : 0;
                    lut[level] = (k + fraction) / 255;
                }
                token.ThrowIfCancellationRequested();
                MonitorApi.WriteLut(lut);
                progress(string.Format("DICOM LUT written: {0:0.000} to {1:0.00} cd/m2", native[0], native[255]), 100);
            }
            catch
            {
                // A stopped or failed calibration leaves the monitor as it was.
                MonitorApi.WriteLut(previous);
                throw;
            }
            finally
            {
                MonitorApi.SetSerialPortControl(false);
            }
        }
    }
}
