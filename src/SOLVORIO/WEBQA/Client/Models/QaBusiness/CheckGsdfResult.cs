/*
 * Two scalars hold one current grey level and its measured luminance. The arrays hold per-level
 * grey values, luminances, JND indices, GSDF target and actual values, and error rates.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    /// <summary>
    /// GSDF check: 17 grey levels; GsdfErrorRate is in percent.
    /// </summary>
    public class CheckGsdfResult : QaCheckResultBase
    {
        public int CurrentGrayLevel { get; set; }
        public int[] GrayLevel { get; set; }
        public double CurrentMeasuredLuminance { get; set; }
        public double[] Luminance { get; set; }
        public double[] Jnd17Index { get; set; }
        public double[] Gsdf17TargetValue { get; set; }
        public double[] Gsdf17ActualValue { get; set; }
        public double[] GsdfErrorRate { get; set; }
    }
}
