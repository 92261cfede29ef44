/*
 * Brightness check: measures full white once and passes when its luminance reaches the error
 * standard's minimum Lmax.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Globalization;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Measures the luminance of full white (Lmax); Passed when it reaches the standard's minimum.
    /// </summary>
    public class CheckBrightnessManager : CheckManagerBase<CheckBrightnessResult>
    {
        public CheckBrightnessManager(Models.Monitor monitor) : base(monitor)
        {
        }

        public override CheckBrightnessResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckBrightnessResult, double> progress)
        {
            RequireDicom();
            // The DICOM requirement and the standard are both checked before the sensor measures
            // anything.
            double minLmax = Require(standard).MinLmax;
            double lmax = MeasureGrey(sensor, token, 255).Y;
            // Lmax is stored as text with two decimals in invariant culture, while the judgement
            // uses the unrounded value. For example, 299.996 shows as 300.00 yet fails a 300
            // minimum.
            return new CheckBrightnessResult
            {
                Lmax = lmax.ToString("0.00", CultureInfo.InvariantCulture),
                Judgement = Judge(lmax >= minLmax),
            };
        }
    }
}
