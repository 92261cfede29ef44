// Stand-in for the Ca310 colour analyser's COM automation object: with its probe on the screen it
// reads the luminance Lv and chromaticity x, y of the monitor's light; with no probe it fails as COM does.
using System.Runtime.InteropServices;

namespace Devices
{
    public class Ca310
    {
        private const int ProbeNotConnected = unchecked((int)0x80040201);
        private bool _isConnected;

        /// <summary>
        /// Whether a probe is plugged into the analyser.
        /// </summary>
        public static bool IsProbeAttached { get; set; } = true;

        public double Lv { get; private set; }
        public double Sx { get; private set; }
        public double Sy { get; private set; }

        public void AutoConnect()
        {
            if (!IsProbeAttached)
            {
                throw new COMException("No probe is connected to the analyser.", ProbeNotConnected);
            }
            _isConnected = true;
        }

        public void Measure(MonitorApi screen)
        {
            if (!_isConnected || !IsProbeAttached)
            {
                throw new COMException("The probe is not connected.", ProbeNotConnected);
            }
            double[] xyz = screen.Light();
            double sum = xyz[0] + xyz[1] + xyz[2];
            Lv = xyz[1];
            Sx = sum > 0 ? xyz[0] / sum : 0;
            Sy = sum > 0 ? xyz[1] / sum : 0;
        }
    }
}
