/*
 * Colour-space check: shows full red, green, blue and white in turn and records each measured xy
 * chromaticity and its distance from the target. It passes when the largest distance is within the
 * standard's maximum colour deviation. The 3D LUT calibration reuses this check and the static
 * target arrays.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Measures the chromaticity of red, green, blue and white against the sRGB (Rec. 709) primaries
    /// and D65; Passed when every xy distance is within the standard. Needs the 3D LUT function.
    /// </summary>
    public class CheckColorSpaceManager : CheckManagerBase<CheckColorSpaceResult>
    {
        /// <summary>
        /// Index i means the same patch in Names, TargetX and TargetY, so the three arrays must
        /// keep equal lengths.
        /// </summary>
        public static readonly string[] Names = { "Red", "Green", "Blue", "White" };
        public static readonly double[] TargetX = { 0.640, 0.300, 0.150, 0.3127 };
        public static readonly double[] TargetY = { 0.330, 0.600, 0.060, 0.3290 };

        public CheckColorSpaceManager(Models.Monitor monitor, QaManagerBase settingsSource) : base(monitor, settingsSource)
        {
        }

        public override CheckColorSpaceResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckColorSpaceResult, double> progress)
        {
            Require3DLut();
            double maxDeviation = Require(standard).MaxColorDeviation;
            // The result gets copies of the static arrays, so editing a result cannot change the
            // targets.
            var detail = new CheckColorSpaceResult
            {
                Names = Names.ToArray(),
                TargetX = TargetX.ToArray(),
                TargetY = TargetY.ToArray(),
                MeasuredX = new double[Names.Length],
                MeasuredY = new double[Names.Length],
                Deviation = new double[Names.Length],
            };
            for (int i = 0; i < Names.Length; i++)
            {
                // Red, green, blue, then all three for white.
                int Channel(int channel) => i == channel || i == 3 ? 255 : 0;
                // Channel gives (255,0,0) for red at i=0 and (255,255,255) for white at i=3.
                var measurement = Measure(sensor, token, Channel(0), Channel(1), Channel(2));
                detail.MeasuredX[i] = measurement.Cx;
                detail.MeasuredY[i] = measurement.Cy;
                // This is the plain xy distance: red measured at (0.650, 0.335) gives sqrt(0.0001
                // + 0.000025) ≈ 0.0112.
                detail.Deviation[i] = Math.Sqrt(Math.Pow(measurement.Cx - TargetX[i], 2) + Math.Pow(measurement.Cy - TargetY[i], 2));
                // The report follows each patch at 0, 25, 50 and 75; the check itself never
                // reports 100.
                progress(detail, 100.0 * i / Names.Length);
            }
            detail.Judgement = Judge(detail.Deviation.Max() <= maxDeviation);
            return detail;
        }
    }
}
