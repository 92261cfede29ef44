/*
 * Shows grey 204 at every screen position in enum order and records each luminance. The spread
 * between the highest and lowest reading is judged against the standard's uniformity limit. The
 * check refuses double-screen mode and a missing standard before it measures anything.
 */
using Devices;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Measures grey 204 at the centre and the four corners; the deviation 2(Lmax-Lmin)/(Lmax+Lmin)
    /// must be within the standard. Needs single-screen mode.
    /// </summary>
    public class CheckUniformityManager : CheckManagerBase<CheckUniformityResult>
    {
        private const int GrayLevel = 204;

        public CheckUniformityManager(Models.Monitor monitor) : base(monitor)
        {
        }

        public override CheckUniformityResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckUniformityResult, double> progress)
        {
            if (MonitorApi.IsDoubleScreen)
            {
                throw new InvalidOperationException(MessageSingleScreen);
            }
            double maxErrorRate = Require(standard).MaxUniformityErrorRate;
            // The order of the enum values sets both the measuring order and the names in
            // Locations.
            var positions = (ScreenPosition[])Enum.GetValues(typeof(ScreenPosition));
            var detail = new CheckUniformityResult
            {
                CurrentGrayScale = GrayLevel,
                Locations = positions.Select(p => p.ToString()).ToArray(),
                Luminance = new double[positions.Length],
            };
            for (int i = 0; i < positions.Length; i++)
            {
                detail.CurrentLocation = detail.Locations[i];
                detail.CurrentMeasurement = MeasureGrey(sensor, token, GrayLevel, positions[i]);
                detail.Luminance[i] = detail.CurrentMeasurement.Y;
                // The fraction is reported before the count moves on, so with five positions the
                // reports are 0, 20, 40, 60 and 80.
                progress(detail, 100.0 * i / positions.Length);
            }
            double max = detail.Luminance.Max(), min = detail.Luminance.Min();
            // With max 200 and min 160, 2·40/360 ≈ 0.22, which is within 0.30. If every reading is
            // 0, the result is NaN, the comparison is false, and the check fails.
            detail.LumMaxErrorRateG204 = 2 * (max - min) / (max + min);
            detail.Judgement = Judge(detail.LumMaxErrorRateG204 <= maxErrorRate);
            return detail;
        }
    }
}
