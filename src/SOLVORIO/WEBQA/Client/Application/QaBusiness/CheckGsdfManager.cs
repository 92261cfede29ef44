/*
 * GSDF conformance check: measures 17 evenly spread grey levels and spaces the JND index evenly
 * between the measured black and white. For each of the 16 steps it compares the measured contrast
 * per JND with the GSDF's own. The largest percentage error is then judged against the standard's
 * maximum.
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
    /// Measures 17 grey levels from 0 to 255 and compares the contrast of each step, ΔL/L per JND,
    /// with the GSDF's between the measured black and white. Passed when the largest error, in
    /// percent, is within the standard.
    /// </summary>
    public class CheckGsdfManager : CheckManagerBase<CheckGsdfResult>
    {
        /// <summary>
        /// 17 levels give 16 steps, so the per-step arrays have one entry fewer than Luminance.
        /// </summary>
        private const int Levels = 17;

        public CheckGsdfManager(Models.Monitor monitor) : base(monitor)
        {
        }

        public override CheckGsdfResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckGsdfResult, double> progress)
        {
            RequireDicom();
            double maxErrorRate = Require(standard).MaxGsdfErrorRate;
            int steps = Levels - 1;
            var detail = new CheckGsdfResult
            {
                GrayLevel = Enumerable.Range(0, Levels).Select(i => (int)Math.Round(255.0 * i / steps)).ToArray(),
                Luminance = new double[Levels],
                Jnd17Index = new double[steps],
                Gsdf17TargetValue = new double[steps],
                Gsdf17ActualValue = new double[steps],
                GsdfErrorRate = new double[steps],
            };
            double[] luminance = detail.Luminance;
            for (int i = 0; i < Levels; i++)
            {
                detail.CurrentGrayLevel = detail.GrayLevel[i];
                // The Current fields let progress listeners show the patch being measured.
                luminance[i] = detail.CurrentMeasuredLuminance = MeasureGrey(sensor, token, detail.CurrentGrayLevel).Y;
                if (i == 0)
                {
                    // Black is checked against the GSDF range straight after the first
                    // measurement, before the other 16 are taken.
                    RequireGsdfRange(luminance[0]);
                }
                progress(detail, 100.0 * i / Levels);
            }

            // A DICOM display spaces its levels evenly in JND index between its black and white.
            double low = Gsdf.JndIndex(luminance[0]), high = Gsdf.JndIndex(luminance[steps]);
            for (int i = 0; i < steps; i++)
            {
                // These are JND indices interpolated by grey level: with low 50 and high 650,
                // levels 0 and 16 give 50 and 50 + 600*16/255 ≈ 87.65.
                double from = low + (high - low) * detail.GrayLevel[i] / 255, to = low + (high - low) * detail.GrayLevel[i + 1] / 255;
                detail.Jnd17Index[i] = (from + to) / 2;
                // The target is the GSDF's own contrast over the same JND span, so the actual and
                // target values share units.
                detail.Gsdf17TargetValue[i] = Contrast(Gsdf.Luminance(from), Gsdf.Luminance(to)) / (to - from);
                detail.Gsdf17ActualValue[i] = Contrast(luminance[i], luminance[i + 1]) / (to - from);
                // The error is relative to the target: 0.011 measured against 0.010 gives 10%.
                detail.GsdfErrorRate[i] = 100 * Math.Abs(detail.Gsdf17ActualValue[i] - detail.Gsdf17TargetValue[i]) / detail.Gsdf17TargetValue[i];
            }
            detail.Judgement = Judge(detail.GsdfErrorRate.Max() <= maxErrorRate);
            return detail;
        }

        private static double Contrast(double lower, double upper)
        {
            // Contrast is the difference over the mean: 10 and 12 cd/m2 give 2*2/22 ≈ 0.182.
            return 2 * (upper - lower) / (upper + lower);
        }
    }
}
