namespace SOLVORIO.WEBQA.Client.Models.QaStandard
{
    /// <summary>
    /// Tolerances of the checks: MinLmax in cd/m2, MaxGsdfErrorRate in percent, MaxUniformityErrorRate as a fraction, MaxColorDeviation as an xy distance.
    /// </summary>
    public class QaErrorStandard
    {
        public string Name { get; set; }
        public double MinLmax { get; set; }
        public double MaxGsdfErrorRate { get; set; }
        public double MaxUniformityErrorRate { get; set; }
        public double MaxColorDeviation { get; set; }
    }
}
