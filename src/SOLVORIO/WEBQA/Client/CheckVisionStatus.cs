/*
 * Holds one vision check's pass text, status text and pattern index.
 */
namespace SOLVORIO.WEBQA.Client
{
    public class CheckVisionStatus
    {
        public string IsPassed { get; set; }
        public string Status { get; set; }
        public int PatternIndex { get; set; }
    }
}
