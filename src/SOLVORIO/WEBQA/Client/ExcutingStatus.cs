/*
 * Wraps one untyped progress value for a running check.
 */
namespace SOLVORIO.WEBQA.Client
{
    public class ExcutingStatus
    { 
        public object CheckProgress { get; set; }
    }
}
