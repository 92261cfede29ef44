namespace SOLVORIO.WEBQA.Client
{
    /// <summary>
    /// A class which describes the limited max,min number
    /// </summary>
    public class StringLimitNumber
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }

        public StringLimitNumber()
        {
            this.Minimum = 0;
            this.Maximum = 0;
        }

        /// <summary>
        /// Nothing checks that min &lt;= max. The parameterless constructor gives the range 0..0.
        /// </summary>
        public StringLimitNumber(double min, double max)
        {
            this.Minimum = min;
            this.Maximum = max;
        }
    }
}
