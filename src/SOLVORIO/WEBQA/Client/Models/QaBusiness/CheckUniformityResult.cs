/*
 * Holds the uniformity check's current reading, grey level and location, together with the
 * location list, the luminance values and the worst error rate.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    /// <summary>
    /// Uniformity check; LumMaxErrorRateG204 is a fraction.
    /// </summary>
    public class CheckUniformityResult : QaCheckResultBase
    {
        public Measurement CurrentMeasurement { get; set; }
        public int CurrentGrayScale { get; set; }
        public string CurrentLocation { get; set; }
        public string[] Locations { get; set; }
        public double[] Luminance { get; set; }
        /// <summary>
        /// This is a fraction, like QaErrorStandard.MaxUniformityErrorRate, and not a percent like
        /// MaxGsdfErrorRate.
        /// </summary>
        public double LumMaxErrorRateG204 { get; set; }
    }
}
