namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    /// <summary>
    /// Progress of a running job; CompletionRates runs from 0 to 100.
    /// </summary>
    public class CheckProgress<T>
    {
        public T CurrentStatus { get; set; }
        public double CompletionRates { get; set; }
    }
}
