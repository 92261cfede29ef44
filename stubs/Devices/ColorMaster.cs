// Stand-in for the ColorMaster USB colorimeter's driver: Open fails when none is plugged in; a reading
// is the tristimulus X, Y, Z (cd/m2) of the monitor's light.
using System.IO;

namespace Devices
{
    public class ColorMaster
    {
        private bool _isOpen;

        /// <summary>
        /// Whether a ColorMaster is plugged in.
        /// </summary>
        public static bool IsAttached { get; set; } = true;

        public bool Open()
        {
            return _isOpen = IsAttached;
        }

        public double[] ReadXyz(MonitorApi screen)
        {
            if (!_isOpen || !IsAttached)
            {
                throw new IOException("The colorimeter is not open.");
            }
            return screen.Light();
        }
    }
}
