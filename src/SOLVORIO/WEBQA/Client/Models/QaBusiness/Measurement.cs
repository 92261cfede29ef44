namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    /// <summary>
    /// A colorimeter reading: chromaticity x, y and luminance Y in cd/m2.
    /// </summary>
    public struct Measurement
    {
        public double Cx { get; set; }
        public double Cy { get; set; }
        public double Y { get; set; }
    }
}
