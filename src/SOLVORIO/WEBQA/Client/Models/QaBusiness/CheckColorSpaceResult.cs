/*
 * Colour space check result: point names, measured and target chromaticity coordinates, and
 * deviations, each in its own array.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    public class CheckColorSpaceResult : QaCheckResultBase
    {
        public string[] Names { get; set; }
        public double[] MeasuredX { get; set; }
        public double[] MeasuredY { get; set; }
        public double[] TargetX { get; set; }
        public double[] TargetY { get; set; }
        public double[] Deviation { get; set; }
    }
}
