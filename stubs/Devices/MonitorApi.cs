// Stand-in for the monitor's SDK object: a simulated medical display. Its light is computed from its
// state: panel black and white luminance, gamma, primaries, the grey LUT, the 3D LUT colour matrix and
// the position of the shown patch. Built-in sensors read the simulated environment and the light.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Devices
{
    public class MonitorApi
    {
        private const int DriveSteps = 1023;
        private readonly int[] _lut = new int[256];
        private double[,] _matrix = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
        private readonly int[] _patch = new int[3];
        private ScreenPosition _position;

        /// <summary>
        /// The monitor on the cable, or null when none is connected.
        /// </summary>
        public static MonitorApi Connected { get; set; } = new MonitorApi();

        public MonitorApi()
        {
            WriteDicomLut();
        }

        // Identity, as the host reports it.
        public string DisplayName { get; set; } = "DV-21M";
        public string SN { get; set; } = "DV21M-000117";
        public int ResolutionWidth { get; set; } = 1600;
        public int ResolutionHeight { get; set; } = 1200;
        public int MonitorWidth { get; set; } = 432;
        public int MonitorHeight { get; set; } = 324;
        public string Platform { get; set; } = "Simulated";

        /// <summary>
        /// Function flags under the host's JSON names; 1 means present.
        /// </summary>
        public Dictionary<string, int> Functions { get; } = new[]
        {
            "backLightStable", "envLightAutoAdapt", "envLightOffset", "xRayLight", "CGA", "focusLight", "bodySensor",
            "temprateSensor", "fan", "singleAndDoubleScreen", "keyBoradLight", "frontSensor", "insertPic", "smartTouch",
            "realTimeLut", "3DLut", "SLE",
        }.ToDictionary(name => name, name => 1);

        public bool HasDicomFunction { get; set; } = true;
        public bool Has3DLutFunction => Functions["3DLut"] == 1;
        public bool IsDoubleScreen { get; set; }
        public bool IsSerialPortControlled { get; private set; }

        // Panel: luminance at drive 0 and 1 (centre), native response drive^Gamma, luminance loss at the corners.
        public double BlackLuminance { get; set; } = 0.6;
        public double WhiteLuminance { get; set; } = 600;
        public double Gamma { get; set; } = 2.2;
        public double CornerLoss { get; set; } = 0.06;
        public double BacklightSetPoint { get; set; } = 600;

        /// <summary>
        /// The primaries at full drive: x, y and share of the white luminance (the shares add up to 1).
        /// </summary>
        public double[][] Primaries { get; set; } =
        {
            new[] { 0.640, 0.330, 0.2126 },
            new[] { 0.300, 0.600, 0.7152 },
            new[] { 0.150, 0.060, 0.0722 },
        };

        // Environment.
        public double AmbientLight { get; set; } = 25;
        public double RoomTemperature { get; set; } = 23;
        public bool IsUserPresent { get; set; } = true;

        public void SetSerialPortControl(bool isControlled)
        {
            IsSerialPortControlled = isControlled;
        }

        public void ShowPatch(int red, int green, int blue, ScreenPosition position = ScreenPosition.Centre)
        {
            _patch[0] = red;
            _patch[1] = green;
            _patch[2] = blue;
            _position = position;
        }

        /// <summary>
        /// Writes the grey LUT: the panel drive (0..1) for each of the 256 input levels, kept at 10 bits.
        /// </summary>
        public void WriteLut(double[] drive)
        {
            RequireControl();
            for (int level = 0; level < 256; level++)
            {
                _lut[level] = (int)Math.Round(Math.Max(0, Math.Min(1, drive[level])) * DriveSteps);
            }
        }

        public double[] ReadLut()
        {
            return _lut.Select(drive => drive / (double)DriveSteps).ToArray();
        }

        /// <summary>
        /// Writes the 3D LUT colour matrix: the light of each channel as a mix of the three inputs.
        /// </summary>
        public void WriteColorMatrix(double[,] matrix)
        {
            RequireControl();
            if (!Has3DLutFunction)
            {
                throw new InvalidOperationException("The monitor has no 3D LUT.");
            }
            _matrix = (double[,])matrix.Clone();
        }

        public double[,] ReadColorMatrix()
        {
            return (double[,])_matrix.Clone();
        }

        /// <summary>
        /// The light of the shown patch where it is shown: X, Y, Z in cd/m2.
        /// </summary>
        public double[] Light()
        {
            var input = _patch.Select(code => Math.Pow(_lut[code] / (double)DriveSteps, Gamma)).ToArray();
            double offset = _position == ScreenPosition.Centre ? 0 : 1;
            double factor = 1 - CornerLoss * offset;
            var xyz = new double[3];
            for (int channel = 0; channel < 3; channel++)
            {
                double mixed = Enumerable.Range(0, 3).Sum(i => _matrix[channel, i] * input[i]);
                double drive = Math.Max(0, Math.Min(1, mixed));
                double[] primary = Primaries[channel];
                double luminance = primary[2] * (BlackLuminance + (WhiteLuminance - BlackLuminance) * drive) * factor;
                xyz[0] += primary[0] / primary[1] * luminance;
                xyz[1] += luminance;
                xyz[2] += (1 - primary[0] - primary[1]) / primary[1] * luminance;
            }
            return xyz;
        }

        public double ReadFrontSensor()
        {
            return Light()[1];
        }

        public double ReadAmbientSensor()
        {
            return AmbientLight;
        }

        /// <summary>
        /// The backlight output in percent of its stabilisation set point.
        /// </summary>
        public double ReadBacklightSensor()
        {
            return 100 * WhiteLuminance / BacklightSetPoint;
        }

        public bool ReadBodySensor()
        {
            return IsUserPresent;
        }

        /// <summary>
        /// Inside temperature: the room plus the backlight's heat.
        /// </summary>
        public double ReadTemperatureSensor()
        {
            return RoomTemperature + 0.02 * WhiteLuminance;
        }

        private void RequireControl()
        {
            if (!IsSerialPortControlled)
            {
                throw new InvalidOperationException("The serial port is not under control.");
            }
        }

        // Factory calibration: grey levels evenly spaced in JND index of the DICOM grayscale standard
        // display function between the panel's black and white.
        private void WriteDicomLut()
        {
            double low = JndIndex(BlackLuminance), high = JndIndex(WhiteLuminance);
            for (int level = 0; level < 256; level++)
            {
                double luminance = GsdfLuminance(low + (high - low) * level / 255);
                double drive = Math.Pow(Math.Max(0, luminance - BlackLuminance) / (WhiteLuminance - BlackLuminance), 1 / Gamma);
                _lut[level] = (int)Math.Round(Math.Min(1, drive) * DriveSteps);
            }
        }

        private static double GsdfLuminance(double j)
        {
            double x = Math.Log(j);
            double numerator = -1.3011877 + x * (8.0242636E-2 + x * (1.3646699E-1 + x * (-2.5468404E-2 + x * 1.3635334E-3)));
            double denominator = 1 + x * (-2.5840191E-2 + x * (-1.0320229E-1 + x * (2.8745620E-2 + x * (-3.1978977E-3 + x * 1.2992634E-4))));
            return Math.Pow(10, numerator / denominator);
        }

        private static double JndIndex(double luminance)
        {
            double low = 1, high = 1023;
            while (high - low > 1e-9)
            {
                double middle = (low + high) / 2;
                if (GsdfLuminance(middle) < luminance)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return low;
        }
    }
}
